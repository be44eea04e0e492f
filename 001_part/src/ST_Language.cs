/// <summary>
/// Languages; the value is the index used by the option menu and the name is what is saved.
/// </summary>
public enum ST_Language
{
	ENGLISH = 0,
	JAPANESE = 1,
	KOREAN = 2,
}
