/// <summary>
/// Names the background music tracks; NONE comes first, so it is the zero default value.
/// </summary>
public enum BGM
{
	NONE,
	TITLE,
	BRIEFING,
	MAIN_001,
	MAIN_002,
	SUCCESS,
	FAILED,
}
