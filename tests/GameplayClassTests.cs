using UnityEngine;
using Xunit;

// Issue 6: the new gameplay classes' own rules.
public class GameplayClassTests
{
	[Fact]
	public void TheRingShrinksOverGameTimeAndRingGaugeJudgesIt()
	{
		TestWorld.NewRun();
		DataTests.Launch();
		UI_JumpGauge aGauge = ST_UIManager.GetInstance().Create<UI_JumpGauge>("UI_JumpGauge");
		RingGauge aRing = ST_Singleton<RingGauges>.GetInstance().GetParameter(1);
		RingGauge.Area aPerfect = aRing.GetArea(RingGaugeArea.PERFECT);
		float aWidest = 0f;
		foreach (RingGauge.Area aArea in aRing.Areas) { aWidest = Mathf.Max(aWidest, aArea.ScaleMax); }
		Assert.True(aGauge.IsIdle());
		aGauge.Play(Vector3.zero, aRing, 1.0f);
		Assert.True(aGauge.IsPlaying());
		Assert.Equal(aWidest, aGauge.GetRingScale());
		EngineLoop.Run((aWidest - (aPerfect.ScaleMin + aPerfect.ScaleMax) * 0.5f) / aRing.Speed);
		Assert.Same(aPerfect, aRing.GetArea(aGauge.GetRingScale()));
		EngineLoop.Run(aWidest / aRing.Speed);
		Assert.Equal(0.0f, aGauge.GetRingScale());
		Assert.Equal(RingGaugeArea.MISS, aRing.GetArea(aGauge.GetRingScale()).Type);
		aGauge.Vanish();
		Assert.False(aGauge.IsPlaying() || aGauge.IsIdle());
		Assert.True(EngineLoop.RunUntil(() => aGauge.IsIdle(), 1f));
	}

	// The climb of stage 1 as Menu_Stage_Mission leaves it, up to play.
	static ClimbDownManager StartClimb()
	{
		TestWorld.NewRun();
		DataTests.Launch(Scene.CLIMB_DOWN);
		TutorialManager.GetInstance().SkipMainTutorial();
		Stages.GetInstance().SetCurrent(Stages.GetInstance().GetStage(1));
		Assert.True(EngineLoop.RunUntil(() => ClimbDownManager.GetInstance() != null && ClimbDownManager.GetInstance().isPlaying, 30f));
		return ClimbDownManager.GetInstance();
	}

	[Fact]
	public void RubbleAndThunderboltActOnTheirStagesCoolTime()
	{
		ClimbDownManager aManager = StartClimb();
		Transform aPlayer = aManager.player.transform;
		ST_Resources aResources = ST_Resources.GetInstance();
		ST_SceneManager aScenes = ST_SceneManager.GetInstance();
		Stage aStage = System.Array.Find(Stages.GetInstance().GetStages(), i => i.RubbleCoolTimeMax > 0f);
		Stage aBoltStage = System.Array.Find(Stages.GetInstance().GetStages(), i => i.ThunderboltCoolTimeMax > 0f);
		// As the climbs of those stages set them up.
		RubbleController aRubble = aScenes.Instantiate<RubbleController>(aResources.Get<RubbleController>("Objects/RubbleController"), Vector3.zero, Quaternion.identity);
		aRubble.SetUp(aStage);
		ThunderboltController aThunderbolt = aScenes.Instantiate<ThunderboltController>(aResources.Get<ThunderboltController>("Objects/ThunderboltController"), Vector3.zero, Quaternion.identity);
		aThunderbolt.SetUp(aBoltStage);
		// A rail the map would hold, beside the player.
		Gimmick_ElectricCurrent aRail = aScenes.Instantiate<Gimmick_ElectricCurrent>(aResources.Get<Gimmick_ElectricCurrent>("Gimmicks/Gimmick_00011"), aPlayer.position + Vector3.right * 3f, Quaternion.identity);

		// Frozen while the climb is not played.
		aManager.SetPlaying(false);
		EngineLoop.Run(1f);
		aManager.SetPlaying(true);
		Assert.Equal(aStage.RubbleCoolTimeMax, aRubble.mCoolTime);
		Assert.Equal(aBoltStage.ThunderboltCoolTimeMax, aThunderbolt.mCoolTime);

		// The first drop and strike come after the longest cool time; the next waits lie between the two.
		float aStart = Time.time, aDrop = -1f, aStrike = -1f, aHeight = 0f, aNextDrop = 0f, aNextStrike = 0f;
		Vector3 aBolt = Vector3.zero;
		Assert.True(EngineLoop.RunUntil(() =>
		{
			Attack_Rubble aRock = (Attack_Rubble)Object.FindObjectOfType(typeof(Attack_Rubble));
			if (aDrop < 0f && aRock != null) { aDrop = Time.time - aStart; aHeight = aRock.transform.position.y - aPlayer.position.y; aNextDrop = aRubble.mCoolTime; }
			Attack_Thunder aThunder = (Attack_Thunder)Object.FindObjectOfType(typeof(Attack_Thunder));
			if (aStrike < 0f && aThunder != null) { aStrike = Time.time - aStart; aNextStrike = aThunderbolt.mCoolTime; aBolt = aThunder.transform.position; }
			return aDrop >= 0f && aStrike >= 0f;
		}, Mathf.Max(aStage.RubbleCoolTimeMax, aBoltStage.ThunderboltCoolTimeMax) + 0.5f));
		Assert.InRange(aDrop, aStage.RubbleCoolTimeMax - 0.05f, aStage.RubbleCoolTimeMax + 0.1f);
		Assert.InRange(aHeight, 25f, 31f);
		Assert.NotNull(Object.FindObjectOfType(typeof(UI_RubbleWarning)));
		Assert.InRange(aStrike, aBoltStage.ThunderboltCoolTimeMax - 0.05f, aBoltStage.ThunderboltCoolTimeMax + 0.1f);
		Assert.Equal(aRail.GetRailLocators()[0].position, aBolt);	// on the rail's upper end
		Assert.InRange(aNextDrop, aStage.RubbleCoolTimeMin, aStage.RubbleCoolTimeMax);
		Assert.InRange(aNextStrike, aBoltStage.ThunderboltCoolTimeMin, aBoltStage.ThunderboltCoolTimeMax);
	}
}
