/// <summary>
/// Save data handler registered with ST_GameData under a key.
/// </summary>
public interface ST_ISaveLoad
{
	void Load(ST_GameData iGameData);
	void Save(ST_GameData iGameData);
	/// <summary>
	/// Called before the saved data is deleted by ST_GameData.Reset; ResetEnd after it is loaded again.
	/// </summary>
	void ResetBegin(ST_GameData iGameData);
	void ResetEnd(ST_GameData iGameData);
}
