using UnityEngine;
using System;

/// <summary>
/// Game service front: on an Android device it adds ST_GameCenter_Android; elsewhere, or until
/// that is signed in, every call answers false.
/// </summary>
public class ST_GameCenter : ST_Singleton<ST_GameCenter>
{
	[Serializable]
	public class Parameters
	{
		/// <summary>
		/// Java package of the activity holding the game service.
		/// </summary>
		public string AndroidPackage;
	}

	public static ST_Event SignInSucceededEvent = new ST_Event(() => { });

	public static ST_Event SignInFailedEvent = new ST_Event(() => { });

	private ST_IGameCenter mGameCenter;

	public bool IsLogin()
	{
		return ((mGameCenter != null) && mGameCenter.IsLogin());
	}

	public bool Login()
	{
		return ((mGameCenter != null) && mGameCenter.Login());
	}

	public bool Logout()
	{
		return ((mGameCenter != null) && mGameCenter.Logout());
	}

	public bool ShowAchievements()
	{
		return ((mGameCenter != null) && mGameCenter.ShowAchievements());
	}

	public bool ReportAchievement(string iAchievementID, double iProgress)
	{
		return ((mGameCenter != null) && mGameCenter.ReportAchievement(iAchievementID, iProgress));
	}

	protected override void Initialize()
	{
		mGameCenter = null;

#if UNITY_ANDROID && !UNITY_EDITOR
		mGameCenter = gameObject.AddComponent<ST_GameCenter_Android>();
#endif
	}
}
