using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The hazards of stages 2-5, met where the stage's own layout puts them on the way down from the spawn point
// (Resources/Singletons/MapLayouts.xml: the hazards down the middle line, x = 0, the coins and treasure below them).
public class HazardTests
{
	// The free lane beside the hazards' line, where a climber passes the hazards not sought.
	const float LANE = 6.0f;

	// A jump lands about this much below its mark (the body's fall in the step it meets the wall).
	const float LANDING_SLIDE = 0.2f;

	// Boots into the climb of stage iStageID as a player who has seen every tutorial; iSetUpStage may change its row first.
	static ClimbDownManager StartStage(int iStageID, System.Action<Stage> iSetUpStage = null)
	{
		TestWorld.NewRun();
		Boot.Start(Scene.CLIMB_DOWN);
		EngineLoop.Step();
		TutorialManager aTutorial = TutorialManager.GetInstance();
		aTutorial.SkipMainTutorial();
		foreach (TutorialPhase aPhase in new[] { TutorialPhase.ACCIDENT, TutorialPhase.FEVER, TutorialPhase.WIND, TutorialPhase.SLIP })
		{
			aTutorial.SetFinish(aPhase, true);
		}
		Stages aStages = Stages.GetInstance();
		if (iSetUpStage != null)
		{
			iSetUpStage(aStages.GetStage(iStageID));
		}
		aStages.GetStage(iStageID).SetFirstPlay(false);
		aStages.SetCurrent(aStages.GetStage(iStageID));
		Assert.True(EngineLoop.RunUntil(() => ClimbDownManager.GetInstance() != null && ClimbDownManager.GetInstance().isPlaying, 30.0f));
		return ClimbDownManager.GetInstance();
	}

	// Stage 5 with only what a test looks at: no wind, and lightning, rubble and thunderbolts held off unless iKeep brings them back.
	static ClimbDownManager StartStage5(System.Action<Stage> iKeep = null)
	{
		return StartStage(5, iStage =>
		{
			iStage.WindProbability = 0;
			iStage.LightningCoolTimeMax = iStage.RubbleCoolTimeMax = iStage.ThunderboltCoolTimeMax = 600.0f;
			if (iKeep != null) { iKeep(iStage); }
		});
	}

	// Waits until the player is ready, then aims iDown below and iRight to the right and jumps, as a finger on the wall would:
	// held until the ring is PERFECT, or briefly in fever.
	internal static void JumpDown(ClimbDownManager iManager, float iDown = 1.5f, float iRight = 0.0f)
	{
		Assert.True(EngineLoop.RunUntil(() => iManager.IsGameState(GameState.JUMP) && iManager.player.IsIdle() && !iManager.jumpController.IsInReset(), 10.0f));
		Vector2 aScreen = iManager.cameraController.GetCamera().WorldToScreenPoint(iManager.player.transform.position + Vector3.down * iDown + Vector3.right * iRight);
		Input.SetTouches(new Touch(0, aScreen, TouchPhase.Began));
		UI_JumpGauge aGauge = Object.FindObjectOfType<UI_JumpGauge>();
		if (iManager.jumpController.IsSpecialMode())
		{
			EngineLoop.Run(0.2f);
		}
		else
		{
			Assert.True(EngineLoop.RunUntil(() => aGauge.IsPlaying(), 1.0f));
			Assert.True(EngineLoop.RunUntil(() => aGauge.GetRingScale() <= 0.5f, 2.0f));
		}
		Input.SetTouches(new Touch(0, aScreen, TouchPhase.Ended));
		Assert.True(EngineLoop.RunUntil(() => iManager.player.GetCurrentState() == PlayerState.JUMP, 1.0f));
	}

	// Jumps down from where the player is as a climber passing the other hazards does: down iLane (the free lane, or the middle line
	// where nothing lies above), then across at the height sought, to land with the feet near (iX, iY); returns as the player lands there.
	internal static PlayerController DescendTo(ClimbDownManager iManager, float iY, float iX = 0.0f, float iLane = LANE)
	{
		PlayerController aPlayer = iManager.player;
		for (int i = 0; i < 60; ++i)
		{
			Vector3 aAt = aPlayer.transform.position;
			float aDown = aAt.y - iY;
			float aSide = iX - aAt.x;
			if (aDown < 0.5f && Mathf.Abs(aSide) < 0.5f)
			{
				return aPlayer;
			}
			if (aDown > 2.3f)
			{
				JumpDown(iManager, Mathf.Clamp(aDown - 1.5f, 0.75f, iManager.jumpController.GetAreaIndex() < 2 ? 2.5f : 3.3f) - LANDING_SLIDE, Mathf.Clamp(iLane - aAt.x, -2.5f, 2.5f));
			}
			else
			{
				int aJumps = Mathf.Abs(aSide) > 3.5f ? 2 : 1;
				JumpDown(iManager, Mathf.Max(aDown / aJumps - LANDING_SLIDE, 0.55f), aSide / aJumps);
			}
			Assert.True(EngineLoop.RunUntil(() => aPlayer.GetCurrentState() != PlayerState.JUMP, 5.0f));
		}
		throw new Xunit.Sdk.XunitException("No descent to " + iY + " from " + aPlayer.transform.position);
	}

