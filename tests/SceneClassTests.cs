using UnityEngine;
using Xunit;

// The new scene and menu classes' own rules.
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
}
