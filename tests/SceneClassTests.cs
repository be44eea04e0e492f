using UnityEngine;
using Xunit;

// Issue 5: the new scene and menu classes' own rules.
public class SceneClassTests
{
	class Receiver : MonoBehaviour
	{
		public string mFinished;
		void OnDialogFinish(STEZ_Dialog iDialog) { mFinished = iDialog.name; }
	}

	[Fact]
	public void InterruptsReachTheScenesHandlers()
	{
		TestWorld.NewRun();
		DataTests.Launch(Scene.CREDIT);
		ST_SoundManager aSound = ST_SoundManager.GetInstance();
		ST_SceneManager aScenes = ST_SceneManager.GetInstance();
		// BOOTED: the credit plays the title music (its loading stopped it).
		Assert.True(EngineLoop.RunUntil(() => aScenes.IsCurrentScene(Scene.CREDIT) && !aScenes.IsChangeScene(), 10f));
		Assert.True(aSound.IsCurrentBGM(BGM.TITLE));
		// PRE_SHUTDOWN: leaving stops it at once.
		aScenes.RequestScene(Scene.HOME);
		EngineLoop.Step();
		Assert.Equal(ST_SoundManager.NONE, aSound.GetCurrentBGM());
	}

	[Fact]
	public void MissionsReplaceTheClearedOnesOnly()
	{
		TestWorld.NewRun();
		DataTests.Launch();
		UI_Missions aUI = ST_UIManager.GetInstance().Create<UI_Missions>("UI_Missions");
		Stage aStage = ST_Singleton<Stages>.GetInstance().GetStage(1);
		aUI.SetUp(aStage, aStage.GetCurrentMissions());
		Vector3 aPosition = aUI.MissionUIs[1].transform.localPosition;

		aStage.Missions[1].SetCleared(true);
		aUI.UpdateStatus(false);
		Assert.True(aUI.MissionUIs[1].ClearStar.activeSelf);
		aUI.StartCoroutine(aUI.ReplaceMissions());
		Assert.True(aUI.IsReplaceProcess());
		Assert.True(EngineLoop.RunUntil(() => !aUI.IsReplaceProcess(), 3f));
		Assert.Same(aStage.Missions[0], aUI.MissionUIs[0].GetMission());
		Assert.Same(aStage.Missions[3], aUI.MissionUIs[1].GetMission());
		Assert.Same(aStage.Missions[2], aUI.MissionUIs[2].GetMission());
		Assert.Equal(aPosition, aUI.MissionUIs[1].transform.localPosition);
		Assert.False(aUI.MissionUIs[1].ClearStar.activeSelf);
	}

	[Fact]
	public void TutorialDialogShowsOkAfterItsWaitAndFinishesByName()
	{
		TestWorld.NewRun();
		DataTests.Launch();
		// As TutorialManager shows a message.
		Dialog_Tutorial aDialog = ST_UIManager.GetInstance().GetMenu<Dialog_Tutorial>("Dialog_Tutorial", true);
		Receiver aReceiver = new GameObject("TutorialManager").AddComponent<Receiver>();
		aDialog.SetUp("Jump!", -1, 1.0f);
		aDialog.Boot(aReceiver.gameObject);
		UIButton aOK = aDialog.Buttons[0].GetComponent<UIButton>();
		EngineLoop.Run(0.5f);
		Assert.Equal("Jump!", aDialog.Message.Text);
		Assert.False(aOK.SimulatePress());		// hidden for the wait
		EngineLoop.Run(0.6f);
		Assert.True(aOK.SimulatePress());
		Assert.True(EngineLoop.RunUntil(() => aReceiver.mFinished != null, 3f));
		Assert.Equal("Dialog_Tutorial", aReceiver.mFinished);
		Assert.Equal(STEZ_Dialog.Button.OK, aDialog.GetResult());
	}

	[Fact]
	public void FacebookLoginAndLogoutFollowTheSignIn()
	{
		TestWorld.NewRun();
		DataTests.Launch();
		FacebookManager aFacebook = ST_Singleton<FacebookManager>.GetInstance();
		Assert.True(aFacebook.Is());
		Assert.False(aFacebook.IsConnected());

		// Nobody signed in: the login is cancelled, no error.
		FacebookAPIs.Login aLogin = new FacebookAPIs.Login(aFacebook.Permissions, null);
		aFacebook.Request(aLogin);
		Assert.True(EngineLoop.RunUntil(() => aLogin.IsDone(), 3f));
		Assert.False(aLogin.IsLoggedIn() || aLogin.IsError());

		FB.SetSignedInUser("100", "Ann", "token");
		FacebookAPI aAnswered = null;
		aLogin = new FacebookAPIs.Login(aFacebook.Permissions, i => aAnswered = i);
		aFacebook.Request(aLogin);
		Assert.True(EngineLoop.RunUntil(() => aAnswered == aLogin, 3f));
		Assert.True(aLogin.IsLoggedIn());

		FacebookAPIs.Logout aLogout = new FacebookAPIs.Logout(i => aAnswered = i);
		aFacebook.Request(aLogout);
		Assert.True(EngineLoop.RunUntil(() => aAnswered == aLogout, 3f));
		Assert.False(aLogout.IsError() || FB.IsLoggedIn);
	}
}