	// Descends to the free height 2.1 above the hazard at iY, then jumps down into it: the feet land about 0.5 above its point.
	static PlayerController JumpInto(ClimbDownManager iManager, float iY, float iLane = LANE)
	{
		DescendTo(iManager, iY + 2.1f, 0.0f, iLane);
		JumpDown(iManager, 1.4f);
		Assert.True(EngineLoop.RunUntil(() => iManager.player.GetCurrentState() != PlayerState.JUMP, 5.0f));
		return iManager.player;
	}

	static float HealthDamage(PlayerController iPlayer)
	{
		return iPlayer.GetDamageRate() * iPlayer.GetDamageMax();
	}

	static PlayerState StateOrRequest(PlayerController iPlayer)
	{
		return iPlayer.GetRequestState() == PlayerState.NONE ? iPlayer.GetCurrentState() : iPlayer.GetRequestState();
	}

	// A knockdown or knockback, with its effect on the player, ends in a landing (or in death if health runs out).
	static void LandsAgainOrDies(PlayerController iPlayer)
	{
		Assert.True(EngineLoop.RunUntil(() => iPlayer.GetComponent<PlayerEffectController>() != null, 1.0f));
		Assert.True(EngineLoop.RunUntil(() => iPlayer.IsIdle() || iPlayer.IsDead(), 10.0f));
	}

	#region Accidents

	// Swipes iInputs times to iSide (-1 left, 1 right), or taps them (0).
	static void Dodge(int iSide, int iInputs)
	{
		for (int i = 0; i < iInputs; ++i)
		{
			if (iSide == 0) { TestWorld.TapScreen(); } else { Swipe(iSide * 200.0f); }
		}
	}

	static void Swipe(float iDeltaX)
	{
		Vector2 aFrom = new Vector2(Screen.width / 2, Screen.height / 2);
		Vector2 aTo = aFrom + new Vector2(iDeltaX, 0.0f);
		Input.SetTouches(new Touch(0, aFrom, TouchPhase.Began));
		EngineLoop.Step();
		Input.SetTouches(new Touch(0, aTo, TouchPhase.Moved));
		EngineLoop.Step();
		Input.SetTouches(new Touch(0, aTo, TouchPhase.Ended));
		EngineLoop.Step();
	}

	// Descends to just above the range of the accident at iY on stage iStageID, jumps into it and waits for its running mini-game;
	// returns the gauge's side (-1 left, 1 right, 0 taps).
	static ClimbDownManager StartAccident(int iStageID, float iY, out int oSide)
	{
		ClimbDownManager aManager = iStageID == 5 ? StartStage5() : StartStage(iStageID);
		DescendTo(aManager, iY + 3.8f);
		JumpDown(aManager, 2.8f);
		Assert.True(EngineLoop.RunUntil(() => aManager.accidentController.HasAccident(), 5.0f));
		Assert.True(EngineLoop.RunUntil(() => aManager.IsGameState(GameState.ACCIDENT), 10.0f));
		MonoBehaviour aGauge = null;
		Assert.True(EngineLoop.RunUntil(() =>
		{
			UI_AccidentSwipe aSwipe = Object.FindObjectOfType<UI_AccidentSwipe>();
			UI_AccidentSwipe_Lot aLot = Object.FindObjectOfType<UI_AccidentSwipe_Lot>();
			UI_AccidentTap_Roll aTap = Object.FindObjectOfType<UI_AccidentTap_Roll>();
			aGauge = (aSwipe != null && aSwipe.IsPlaying()) ? aSwipe : (aLot != null && aLot.IsPlaying()) ? aLot : (aTap != null && aTap.IsPlaying()) ? (MonoBehaviour)aTap : null;
			return aGauge != null;
		}, 10.0f));
		oSide = aGauge is UI_AccidentTap_Roll ? 0 : aGauge.transform.Find(aGauge is UI_AccidentSwipe ? "UI_Production_HappeningSwipeLeft" : "UI_Production_HappeningContinuousSwipeLeft") != null ? -1 : 1;
		return aManager;
	}

