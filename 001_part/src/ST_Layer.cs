/// <summary>
/// Layer indices of the UI: UI is Unity's built-in layer 5; UI_IGNORE_RAYCAST is the last user
/// layer, clear of the game's layers 8 to 17.
/// </summary>
public enum ST_Layer
{
	UI = 5,
	UI_IGNORE_RAYCAST = 31,
}
