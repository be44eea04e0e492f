using UnityEngine;
using Xunit;

// Issue 5: the new scene and menu classes' own rules.
public class SceneClassTests
{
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
}