	// Landing in an accident gimmick's range queues it; at the next ready moment its mini-game runs, and the right swipe, enough
	// swipes or enough taps dodge it. The stage's other gimmicks pause meanwhile and work again after: the gas laid with the rockfall
	// hurts again.
	[Theory]
	[InlineData(Accident.ROCKFALL, 1, 2, 960.0f)]
	[InlineData(Accident.FIREJET, 1, 2, 951.0f)]
	[InlineData(Accident.SNAKE_ATTACK, 3, 2, 941.0f)]
	[InlineData(Accident.SCORPION_CRYSTAL, 4, 4, 965.0f)]
	[InlineData(Accident.GUSTING, 5, 5, 937.0f)]
	public void AccidentDodged(Accident iAccident, int iInputs, int iStageID, float iY)
	{
		int aSide;
		ClimbDownManager aManager = StartAccident(iStageID, iY, out aSide);
		Assert.True(aManager.accidentController.Is(iAccident));
		Gimmick_Base[] aPaused = System.Array.FindAll(Object.FindObjectsOfType<Gimmick_Base>(), iGimmick => !iGimmick.IsAlwaysActive && !(iGimmick is Gimmick_Accident));
		float aDamage = HealthDamage(aManager.player);
		EngineLoop.Run(0.2f);
		Assert.NotEmpty(aPaused);
		Assert.All(aPaused, iGimmick => Assert.False(iGimmick.enabled));
		Assert.Equal(aDamage, HealthDamage(aManager.player));
		Dodge(aSide, iInputs);
		Assert.True(EngineLoop.RunUntil(() => !aManager.accidentController.IsActive(), 10.0f));
		Assert.False(aManager.player.IsDead());
		Assert.DoesNotContain(Object.FindObjectsOfType<Gimmick_Accident>(), iGimmick => iGimmick.GetParameter().AccidentType == iAccident);
		Assert.True(EngineLoop.RunUntil(() => aManager.IsGameState(GameState.JUMP) && aManager.player.IsReadyJump(), 5.0f));
		Assert.All(aPaused, iGimmick => Assert.True(iGimmick == null || iGimmick.enabled));
		if (iAccident == Accident.ROCKFALL)
		{
			Assert.True(Object.FindObjectOfType<Gimmick_Gas>().collider.enabled);
			Assert.True(EngineLoop.RunUntil(() => HealthDamage(aManager.player) > aDamage, 1.0f));
		}
	}

	// A swipe the wrong way, or no input until the entry time runs out, fails it: the player dies of the accident.
	[Theory]
	[InlineData(Accident.ROCKFALL, 960.0f, true)]
	[InlineData(Accident.SNAKE_ATTACK, 941.0f, false)]
	public void AccidentFailed(Accident iAccident, float iY, bool iWrongSwipe)
	{
		int aSide;
		ClimbDownManager aManager = StartAccident(2, iY, out aSide);
		Assert.True(aManager.accidentController.Is(iAccident));
		if (iWrongSwipe) { Swipe(-aSide * 200.0f); }
		Assert.True(EngineLoop.RunUntil(() => aManager.player.IsDead(), 5.0f));
		Assert.Equal(DamageType.ACCIDENT, aManager.player.GetFailed());
		Assert.True(EngineLoop.RunUntil(() => aManager.player.GetCurrentState() == PlayerState.DEAD && !aManager.accidentController.IsActive(), 5.0f));
	}

	#endregion

	#region Traps

	// Stage 3's first play, with its slip hint: nothing lies on the spawn point, so the player is still unhurt once the timer moves.
	[Fact]
	public void FirstPlayOfStage3StartsUnhurt()
	{
		TestWorld.NewRun();
		Boot.Start(Scene.CLIMB_DOWN);
		EngineLoop.Step();
		TutorialManager.GetInstance().SkipMainTutorial();
		Stages.GetInstance().SetCurrent(Stages.GetInstance().GetStage(3));
		Assert.True(Stages.GetInstance().GetCurrent().IsFirstPlay());
		Assert.True(EngineLoop.RunUntil(() => ClimbDownManager.GetInstance() != null && ClimbDownManager.GetInstance().IsStartProduction(), 30.0f));
		ClimbDownManager aManager = ClimbDownManager.GetInstance();
		for (int i = 0; i < 5 && !aManager.isPlaying; ++i)
		{
			Dialog_Tutorial aHint = null;
			Assert.True(EngineLoop.RunUntil(() => aManager.isPlaying || (aHint = TestWorld.Menu<Dialog_Tutorial>("Dialog_Tutorial")) != null && aHint.IsBoot() && aHint.Buttons[0].gameObject.activeInHierarchy, 20.0f));
			EngineLoop.Run(0.2f);
			if (aHint != null) { aHint.Buttons[0].GetComponent<UIButton>().SimulatePress(); }
			EngineLoop.Run(0.5f);
		}
		Assert.True(TutorialManager.GetInstance().IsFinish(TutorialPhase.SLIP));
		Assert.True(EngineLoop.RunUntil(() => aManager.GetRemainingTime() < Stages.GetInstance().GetCurrent().TimeLimit - 1.0f, 2.0f));
		Assert.False(aManager.player.IsDead());
		Assert.Equal(0.0f, aManager.player.GetDamageRate());
	}

