/// <summary>
/// Platform game service used by ST_GameCenter; every call returns whether it succeeded.
/// </summary>
public interface ST_IGameCenter
{
	bool IsLogin();
	bool Login();
	bool Logout();
	bool ShowAchievements();
	bool ReportAchievement(string iAchievementID, double iProgress);
}
