/*
 * Drives the framework's save data, sound manager, state machines, tamper-checked values and
 * one-shot effects on the stepped engine loop. Each test starts from TestWorld.NewRun. The save
 * and sound tests also start the core, then end the run with EngineLoop.Reset. PlayerPrefs keep
 * what Save wrote across that reset. Nested classes give the save registry and both state machines
 * something to call.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Security;
using UnityEngine;
using Xunit;

// The framework's services on the stepped loop.
public class FrameworkTests
{
	/// <summary>
	/// Loading falls back to 7 when nothing is stored. Being registered under "T", the score shows
	/// up in PlayerPrefs as "T_Score".
	/// </summary>
	class Handler : ST_ISaveLoad
	{
		public int Score;
		void ST_ISaveLoad.Load(ST_GameData iData) { Score = iData.GetInt("Score", 7); }
		void ST_ISaveLoad.Save(ST_GameData iData) { iData.SetInt("Score", Score); }
		void ST_ISaveLoad.ResetBegin(ST_GameData iData) { }
		void ST_ISaveLoad.ResetEnd(ST_GameData iData) { }
	}

	/// <summary>
	/// Loads right after registering, so the returned handler already holds the stored score or the
	/// default. It is called again after each StartCore because every run needs a new handler.
	/// </summary>
	static Handler Register()
	{
		Handler aHandler = new Handler();
		ST_GameData.GetInstance().Register("T", aHandler);
		ST_GameData.GetInstance().Load();
		return aHandler;
	}

	[Fact]
	public void SaveDataSurvivesANewRunAndResetRestoresDefaults()
	{
		TestWorld.NewRun();
		TestWorld.StartCore();
		Handler aHandler = Register();
		Assert.Equal(7, aHandler.Score);
		aHandler.Score = 42;
		ST_GameData.GetInstance().Save();
		Assert.Equal(42, PlayerPrefs.GetInt("T_Score"));

		// Ending the run leaves PlayerPrefs intact, so the new handler loads 42 rather than 7.
		EngineLoop.Reset();
		TestWorld.StartCore();
		aHandler = Register();
		Assert.Equal(42, aHandler.Score);

		// Resetting the game data puts the handler back to its default 7. The assertion after
		// EngineLoop.Reset shows 7 has reached PlayerPrefs too.
		ST_GameData.GetInstance().Reset();
		Assert.Equal(7, aHandler.Score);
		EngineLoop.Reset();
		Assert.Equal(7, PlayerPrefs.GetInt("T_Score"));
	}

	[Fact]
	public void SoundPlaysFadesStopsAndSavesVolumes()
	{
		TestWorld.NewRun();
		TestWorld.StartCore();
		ST_SoundManager aSound = ST_SoundManager.GetInstance();
		Assert.Equal(0.8f, aSound.GetVolumeBGM());
		// Fades in over 1 s toward the 0.8 volume. After 0.5 s the volume is checked between 0.3
		// and 0.5.
		aSound.PlayBGM(BGM.TITLE, 1.0f);
		Assert.True(aSound.IsCurrentBGM(BGM.TITLE));
		AudioSource aBGM = aSound.transform.Find("BGM").GetChild(0).audio;
		EngineLoop.Run(0.5f);
		Assert.InRange(aBGM.volume, 0.3f, 0.5f);
		Assert.True(aBGM.isPlaying);

		// The effect plays on a child under "SE" that is gone 0.6 s later. By then, 1.1 s after
		// the BGM started, its fade has reached 0.8.
		aSound.PlaySE(SE.TAP_BUTTON);
		Transform aSEs = aSound.transform.Find("SE");
		Assert.True(aSEs.GetChild(0).audio.isPlaying);
		EngineLoop.Run(0.6f);
		Assert.Equal(0, aSEs.childCount);
		Assert.Equal(0.8f, aBGM.volume, 3);

		// The current track clears at once, but the source keeps fading over 1 s before it stops
		// playing.
		aSound.StopBGM(1.0f);
		Assert.Equal(ST_SoundManager.NONE, aSound.GetCurrentBGM());
		EngineLoop.Run(0.5f);
		Assert.InRange(aBGM.volume, 0.3f, 0.5f);
		EngineLoop.Run(0.6f);
		Assert.False(aSound.IsPlayingBGM());

		aSound.SetVolumeSE(0.25f);
		ST_GameData.GetInstance().Save();
		EngineLoop.Reset();
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("SND_SEVolume"));
	}

	class State : ST_FSMState<int, List<string>>
	{
		public override void Enter() { GetThis().Add("enter" + GetID()); }
		public override void Update() { GetThis().Add("update" + GetID()); }
		public override void Exit() { GetThis().Add("exit" + GetID()); }
		/// <summary>
		/// Returns id × 100 + parameter, so state 2 given 3 yields 203.
		/// </summary>
		public override int Interrupt(int iParameter) { return GetID() * 100 + iParameter; }
	}

	class SOState : ST_SOFSM<int, List<string>>.State
	{
		public override void Enter() { GetThis().Add("enter" + GetID()); }
		public override void Update() { GetThis().Add("update" + GetID()); }
		public override void Exit() { GetThis().Add("exit" + GetID()); }
		public override int Interrupt(int iParameter) { return GetID() * 100 + iParameter; }
	}

	[Fact]
	public void StateMachinesChangeAtTheNextUpdateAndPassInterrupts()
	{
		TestWorld.NewRun();
		List<string> aLog = new List<string>();
		ST_FSM<int, List<string>> aFSM = new ST_FSM<int, List<string>>().Initialize(aLog);
		aFSM.AddState(1, new State());
		aFSM.AddState(2, new State());
		ST_SOFSM<int, List<string>> aSOFSM = ScriptableObject.CreateInstance<ST_SOFSM<int, List<string>>>().Initialize(aLog);
		aSOFSM.AddState<SOState>(1);
		aSOFSM.AddState<SOState>(2);
		// Runs the same checks on both machines. A requested change returns true but takes effect
		// only at the next Update, which exits the old state before entering the new one.
		// Requesting the current state returns false.
		System.Action<System.Func<int, bool>, System.Action, System.Func<int, int>> aCheck = (iChange, iUpdate, iInterrupt) =>
		{
			aLog.Clear();
			iChange(1);
			iUpdate();
			Assert.True(iChange(2));
			Assert.Equal(new[] { "enter1", "update1" }, aLog);
			iUpdate();
			Assert.Equal(new[] { "enter1", "update1", "exit1", "enter2", "update2" }, aLog);
			Assert.False(iChange(2));
			Assert.Equal(203, iInterrupt(3));
		};
		aCheck(i => aFSM.ChangeState(i), aFSM.Update, aFSM.Interrupt);
		aCheck(i => aSOFSM.ChangeState(i, false), aSOFSM.Update, aSOFSM.Interrupt);
	}

	[Fact]
	public void HackProofValuesCatchAChangeBehindTheirBack()
	{
		TestWorld.NewRun();
		ST_HackProofInt aInt = new ST_HackProofInt(5);
		ST_HackProofFloat aFloat = new ST_HackProofFloat(1.5f);
		aInt.Set(-7);
		Assert.Equal(-7, aInt.Get());
		Assert.Equal(1.5f, aFloat.Get());
		// Bumping the stored int behind its back makes the next Get on the float throw as well.
		// Calling Set on the altered value restores normal reads.
		FieldInfo aField = typeof(ST_HackProofInt).GetField("mValue", BindingFlags.NonPublic | BindingFlags.Instance);
		aField.SetValue(aInt, (int)aField.GetValue(aInt) + 1);
		Assert.Throws<SecurityException>(() => aFloat.Get());
		aInt.Set(1);
		aField = typeof(ST_HackProofFloat).GetField("mValue", BindingFlags.NonPublic | BindingFlags.Instance);
		aField.SetValue(aFloat, 9.0f);
		Assert.Throws<SecurityException>(() => aInt.Get());
		aFloat.Set(0.0f);
		Assert.Equal(1, aInt.Get());
	}

	[Fact]
	public void OneShotWithALinkerCreatesTheEffectOnceAndGoesWhenItEnds()
	{
		TestWorld.NewRun();
		GameObject aEffect = new GameObject("Effect");
		aEffect.AddComponent<Animation>().Clips = new[] { new AnimationClip { name = "Burst" } };
		GameObject aTemplate = new GameObject("Shot");
		aTemplate.SetActive(false);
		aTemplate.AddComponent<ST_ObjectLinker>().Object = aEffect.transform;
		aTemplate.AddComponent<ST_OneShot>();
		// The template is inactive, so the linker and one-shot act only when the copy is
		// activated. Activation places the linked effect under the shot as its single child. The
		// shot survives 0.5 s and is destroyed by 1.5 s.
		GameObject aShot = Object.Instantiate(aTemplate);
		aShot.SetActive(true);
		Assert.Equal(1, aShot.transform.childCount);
		aShot.GetComponentInChildren<Animation>().Play();
		EngineLoop.Run(0.5f);
		Assert.True(aShot != null);
		EngineLoop.Run(1.0f);
		Assert.True(aShot == null);
	}
}
