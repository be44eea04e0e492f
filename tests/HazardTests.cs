using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Issue 11: the hazards of a stage in play (stages 2-5 hold them; see Resources/Singletons/MapLayouts.xml).
public class HazardTests
{
	// Boots into the climb of stage iStageID as a player who has seen every tutorial; iData and iStage may change its gimmick rows and its own row first.
	static ClimbDownManager StartStage(int iStageID, System.Action<Gimmicks> iData = null, System.Action<Stage> iStage = null)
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
		if (iData != null)
		{
			iData(Gimmicks.GetInstance());
		}
		Stages aStages = Stages.GetInstance();
		if (iStage != null)
		{
			iStage(aStages.GetStage(iStageID));
		}
		aStages.GetStage(iStageID).SetFirstPlay(false);
		aStages.SetCurrent(aStages.GetStage(iStageID));
		Assert.True(EngineLoop.RunUntil(() => ClimbDownManager.GetInstance() != null && ClimbDownManager.GetInstance().isPlaying, 30.0f));
		return ClimbDownManager.GetInstance();
	}

	// Swipes iInputs times to iSide (-1 left, 1 right), or taps them (0).
	static void Dodge(int iSide, int iInputs)
	{
		for (int i = 0; i < iInputs; ++i)
		{
			if (iSide == 0) { Tap(); } else { Swipe(iSide * 200.0f); }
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

	static void Tap()
	{
		Vector2 aAt = new Vector2(Screen.width / 2, Screen.height / 2);
		Input.SetTouches(new Touch(0, aAt, TouchPhase.Began));
		EngineLoop.Step();
		Input.SetTouches(new Touch(0, aAt, TouchPhase.Ended));
		EngineLoop.Step();
	}

	// Plays stage 2 with its accident gimmick (under the spawn point) set to iAccident, up to the running mini-game; returns the gauge's side (-1 left, 1 right, 0 taps).
	static ClimbDownManager StartAccident(Accident iAccident, out MonoBehaviour oGauge, out int oSide)
	{
		return RunAccident(StartStage(2, iGimmicks => iGimmicks.Get(10).AccidentType = iAccident), out oGauge, out oSide);
	}

	static ClimbDownManager RunAccident(ClimbDownManager aManager, out MonoBehaviour oGauge, out int oSide)
	{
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
		oGauge = aGauge;
		oSide = aGauge is UI_AccidentTap_Roll ? 0 : aGauge.transform.Find(aGauge is UI_AccidentSwipe ? "UI_Production_HappeningSwipeLeft" : "UI_Production_HappeningContinuousSwipeLeft") != null ? -1 : 1;
		return aManager;
	}

	// Touching an accident gimmick queues it; at the next ready moment its mini-game runs, and the right swipe, enough swipes or enough taps dodge it.
	// The gas laid with it is paused meanwhile and works again after.
	[Theory]
	[InlineData(Accident.ROCKFALL, 1)]
	[InlineData(Accident.FIREJET, 1)]
	[InlineData(Accident.SNAKE_ATTACK, 3)]
	[InlineData(Accident.SCORPION, 3)]
	[InlineData(Accident.SCORPION_CRYSTAL, 4)]
	[InlineData(Accident.GUSTING, 5)]
	public void AccidentDodged(Accident iAccident, int iInputs)
	{
		MonoBehaviour aGauge;
		int aSide;
		ClimbDownManager aManager = StartAccident(iAccident, out aGauge, out aSide);
		Gimmick_Gas aGas = Object.FindObjectOfType<Gimmick_Gas>();
		float aDamage = HealthDamage(aManager.player);
		EngineLoop.Run(0.2f);
		Assert.False(aGas.enabled || aGas.collider.enabled);
		Assert.Equal(aDamage, HealthDamage(aManager.player));
		Dodge(aSide, iInputs);
		Assert.True(EngineLoop.RunUntil(() => !aManager.accidentController.IsActive(), 10.0f));
		Assert.False(aManager.player.IsDead());
		Assert.DoesNotContain(Object.FindObjectsOfType<Gimmick_Accident>(), iGimmick => iGimmick.GetParameter().LayoutID == 10);
		Assert.True(EngineLoop.RunUntil(() => aManager.IsGameState(GameState.JUMP) && aManager.player.IsReadyJump(), 5.0f));
		Assert.True(aGas.enabled && aGas.collider.enabled);
		Assert.True(EngineLoop.RunUntil(() => HealthDamage(aManager.player) > aDamage, 1.0f));
	}

	// A swipe the wrong way, or no input until the entry time runs out, fails it: the player dies of the accident.
	[Theory]
	[InlineData(Accident.ROCKFALL, true)]
	[InlineData(Accident.SNAKE_ATTACK, false)]
	public void AccidentFailed(Accident iAccident, bool iWrongSwipe)
	{
		MonoBehaviour aGauge;
		int aSide;
		ClimbDownManager aManager = StartAccident(iAccident, out aGauge, out aSide);
		if (iWrongSwipe) { Swipe(-aSide * 200.0f); }
		Assert.True(EngineLoop.RunUntil(() => aManager.player.IsDead(), 5.0f));
		Assert.Equal(DamageType.ACCIDENT, aManager.player.GetFailed());
		Assert.True(EngineLoop.RunUntil(() => aManager.player.GetCurrentState() == PlayerState.DEAD && !aManager.accidentController.IsActive(), 5.0f));
	}

	// Puts row iFrom's gimmick and parameters into row iTo, so iTo's place on the wall holds that gimmick.
	static void Copy(Gimmicks iGimmicks, int iTo, int iFrom)
	{
		Gimmick aTo = iGimmicks.Get(iTo);
		Gimmick aFrom = iGimmicks.Get(iFrom);
		aTo.GimmickID = aFrom.GimmickID;
		aTo.ParameterType1 = aFrom.ParameterType1; aTo.Parameter1 = aFrom.Parameter1;
		aTo.ParameterType2 = aFrom.ParameterType2; aTo.Parameter2 = aFrom.Parameter2;
		aTo.ParameterType3 = aFrom.ParameterType3; aTo.Parameter3 = aFrom.Parameter3;
		aTo.ParameterType4 = aFrom.ParameterType4; aTo.Parameter4 = aFrom.Parameter4;
		aTo.MonsterID = aFrom.MonsterID;
	}

	static float HealthDamage(PlayerController iPlayer)
	{
		return iPlayer.GetDamageRate() * iPlayer.GetDamageMax();
	}

	// Waits until the player is ready, then aims 1.5 below and jumps, as a finger on the wall would.
	static void JumpDown(ClimbDownManager iManager, float iDown = 1.5f, float iRight = 0.0f)
	{
		Assert.True(EngineLoop.RunUntil(() => iManager.IsGameState(GameState.JUMP) && iManager.player.IsIdle() && !iManager.jumpController.IsInReset(), 10.0f));
		Vector2 aScreen = iManager.cameraController.GetCamera().WorldToScreenPoint(iManager.player.transform.position + Vector3.down * iDown + Vector3.right * iRight);
		Input.SetTouches(new Touch(0, aScreen, TouchPhase.Began));
		UI_JumpGauge aGauge = Object.FindObjectOfType<UI_JumpGauge>();
		Assert.True(EngineLoop.RunUntil(() => aGauge.IsPlaying(), 1.0f));
		Assert.True(EngineLoop.RunUntil(() => aGauge.GetRingScale() <= 0.5f, 2.0f));
		Input.SetTouches(new Touch(0, aScreen, TouchPhase.Ended));
		Assert.True(EngineLoop.RunUntil(() => iManager.player.GetCurrentState() == PlayerState.JUMP, 1.0f));
	}

	static Vector3 LandingOfAJumpDown(ClimbDownManager iManager)
	{
		JumpDown(iManager);
		Assert.True(EngineLoop.RunUntil(() => iManager.player.IsIdle() && iManager.player.GetCurrentState() != PlayerState.JUMP, 5.0f));
		return iManager.player.transform.position;
	}

	// Stage 3: the gas under the spawn point hurts by its damage per second while the player stands in it.
	[Fact]
	public void GasHurtsPerSecond()
	{
		PlayerController aPlayer = StartStage(3).player;
		float aBefore = HealthDamage(aPlayer);
		EngineLoop.Run(2.0f);
		Assert.InRange(HealthDamage(aPlayer) - aBefore, 18.0f, 22.0f);
	}

	// A stun trap stuns for its seconds and hurts by its damage, then lets the player go.
	[Fact]
	public void StunTrapStuns()
	{
		PlayerController aPlayer = StartStage(3, iGimmicks => Copy(iGimmicks, 2, 3)).player;
		Assert.True(EngineLoop.RunUntil(() => aPlayer.GetCurrentState() == PlayerState.STAN, 2.0f));
		float aStunned = Time.time;
		Assert.True(EngineLoop.RunUntil(() => aPlayer.GetCurrentState() != PlayerState.STAN, 5.0f));
		Assert.InRange(Time.time - aStunned, 1.5f, 2.5f);
		Assert.InRange(HealthDamage(aPlayer), 4.9f, 5.1f);
	}

	// A recovery gimmick drops an aid at its chance (100 %); picking it up heals by its recovery.
	[Fact]
	public void RecoveryHeals()
	{
		ClimbDownManager aManager = StartStage(3, iGimmicks => Copy(iGimmicks, 2, 5));
		aManager.player.SetDamage(25.0f);
		Assert.True(EngineLoop.RunUntil(() => aManager.GetAidCount() == 1, 2.0f), aManager.player.GetFailed() + " " + HealthDamage(aManager.player) + " " + aManager.player.GetDamageMax() + " " + (Object.FindObjectOfType<AidController>() != null));
		EngineLoop.Step();
		Assert.InRange(HealthDamage(aManager.player), 4.9f, 5.1f);
	}

	// Jumping onto a trap below: spikes hurt once by their damage, a pusher knocks the player back.
	[Theory]
	[InlineData(1)]
	[InlineData(4)]
	public void TrapsJumpedInto(int iTrap)
	{
		ClimbDownManager aManager = StartStage(3, iGimmicks => { iGimmicks.Get(2).Parameter1 = 0.0f; Copy(iGimmicks, 1, iTrap); });
		JumpDown(aManager);
		if (iTrap == 1)
		{
			Assert.True(EngineLoop.RunUntil(() => HealthDamage(aManager.player) > 0.0f, 3.0f));
			EngineLoop.Run(1.0f);
			Assert.InRange(HealthDamage(aManager.player), 9.9f, 10.1f);
		}
		else
		{
			Assert.True(EngineLoop.RunUntil(() => aManager.player.GetCurrentState() == PlayerState.KNOCKBACK, 3.0f));
			LandsAgainOrDies(aManager.player);
			// Pushers work only near the player: the far one's collider stays off.
			Gimmick_Pusher aFar = System.Array.Find(Object.FindObjectsOfType<Gimmick_Pusher>(), iPusher => iPusher.GetParameter().LayoutID == 4);
			Assert.False(aFar.collider.enabled);
		}
	}

	// Stage 4: jumping into the nest below sends its bird; it waits out the accident queued there, then chases and hits by its damage.
	[Fact]
	public void BirdFromNestPausesThenAttacks()
	{
		ClimbDownManager aManager = StartStage(4);
		JumpDown(aManager, 2.0f);
		MonoBehaviour aGauge;
		int aSide;
		RunAccident(aManager, out aGauge, out aSide);
		MonsterController aBird = System.Array.Find(Object.FindObjectsOfType<MonsterController>(), iMonster => iMonster.GetBasePoint() is Gimmick_BirdNest);
		Assert.Equal(MonsterState.PAUSE, aBird.GetCurrentState());
		Vector3 aWaiting = aBird.transform.position;
		EngineLoop.Run(0.5f);
		Assert.Equal(aWaiting, aBird.transform.position);
		Dodge(aSide, 4);
		Assert.True(EngineLoop.RunUntil(() => aBird.GetCurrentState() == MonsterState.CLOSE, 10.0f));
		Assert.Same(aManager.player, aBird.GetTarget());
		Assert.True(EngineLoop.RunUntil(() => HealthDamage(aManager.player) > 0.0f, 10.0f));
		Assert.Equal(MonsterState.ATTACK, aBird.GetCurrentState());
		Assert.InRange(HealthDamage(aManager.player), 10.0f * (1.0f - Players.GetInstance().GetCurrent().GetMonsterResist()), 10.1f);
	}

	// A lizard patrolling by its nest picks up the player within reach and stuns by its seconds and damage.
	[Fact]
	public void LizardStuns()
	{
		ClimbDownManager aManager = StartStage(4, iGimmicks => { Copy(iGimmicks, 6, 7); iGimmicks.Get(14).AccidentType = Accident.NONE; });
		MonsterController aLizard = System.Array.Find(Object.FindObjectsOfType<MonsterController>(), iMonster => iMonster.GetBasePoint().GetParameter().LayoutID == 6);
		Assert.True(EngineLoop.RunUntil(() => aManager.player.GetCurrentState() == PlayerState.STAN, 15.0f));
		Assert.InRange(HealthDamage(aManager.player), 4.9f, 5.1f);
		Assert.True(EngineLoop.RunUntil(() => aLizard.GetCurrentState() == MonsterState.MOVE, 3.0f));
	}

	// Stage 5 blows from the start, at its chance (100 %) and with a strength between its minimum and maximum, never upward; the wind carries a jump along.
	[Fact]
	public void WindBlowsAndPushesAJump()
	{
		Vector3 aCalm = LandingOfAJumpDown(StartStage(5, null, iStage => iStage.WindProbability = 0));
		ClimbDownManager aManager = StartStage(5);
		Vector3 aWind = aManager.windController.GetWindVelocity();
		Assert.InRange(aWind.magnitude, 2.99f, 5.01f);
		Assert.True(aWind.y <= 0.0f);
		Vector3 aDrift = LandingOfAJumpDown(aManager) - aCalm;
		Assert.True(aDrift.magnitude > 0.05f && Vector3.Dot(aDrift, aWind) > 0.0f, aDrift + " " + aWind);
	}

	// Jumping into an A warp moves the player to the nearest B warp below.
	[Fact]
	public void WarpMovesToTheOtherKindBelow()
	{
		ClimbDownManager aManager = StartStage(5, null, iStage => iStage.WindProbability = 0);
		Gimmick_Warp[] aWarps = Object.FindObjectsOfType<Gimmick_Warp>();
		Gimmick_Warp aTo = System.Array.Find(aWarps, iWarp => iWarp.WarpArea == WarpArea.B);
		JumpDown(aManager, 1.5f, 3.0f);
		Assert.True(EngineLoop.RunUntil(() => (aManager.player.transform.position - aTo.transform.position).magnitude < 0.01f, 3.0f));
		Assert.True(EngineLoop.RunUntil(() => aManager.player.IsReadyJump(), 3.0f));
		Assert.InRange((aManager.player.transform.position - aTo.transform.position).magnitude, 0.0f, 0.2f);
	}

	// Stage 5 strikes near the player after its lightning cool time: a pointer first, the bolt 1.8 s later, hurting by its damage (thunderbolts held off).
	[Fact]
	public void LightningStrikesNearThePlayer()
	{
		ClimbDownManager aManager = StartStage(5, null, iStage => iStage.ThunderboltCoolTimeMax = 60.0f);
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
		ClimbDownManager aManager = StartStage(5);
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<Attack_Rubble>() != null, 8.0f));
		Attack_Rubble aRubble = Object.FindObjectOfType<Attack_Rubble>();
		Assert.True(aRubble.transform.position.y > aManager.player.transform.position.y + 25.0f);
		Assert.NotNull(Object.FindObjectOfType<UI_RubbleWarning>());
		Assert.True(EngineLoop.RunUntil(() => aRubble.IsDone(), 5.0f));
		Assert.Equal(PlayerState.KNOCKDOWN, aManager.player.GetRequestState() == PlayerState.NONE ? aManager.player.GetCurrentState() : aManager.player.GetRequestState());
		LandsAgainOrDies(aManager.player);
	}

	// A knockdown or knockback, with its effect on the player, ends in a landing (or in death if health runs out).
	static void LandsAgainOrDies(PlayerController iPlayer)
	{
		Assert.True(EngineLoop.RunUntil(() => iPlayer.GetComponent<PlayerEffectController>() != null, 1.0f));
		Assert.True(EngineLoop.RunUntil(() => iPlayer.IsIdle() || iPlayer.IsDead(), 10.0f));
	}

	// Stage 5 strikes one of its electric rails after its thunderbolt cool time; the current runs down the rail (a strike on the lowest rail, with none below it, fizzles)
	// and hurts the player it passes by the rail's damage. Lightning and rubble are held off here.
	[Fact]
	public void ThunderboltRunsDownARail()
	{
		ClimbDownManager aManager = StartStage(5, null, iStage => { iStage.LightningCoolTimeMax = 60.0f; iStage.RubbleCoolTimeMax = 60.0f; });
		float aStart = Time.time;
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<Attack_Thunder>() != null, 4.0f));
		Assert.InRange(Time.time - aStart, 2.0f, 3.1f);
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

	// Per-hit traps under the spawn point hurt by their damage at each hit: arrows every cool time, a blade swinging through every 1.5 s
	// (each swing takes range 3 over speed 2), a propeller at most once a second. Each run first clears the damage taken while the stage got ready.
	[Theory]
	[InlineData(18, 10.0f, 2.0f)]
	[InlineData(19, 10.0f, 1.5f)]
	[InlineData(25, 5.0f, 1.0f)]
	public void PerHitTrapsHurt(int iRow, float iDamage, float iPeriod)
	{
		PlayerController aPlayer = StartStage(3, iGimmicks => Copy(iGimmicks, 2, iRow)).player;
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

	// Per-second hazards under the spawn point hurt by their damage per second (10; 5 for the insects) while on; stays come at the 50 Hz physics
	// step, so 10 per second gives about 8.3 in each second here. A laser and a pond hurt always, spears and steam for their 1 s in each 2 s,
	// spores puffed every 3 s for 2 s once their cloud reaches the player, gold insects while a swarm is out (0.5 s in each 1.5 s).
	[Theory]
	[InlineData(21, 15.0f, 17.5f)]
	[InlineData(28, 15.0f, 17.5f)]
	[InlineData(20, 7.0f, 9.0f)]
	[InlineData(27, 7.0f, 9.0f)]
	[InlineData(29, 5.0f, 14.0f)]
	[InlineData(32, 2.0f, 4.5f)]
	public void PerSecondHazardsHurt(int iRow, float iMin, float iMax)
	{
		PlayerController aPlayer = StartStage(3, iGimmicks => Copy(iGimmicks, 2, iRow)).player;
		EngineLoop.Run(0.3f);
		aPlayer.SetDamage(0.0f);
		float aBefore = HealthDamage(aPlayer);
		EngineLoop.Run(2.0f);
		Assert.InRange(HealthDamage(aPlayer) - aBefore, iMin, iMax);
	}

	// A time bomb jumped onto blows 2 s after the touch: it hurts by its damage and knocks the player back.
	[Fact]
	public void TimeBombBlowsAfterATouch()
	{
		ClimbDownManager aManager = StartStage(3, iGimmicks => { iGimmicks.Get(2).Parameter1 = 0.0f; Copy(iGimmicks, 1, 22); });
		JumpDown(aManager);
		Gimmick_TimeBomb aBomb = Object.FindObjectOfType<Gimmick_TimeBomb>();
		Assert.True(EngineLoop.RunUntil(() => HealthDamage(aManager.player) > 0.0f, 5.0f));
		Assert.Equal(PlayerState.KNOCKBACK, aManager.player.GetRequestState() == PlayerState.NONE ? aManager.player.GetCurrentState() : aManager.player.GetRequestState());
		Assert.False(aBomb.enabled);
		EngineLoop.Run(0.5f);
		Assert.InRange(HealthDamage(aManager.player), 14.9f, 15.1f);
		LandsAgainOrDies(aManager.player);
	}

	// Freezing wind under the spawn point blows for its stun seconds in each cool time and stuns by its seconds and damage; a plant jumped into
	// catches the player for its stun seconds, hurts by its damage and pulls the player to itself.
	[Theory]
	[InlineData(24, 1.0f)]
	[InlineData(30, 2.0f)]
	public void StunningTrapsHold(int iRow, float iSeconds)
	{
		bool aIsPlant = iRow == 30;
		ClimbDownManager aManager = StartStage(3, iGimmicks => { if (aIsPlant) { iGimmicks.Get(2).Parameter1 = 0.0f; Copy(iGimmicks, 1, iRow); } else { Copy(iGimmicks, 2, iRow); } });
		PlayerController aPlayer = aManager.player;
		// The wind blew already while the stage got ready: the next blow is awaited.
		Collider aWind = aIsPlant ? null : Object.FindObjectOfType<Gimmick_IceWind>().collider;
		if (aIsPlant) { JumpDown(aManager); } else { Assert.True(EngineLoop.RunUntil(() => !aWind.enabled, 5.0f)); Assert.True(EngineLoop.RunUntil(() => aWind.enabled, 5.0f)); }
		float aBefore = HealthDamage(aPlayer);
		Assert.True(EngineLoop.RunUntil(() => aPlayer.GetCurrentState() == PlayerState.STAN, 5.0f));
		float aStunned = Time.time;
		Assert.True(EngineLoop.RunUntil(() => aPlayer.GetCurrentState() != PlayerState.STAN, 5.0f));
		Assert.InRange(Time.time - aStunned, iSeconds - 0.5f, iSeconds + 0.5f);
		EngineLoop.Run(0.2f);
		Assert.InRange(HealthDamage(aPlayer) - aBefore, 4.9f, 5.1f);
		if (aIsPlant) { Assert.InRange((aPlayer.transform.position - Object.FindObjectOfType<Gimmick_Plant>().transform.position).magnitude, 0.0f, 0.1f); }
	}

	// A honeycomb touched sends a bee after the player: it follows the head and stings by the comb's damage once a second.
	[Fact]
	public void BeeFromHoneycombStings()
	{
		PlayerController aPlayer = StartStage(3, iGimmicks => Copy(iGimmicks, 2, 31)).player;
		Bee aBee = Object.FindObjectOfType<Bee>();
		aPlayer.SetDamage(0.0f);
		Assert.True(EngineLoop.RunUntil(() => HealthDamage(aPlayer) > 0.0f, 1.5f));
		EngineLoop.Run(2.5f);
		Assert.InRange(HealthDamage(aPlayer), 14.9f, 15.1f);
		Assert.InRange((aBee.transform.position - aPlayer.GetAnimator().GetBoneTransform(HumanBodyBones.Head).position).magnitude, 0.0f, 0.1f);
	}

	// A smoke switch under the feet puffs its smoke once; stage 5's cloud drifts right over its range at its speed and starts over.
	[Fact]
	public void SmokePuffsAndCloudDrifts()
	{
		StartStage(3, iGimmicks => Copy(iGimmicks, 2, 26));
		EngineLoop.Run(0.5f);
		Gimmick_Smoke aSmoke = Object.FindObjectOfType<Gimmick_Smoke>();
		Assert.True(aSmoke.isActive);
		Assert.Single(Object.FindObjectsOfType<ParticleSystem>(), iParticle => iParticle.name == "Smoke(Clone)");
		StartStage(5, null, iStage => iStage.WindProbability = 0);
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
	}

	// A spider waiting 2.5 below goes for the player within its radius, closes in and bites by its damage, then waits out its cool time.
	[Fact]
	public void SpiderClosesInAndBites()
	{
		ClimbDownManager aManager = StartStage(3, iGimmicks => { iGimmicks.Get(2).Parameter1 = 0.0f; Copy(iGimmicks, 1, 33); });
		PlayerController aPlayer = aManager.player;
		MonsterController aSpider = System.Array.Find(Object.FindObjectsOfType<MonsterController>(), iMonster => iMonster.GetBasePoint().GetParameter().LayoutID == 1);
		float aFar = (aSpider.transform.position - aPlayer.transform.position).magnitude;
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
}