	// A stun trap stuns for its seconds and hurts by its damage, then lets the player go.
	[Fact]
	public void StunTrapStuns()
	{
		PlayerController aPlayer = JumpInto(StartStage(3), 984.0f);
		Assert.True(EngineLoop.RunUntil(() => aPlayer.GetCurrentState() == PlayerState.STAN, 2.0f));
		float aStunned = Time.time;
		Assert.True(EngineLoop.RunUntil(() => aPlayer.GetCurrentState() != PlayerState.STAN, 5.0f));
		Assert.InRange(Time.time - aStunned, 1.5f, 2.5f);
		Assert.InRange(HealthDamage(aPlayer), 4.9f, 5.1f);
	}

	// Stage 1's recovery gimmick drops an aid at its chance (100 %) as play starts; picking it up heals by its recovery.
	[Fact]
	public void RecoveryHeals()
	{
		ClimbDownManager aManager = StartStage(1);
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<AidObject>() != null, 1.0f));
		aManager.player.SetDamage(25.0f);
		DescendTo(aManager, 985.5f, 0.0f, 0.0f);
		Assert.True(EngineLoop.RunUntil(() => aManager.GetAidCount() == 1, 2.0f));
		EngineLoop.Step();
		Assert.InRange(HealthDamage(aManager.player), 4.9f, 5.1f);
	}

	// Jumping onto a trap below: stage 3's spikes, the first trap down its middle, hurt once by their damage; its pusher knocks the
	// player back. Pushers work only near the player, so its collider is off while the player is far.
	[Theory]
	[InlineData(989.0f)]
	[InlineData(966.0f)]
	public void TrapsJumpedInto(float iY)
	{
		ClimbDownManager aManager = StartStage(3);
		Gimmick_Pusher aPusher = Object.FindObjectOfType<Gimmick_Pusher>();
		EngineLoop.Step();
		Assert.False(aPusher.collider.enabled);
		DescendTo(aManager, iY + 2.1f, 0.0f, iY > 985.0f ? 0.0f : LANE);
		aManager.player.SetDamage(0.0f);
		JumpDown(aManager, 1.4f);
		if (iY > 985.0f)
		{
			Assert.True(EngineLoop.RunUntil(() => HealthDamage(aManager.player) > 0.0f, 3.0f));
			EngineLoop.Run(1.0f);
			Assert.InRange(HealthDamage(aManager.player), 9.9f, 10.1f);
		}
		else
		{
			Assert.True(EngineLoop.RunUntil(() => aManager.player.GetCurrentState() == PlayerState.KNOCKBACK, 3.0f));
			LandsAgainOrDies(aManager.player);
		}
	}

	// Per-hit traps of stage 2 hurt by their damage at each hit: a blade swinging through every 1.5 s (each swing takes range 3 over
	// speed 2; the first trap, met straight down the middle), arrows every cool time, a propeller at most once a second. Each run
	// first clears the damage taken on the way.
	[Theory]
	[InlineData(986.0f, 10.0f, 1.5f)]
	[InlineData(980.0f, 10.0f, 2.0f)]
	[InlineData(974.0f, 5.0f, 1.0f)]
	public void PerHitTrapsHurt(float iY, float iDamage, float iPeriod)
	{
		PlayerController aPlayer = JumpInto(StartStage(2), iY, iY > 985.0f ? 0.0f : LANE);
		EngineLoop.Run(0.3f);
		aPlayer.SetDamage(0.0f);
		float[] aTimes = new float[2];
		for (int i = 0; i < 2; ++i)
		{
			float aBefore = HealthDamage(aPlayer);
			Assert.True(EngineLoop.RunUntil(() => HealthDamage(aPlayer) > aBefore, iPeriod + 0.5f));
			aTimes[i] = Time.time;
			Assert.InRange(HealthDamage(aPlayer) - aBefore, iDamage - 0.1f, iDamage + 0.1f);
		}
		Assert.InRange(aTimes[1] - aTimes[0], iPeriod - 0.1f, iPeriod + 0.1f);
	}

	// Stage 3's per-second hazards hurt by their damage per second (10; 5 for the insects) while on; stays come at the 50 Hz physics
	// step, so 10 per second gives about 8.3 in each second here. Its gas, pond and laser hurt always, spears and steam for their 1 s
	// in each 2 s, spores puffed every 3 s for 2 s once their cloud reaches the player, gold insects while a swarm is out (0.5 s in
	// each 1.5 s).
	[Theory]
	[InlineData(978.0f, 15.0f, 17.5f)]
	[InlineData(972.0f, 15.0f, 17.5f)]
	[InlineData(956.5f, 15.0f, 17.5f)]
	[InlineData(961.0f, 7.0f, 9.0f)]
	[InlineData(952.5f, 7.0f, 9.0f)]
	[InlineData(939.0f, 5.0f, 14.0f)]
	[InlineData(945.0f, 2.0f, 4.5f)]
	public void PerSecondHazardsHurt(float iY, float iMin, float iMax)
	{
		PlayerController aPlayer = JumpInto(StartStage(3), iY);
		EngineLoop.Run(0.3f);
		aPlayer.SetDamage(0.0f);
		float aBefore = HealthDamage(aPlayer);
		EngineLoop.Run(2.0f);
		Assert.InRange(HealthDamage(aPlayer) - aBefore, iMin, iMax);
	}

	// Stage 2's time bomb, jumped onto, blows 2 s after the touch: it hurts by its damage and knocks the player back.
	[Fact]
	public void TimeBombBlowsAfterATouch()
	{
		ClimbDownManager aManager = StartStage(2);
		JumpInto(aManager, 967.0f);
		Gimmick_TimeBomb aBomb = Object.FindObjectOfType<Gimmick_TimeBomb>();
		Assert.True(EngineLoop.RunUntil(() => HealthDamage(aManager.player) > 0.0f, 5.0f));
		Assert.Equal(PlayerState.KNOCKBACK, StateOrRequest(aManager.player));
		Assert.False(aBomb.enabled);
		EngineLoop.Run(0.5f);
		Assert.InRange(HealthDamage(aManager.player), 14.9f, 15.1f);
		LandsAgainOrDies(aManager.player);
	}

	// A bomb whose fuse runs out after the player who lit it died blows once and stops.
	[Fact]
	public void TimeBombOverADeadPlayerBlowsOnce()
	{
		ClimbDownManager aManager = StartStage(2);
		PlayerController aPlayer = JumpInto(aManager, 967.0f);
		Gimmick_TimeBomb aBomb = Object.FindObjectOfType<Gimmick_TimeBomb>();
		Assert.True(aPlayer.AddDamage(aPlayer.GetDamageMax(), false, DamageType.HP));
		Assert.True(EngineLoop.RunUntil(() => !aBomb.enabled, 3.0f));
	}

	// Stage 3's freezing wind blows for its stun seconds in each cool time and stuns by its seconds and damage; stage 4's plant, jumped
	// into, catches the player for its stun seconds, hurts by its damage and pulls the player to itself.
	[Theory]
	[InlineData(3, 948.5f, 1.0f)]
	[InlineData(4, 983.0f, 2.0f)]
	public void StunningTrapsHold(int iStageID, float iY, float iSeconds)
	{
		bool aIsPlant = iStageID == 4;
		ClimbDownManager aManager = StartStage(iStageID);
		PlayerController aPlayer = DescendTo(aManager, iY + 2.1f);
		// The wind is met standing: the jump into it follows the end of a blow, and the next blow is awaited.
		Collider aWind = aIsPlant ? null : Object.FindObjectOfType<Gimmick_IceWind>().collider;
		if (!aIsPlant) { Assert.True(EngineLoop.RunUntil(() => aWind.enabled, 5.0f)); Assert.True(EngineLoop.RunUntil(() => !aWind.enabled, 5.0f)); }
		float aBefore = HealthDamage(aPlayer);
		// Into the wind with the chest only: the feet about 0.45 above its point (higher, the legs meet it too).
		JumpDown(aManager, aIsPlant ? 1.4f : aPlayer.transform.position.y - iY - 0.45f);
		if (!aIsPlant) { Assert.True(EngineLoop.RunUntil(() => aWind.enabled, 5.0f)); }
		Assert.True(EngineLoop.RunUntil(() => aPlayer.GetCurrentState() == PlayerState.STAN, 5.0f));
		float aStunned = Time.time;
		Assert.True(EngineLoop.RunUntil(() => aPlayer.GetCurrentState() != PlayerState.STAN, 5.0f));
		Assert.InRange(Time.time - aStunned, iSeconds - 0.5f, iSeconds + 0.5f);
		EngineLoop.Run(0.2f);
		Assert.InRange(HealthDamage(aPlayer) - aBefore, 4.9f, 5.1f);
		if (aIsPlant) { Assert.InRange((aPlayer.transform.position - Object.FindObjectOfType<Gimmick_Plant>().transform.position).magnitude, 0.0f, 0.1f); }
	}

	// Stage 4's honeycomb, the first thing down its middle, sends a bee after the player that touches it: the bee follows the head
	// and stings by the comb's damage once a second.
	[Fact]
	public void BeeFromHoneycombStings()
	{
		PlayerController aPlayer = JumpInto(StartStage(4), 989.0f, 0.0f);
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<Bee>() != null, 1.0f));
		Bee aBee = Object.FindObjectOfType<Bee>();
		aPlayer.SetDamage(0.0f);
		Assert.True(EngineLoop.RunUntil(() => HealthDamage(aPlayer) > 0.0f, 1.5f));
		EngineLoop.Run(2.5f);
		Assert.InRange(HealthDamage(aPlayer), 14.9f, 15.1f);
		Assert.InRange((aBee.transform.position - aPlayer.GetAnimator().GetBoneTransform(HumanBodyBones.Head).position).magnitude, 0.0f, 0.1f);
	}

	// Stage 5's cloud drifts right over its range at its speed and starts over; its smoke switch, the first thing down its middle,
	// puffs its smoke once under the feet.
	[Fact]
	public void SmokePuffsAndCloudDrifts()
	{
		ClimbDownManager aManager = StartStage5();
		Gimmick_Cloud aCloud = Object.FindObjectOfType<Gimmick_Cloud>();
		float aLeft = aCloud.transform.position.x;
		float aRight = aLeft;
		for (int i = 0; i < 50; ++i)
		{
			EngineLoop.Run(0.1f);
			aLeft = Mathf.Min(aLeft, aCloud.transform.position.x);
			aRight = Mathf.Max(aRight, aCloud.transform.position.x);
		}
		Assert.InRange(aRight - aLeft, 3.8f, 4.0f);
		JumpInto(aManager, 989.0f, 0.0f);
		EngineLoop.Run(0.5f);
		Assert.True(Object.FindObjectOfType<Gimmick_Smoke>().isActive);
		Assert.Single(Object.FindObjectsOfType<ParticleSystem>(), iParticle => iParticle.name == "Smoke(Clone)");
	}

	#endregion

	#region Monsters

	// Stage 4: landing in the nest sends its bird; it waits out the accident queued there, then chases and hits by its damage.
	[Fact]
	public void BirdFromNestPausesThenAttacks()
	{
		int aSide;
		ClimbDownManager aManager = StartAccident(4, 965.0f, out aSide);
		MonsterController aBird = System.Array.Find(Object.FindObjectsOfType<MonsterController>(), iMonster => iMonster.GetBasePoint() is Gimmick_BirdNest);
		Assert.Equal(MonsterState.PAUSE, aBird.GetCurrentState());
		Vector3 aWaiting = aBird.transform.position;
		EngineLoop.Run(0.5f);
		Assert.Equal(aWaiting, aBird.transform.position);
		Dodge(aSide, 4);
		Assert.True(EngineLoop.RunUntil(() => aBird.GetCurrentState() == MonsterState.CLOSE, 10.0f));
		Assert.Same(aManager.player, aBird.GetTarget());
		aManager.player.SetDamage(0.0f);
		Assert.True(EngineLoop.RunUntil(() => HealthDamage(aManager.player) > 0.0f, 10.0f));
		Assert.Equal(MonsterState.ATTACK, aBird.GetCurrentState());
		Assert.InRange(HealthDamage(aManager.player), 10.0f * (1.0f - Players.GetInstance().GetCurrent().GetMonsterResist()), 10.1f);
	}

	// Stage 4's lizard, patrolling by its nest left of the middle line, picks up the player within reach and stuns by its seconds and
	// damage.
	[Fact]
	public void LizardStuns()
	{
		ClimbDownManager aManager = StartStage(4);
		MonsterController aLizard = System.Array.Find(Object.FindObjectsOfType<MonsterController>(), iMonster => iMonster.GetBasePoint() is Gimmick_Lizard);
		DescendTo(aManager, 938.0f, -1.0f);
		aManager.player.SetDamage(0.0f);
		Assert.True(EngineLoop.RunUntil(() => aManager.player.GetCurrentState() == PlayerState.STAN, 15.0f));
		Assert.InRange(HealthDamage(aManager.player), 4.9f, 5.1f);
		Assert.True(EngineLoop.RunUntil(() => aLizard.GetCurrentState() == MonsterState.MOVE, 3.0f));
	}

	// Stage 4's spider, met from above, goes for the player within its radius (4), closes in and bites by its damage, then waits out
	// its cool time.
	[Fact]
	public void SpiderClosesInAndBites()
	{
		ClimbDownManager aManager = StartStage(4);
		PlayerController aPlayer = DescendTo(aManager, 979.2f);
		MonsterController aSpider = System.Array.Find(Object.FindObjectsOfType<MonsterController>(), iMonster => iMonster.GetBasePoint() is Gimmick_Spider);
		Assert.Null(aSpider.GetTarget());
		JumpDown(aManager);
		float aFar = (aSpider.transform.position - aPlayer.transform.position).magnitude;
		aPlayer.SetDamage(0.0f);
		Assert.True(EngineLoop.RunUntil(() => HealthDamage(aPlayer) > 0.0f, 5.0f));
		float aBitten = Time.time;
		Assert.Same(aPlayer, aSpider.GetTarget());
		Assert.True((aSpider.transform.position - aPlayer.transform.position).magnitude < aFar - 1.0f);
		Assert.InRange(HealthDamage(aPlayer), 5.0f * (1.0f - Players.GetInstance().GetCurrent().GetMonsterResist()), 5.1f);
		float aOnce = HealthDamage(aPlayer);
		Assert.True(EngineLoop.RunUntil(() => HealthDamage(aPlayer) > aOnce, 5.0f));
		Assert.InRange(Time.time - aBitten, 2.0f, 2.3f);
		Assert.InRange(HealthDamage(aPlayer), 2.0f * aOnce - 0.01f, 2.0f * aOnce + 0.01f);
	}

	#endregion

	#region Stage 5's weather, warps and walls

	// Stage 5 blows from the start, at its chance (100 %) and with a strength between its minimum and maximum, never upward; the wind
	// carries a jump along.
	[Fact]
	public void WindBlowsAndPushesAJump()
	{
		ClimbDownManager aManager = StartStage5();
		JumpDown(aManager);
		Assert.True(EngineLoop.RunUntil(() => aManager.player.IsIdle(), 5.0f));
		Vector3 aCalm = aManager.player.transform.position;
		aManager = StartStage(5);
		Vector3 aWind = aManager.windController.GetWindVelocity();
		Assert.InRange(aWind.magnitude, 2.99f, 5.01f);
		Assert.True(aWind.y <= 0.0f);
		JumpDown(aManager);
		Assert.True(EngineLoop.RunUntil(() => aManager.player.IsIdle(), 5.0f));
		Vector3 aDrift = aManager.player.transform.position - aCalm;
		Assert.True(aDrift.magnitude > 0.05f && Vector3.Dot(aDrift, aWind) > 0.0f, aDrift + " " + aWind);
	}

	// Landing in stage 5's A warp moves the player to the nearest B warp below.
	[Fact]
	public void WarpMovesToTheOtherKindBelow()
	{
		ClimbDownManager aManager = StartStage5();
		Gimmick_Warp aTo = System.Array.Find(Object.FindObjectsOfType<Gimmick_Warp>(), iWarp => iWarp.WarpArea == WarpArea.B);
		JumpInto(aManager, 952.0f);
		Assert.True(EngineLoop.RunUntil(() => (aManager.player.transform.position - aTo.transform.position).magnitude < 0.01f, 3.0f));
		Assert.True(EngineLoop.RunUntil(() => aManager.player.IsReadyJump(), 3.0f));
		Assert.InRange((aManager.player.transform.position - aTo.transform.position).magnitude, 0.0f, 0.2f);
	}

	// Stage 5's slip wall, and its power-down wall below it: landing on either from a jump slides the player (a slip counted), standing
	// on it shows the power-down effect with a guide cut by the wall's rate, and the player jumps on from it and lands below.
	[Theory]
	[InlineData(964.0f, 0.2f)]
	[InlineData(958.0f, 0.4f)]
	public void SlipAndPowerDownWalls(float iY, float iPowerDown)
	{
		ClimbDownManager aManager = StartStage5();
		PlayerController aPlayer = DescendTo(aManager, iY + 2.6f);
		JumpDown(aManager, 1.4f);
		Assert.True(EngineLoop.RunUntil(() => aPlayer.GetCurrentState() == PlayerState.SLIP, 1.0f));
		Assert.Equal(1, aManager.GetSlipCount());
		Assert.True(EngineLoop.RunUntil(() => aPlayer.IsIdle(), 3.0f));
		Assert.True(EngineLoop.RunUntil(() => aPlayer.GetComponent<PlayerEffectController>() != null, 0.5f));
		Assert.Equal(iPowerDown, aManager.LoadWallCondition(aPlayer.transform.position).GetWall().PowerDownRate);
		EngineLoop.Run(0.5f);
		Guide_JumpArea aGuide = Object.FindObjectOfType<Guide_JumpArea>();
		Assert.Equal(aPlayer.jumpDistMax * aPlayer.GetJumpRate(1) * (1.0f - iPowerDown), aGuide.Areas[0].localScale.x, 3);
		float aOn = aPlayer.transform.position.y;
		JumpDown(aManager, 1.0f);
		Assert.True(EngineLoop.RunUntil(() => aPlayer.IsIdle(), 5.0f));
		Assert.True(aPlayer.transform.position.y < aOn - 0.5f);
	}

	// Stage 5 strikes near the player after its lightning cool time: a pointer first, the bolt 1.8 s later, hurting by its damage.
	[Fact]
	public void LightningStrikesNearThePlayer()
	{
		ClimbDownManager aManager = StartStage5(iStage => iStage.LightningCoolTimeMax = 5.0f);
		float aStart = Time.time;
		Transform aPointer = null;
		Assert.True(EngineLoop.RunUntil(() => (aPointer = GameObject.Find("LightningPointer(Clone)") != null ? GameObject.Find("LightningPointer(Clone)").transform : null) != null, 6.0f));
		Assert.InRange(Time.time - aStart, 4.0f, 5.1f);
		Assert.InRange(Mathf.Abs(aPointer.position.x - aManager.player.transform.position.x), 0.0f, 1.0f);
		float aBefore = HealthDamage(aManager.player);
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<Attack_Lightning>() != null, 2.0f));
		Assert.Equal(aPointer.position, Object.FindObjectOfType<Attack_Lightning>().transform.position);
		Assert.True(EngineLoop.RunUntil(() => HealthDamage(aManager.player) > aBefore, 0.5f));
		Assert.InRange(HealthDamage(aManager.player) - aBefore, 4.9f, 5.1f);
	}

	// Stage 5 drops rubble from above the player after its rubble cool time, with a warning; it hurts and knocks the player down.
	[Fact]
	public void RubbleKnocksDown()
	{
		ClimbDownManager aManager = StartStage5(iStage => iStage.RubbleCoolTimeMax = 7.0f);
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<Attack_Rubble>() != null, 8.0f));
		Attack_Rubble aRubble = Object.FindObjectOfType<Attack_Rubble>();
		Assert.True(aRubble.transform.position.y > aManager.player.transform.position.y + 25.0f);
		Assert.NotNull(Object.FindObjectOfType<UI_RubbleWarning>());
		Assert.True(EngineLoop.RunUntil(() => aRubble.IsDone(), 5.0f));
		Assert.Equal(PlayerState.KNOCKDOWN, StateOrRequest(aManager.player));
		LandsAgainOrDies(aManager.player);
	}

	// Stage 5 strikes one of its electric rails after its thunderbolt cool time; the current runs down the rail (a strike on the lowest
	// rail, with none below it, fizzles) and hurts the player standing on the rails, met straight down the middle, by the rail's damage.
	[Fact]
	public void ThunderboltRunsDownARail()
	{
		ClimbDownManager aManager = StartStage5(iStage => iStage.ThunderboltCoolTimeMax = 3.0f);
		float aStart = Time.time;
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<Attack_Thunder>() != null, 4.0f));
		Assert.InRange(Time.time - aStart, 2.0f, 3.1f);
		DescendTo(aManager, 975.5f, 0.0f, 0.0f);
		aManager.player.SetDamage(0.0f);
		Dictionary<Attack_Thunder, float> aTops = new Dictionary<Attack_Thunder, float>();
		Assert.True(EngineLoop.RunUntil(() =>
		{
			foreach (Attack_Thunder aThunder in Object.FindObjectsOfType<Attack_Thunder>())
			{
				if (!aTops.ContainsKey(aThunder)) { aTops[aThunder] = aThunder.transform.position.y; }
				if (aThunder.transform.position.y < aTops[aThunder] - 1.0f) { return true; }
			}
			return false;
		}, 15.0f));
		Assert.True(EngineLoop.RunUntil(() => HealthDamage(aManager.player) > 0.0f, 15.0f));
		Assert.InRange(HealthDamage(aManager.player), 4.9f, 5.1f);
	}

	#endregion
}
