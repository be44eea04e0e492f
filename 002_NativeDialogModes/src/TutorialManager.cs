/*
 * Runs the game's scripted tutorials as coroutines on a singleton and keeps track of which
 * tutorial phases are done. The persistent state is one enabled flag plus one bool per
 * TutorialPhase, held in mFlags and written to and read from ST_GameData under keys built from
 * each phase's integer value. BootTutorial picks the first unfinished main phase, but only when
 * its scene is the one being requested. The overload that takes a phase, and ViewGimmickHelp,
 * start optional lessons only after FINISH is set. mIsBoot lets one coroutine run at a time, and
 * the tutorial coroutines clear it and mark their phase near the end. Inside a coroutine, progress
 * waits on two shared flags: mIsFeedback, raised by Feedback, and mIsMessage, cleared by
 * OnDialogFinish when the tutorial dialog closes; guide prefabs are cached by name in mGuides
 * until RemoveGuide destroys them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チュートリアルを管理するクラス
/// </summary>
public class TutorialManager : ST_Singleton<TutorialManager>, ST_ISaveLoad {
	/// <summary>
	/// フラグ用のディクショナリ
	/// </summary>
	[Serializable]
	private class FlagDictionary : Dictionary<TutorialPhase, bool> {
	}

	/// <summary>
	/// ガイド用のディクショナリ
	/// </summary>
	[Serializable]
	private class GuideDictionary : Dictionary<string, Transform> {
	}

	/// <summary>
	/// ダイアログ名
	/// </summary>
	private const string DIALOG_NAME = "Dialog_Tutorial";

	/// <summary>
	/// セーブデータへのキー
	/// </summary>
	private const string KEY = "TTR";

	/// <summary>
	/// Save-data key for the enabled flag; Load falls back to true when the key is absent.
	/// </summary>
	private const string KEY_ENABLED = "Enabled";

	/// <summary>
	/// Per-phase key format: the phase's integer value is zero-padded to three digits, so a phase
	/// whose value is 5 is stored under "Flag_005".
	/// </summary>
	private const string FORMAT_KEY_FLAG = "Flag_{0:000}";

	/// <summary>
	/// Whether tutorials may start. Only the parameterless BootTutorial checks it; the phase
	/// overload and ViewGimmickHelp do not.
	/// </summary>
	private bool mEnabled;

	/// <summary>
	/// Completion per phase. Initialize adds every TutorialPhase value, so IsFinish finds an entry
	/// for any enum value.
	/// </summary>
	private FlagDictionary mFlags;

	/// <summary>
	/// Guide instances keyed by guide name, such as "TapLeft". At most one instance exists per
	/// name, and RemoveGuide destroys them all.
	/// </summary>
	private GuideDictionary mGuides;

	/// <summary>
	/// True while a tutorial or gimmick-help coroutine runs. Every boot method refuses to start
	/// another one while it is set.
	/// </summary>
	private bool mIsBoot;

	/// <summary>
	/// Tutorial part of the message string key, set by each boot branch (for example "Main1").
	/// </summary>
	private string mTutorialName;

	/// <summary>
	/// Index of the next message for the current tutorial. It is reset to 0 on every tutorial boot
	/// and advanced by WaitDisplayMessage and SkipMessage.
	/// </summary>
	private int mMessageIndex;

	/// <summary>
	/// Raised by Feedback. WaitFeedback and Execute_GimmickHelp clear it, then poll each frame
	/// until it turns true again.
	/// </summary>
	private bool mIsFeedback;

	/// <summary>
	/// True while a tutorial dialog started by DisplayMessageProcess is open; only OnDialogFinish
	/// clears it.
	/// </summary>
	private bool mIsMessage;

	/// <summary>
	/// ロード時の処理です
	/// </summary>
	/// <param name="iGameData">ゲームデータ</param>
	void ST_ISaveLoad.Load(ST_GameData iGameData) {
		// 使用可、不可を
		mEnabled = iGameData.GetBool(KEY_ENABLED, true);

		// フラグを設定する
		foreach (TutorialPhase aPhase in Enum.GetValues(typeof(TutorialPhase))) {
			// Built exactly as in Save, so each phase reads back from the key it was written to.
			string aKey = string.Format(FORMAT_KEY_FLAG, (int)aPhase);
			// Every enum value is overwritten here, so a phase missing from the save data loads as
			// not finished.
			SetFinish(aPhase, iGameData.GetBool(aKey, false));
		}

		// 最後のチュートリアルをプレイ前かつ最終チュートリアルを実施していない
		if (!IsFinish(TutorialPhase.FINISH)) {
			// 所持コインを0枚に設定する
			Coins.GetInstance().SetPossessCount(0);

			// 次のフェーズから完了したかどうかを全て解除する
			SetFinish(TutorialPhase.BRIEFING1, false);
			// TITLE keeps its saved value, so an interrupted run restarts at Briefing1 with zero
			// coins. For example, saved TITLE=true, STAGE=true, FINISH=false loads as TITLE true
			// and BRIEFING1 to BRIEFING2 false, and the next BootTutorial in HOME starts
			// Execute_Briefing1.
			SetFinish(TutorialPhase.STAGE, false);
			SetFinish(TutorialPhase.MAIN1, false);
			SetFinish(TutorialPhase.BRIEFING2, false);
		}
	}

	/// <summary>
	/// セーブ時の処理です
	/// </summary>
	/// <param name="iGameData">ゲームデータ</param>
	void ST_ISaveLoad.Save(ST_GameData iGameData) {
		// 使用可、不可を
		iGameData.SetBool(KEY_ENABLED, mEnabled);

		// フラグを設定する
		foreach (TutorialPhase aPhase in Enum.GetValues(typeof(TutorialPhase))) {
			string aKey = string.Format(FORMAT_KEY_FLAG, (int)aPhase);
			// Writes one bool per enum value, including phases never touched, which stay false.
			iGameData.SetBool(aKey, IsFinish(aPhase));
		}
	}

	/// <summary>
	/// ゲームデータをリセットする直前に呼ばれる処理です
	/// </summary>
	/// <param name="iGameData">ゲームデータ</param>
	void ST_ISaveLoad.ResetBegin(ST_GameData iGameData) {
	}

	/// <summary>
	/// ゲームデータをリセットした直後に呼ばれる処理です
	/// </summary>
	/// <param name="iGameData">ゲームデータ</param>
	void ST_ISaveLoad.ResetEnd(ST_GameData iGameData) {
	}

	/// <summary>
	/// チュートリアルの利用費フラグを設定します
	/// </summary>
	/// <param name="iIs">利用可ならtrue、利用不可ならfalse</param>
	public void SetEnabled(bool iIs) {
		mEnabled = iIs;
	}

	/// <summary>
	/// チュートリアルの利用可、不可を返します
	/// </summary>
	/// <returns>利用可ならtrue、利用不可ならfalse</returns>
	public bool IsEnabled() {
		return mEnabled;
	}

	/// <summary>
	/// 完了フラグを設定します
	/// </summary>
	/// <param name="iPhase">チュートリアルのフェーズ</param>
	/// <param name="iIs">完了しているならtrue、しないならfalse</param>
	public void SetFinish(TutorialPhase iPhase, bool iIs) {
		// Indexer assignment adds a missing key or overwrites an existing one, so any phase can be
		// set.
		mFlags[iPhase] = iIs;
	}

	/// <summary>
	/// 指定のフェーズが完了したかどうかを返します
	/// </summary>
	/// <param name="iPhase">チュートリアルのフェーズ</param>
	/// <returns>完了してたらtrue、してなかったらfalse</returns>
	public bool IsFinish(TutorialPhase iPhase) {
		// Indexer read throws for a key that was never added. Initialize adds every enum value, so
		// this only matters for values outside the enum.
		return mFlags[iPhase];
	}

	/// <summary>
	/// チュートリアルを実施中かどうかを返します
	/// </summary>
	/// <returns>実施中ならtrue、してないならfalse</returns>
	public bool IsBoot() {
		return mIsBoot;
	}

	/// <summary>
	/// スワイプ系を認識させます(yield で指定のイベント以降に配置してくだされ)
	/// </summary>
	public void Feedback() {
		// Only raises the flag; a waiting coroutine sees it on its next frame. A call made before
		// WaitFeedback is wiped when WaitFeedback clears the flag, so the call has to come after
		// the awaited wait has begun.
		mIsFeedback = true;
	}
	/// <summary>
	/// チュートリアルをスキップするように
	/// </summary>
	public void SkipMainTutorial() {
		// Marks the five main phases and FINISH as done. As a result, the parameterless
		// BootTutorial starts nothing, while the phase overload and ViewGimmickHelp become
		// available. START_QUESTION and the optional lesson phases are left untouched.
		SetFinish(TutorialPhase.TITLE, true);
		SetFinish(TutorialPhase.BRIEFING1, true);
		SetFinish(TutorialPhase.STAGE, true);
		SetFinish(TutorialPhase.MAIN1, true);
		SetFinish(TutorialPhase.BRIEFING2, true);

		SetFinish(TutorialPhase.FINISH, true);
	}

	/// <summary>
	/// チュートリアルを起動させます
	/// </summary>
	/// <returns>新しく起動するならtrue、起動しないならfalse</returns>
	public bool BootTutorial() {
		// Gates checked in order: tutorials enabled, nothing already running, START_QUESTION
		// finished.
		if (!IsEnabled()) return false;

		if (mIsBoot) return false;

		if (!IsFinish(TutorialPhase.START_QUESTION)) {
			return false;
		}

		ST_SceneManager aSceneManager = ST_SceneManager.GetInstance();

		// Only the first unfinished phase in the order TITLE, BRIEFING1, STAGE, MAIN1, BRIEFING2
		// is tried. If its scene is not the requested one, the method returns false without trying
		// later phases. For example, with TITLE done, BRIEFING1 not done and STAGE requested, the
		// BRIEFING1 branch fails its HOME check and false is returned.
		if (!IsFinish(TutorialPhase.TITLE)) {
			if (aSceneManager.IsRequestScene(Scene.TITLE)) {
				// Setting the name and resetting the index before the coroutine starts makes its
				// first message key "Tutorial_Title_Message000".
				mTutorialName = "Title";
				mMessageIndex = 0;
				mIsBoot = true;
				StartCoroutine(Execute_Title());
				return true;
			}
		} else if (!IsFinish(TutorialPhase.BRIEFING1)) {
			if (aSceneManager.IsRequestScene(Scene.HOME)) {
				mTutorialName = "Briefing1";
				mMessageIndex = 0;
				mIsBoot = true;
				StartCoroutine(Execute_Briefing1());
				return true;
			}
		} else if (!IsFinish(TutorialPhase.STAGE)) {
			if (aSceneManager.IsRequestScene(Scene.STAGE)) {
				mTutorialName = "Stage";
				mMessageIndex = 0;
				mIsBoot = true;
				StartCoroutine(Execute_Stage());
				return true;
			}
		} else if (!IsFinish(TutorialPhase.MAIN1)) {
			if (aSceneManager.IsRequestScene(Scene.CLIMB_DOWN)) {
				mTutorialName = "Main1";
				mMessageIndex = 0;
				mIsBoot = true;
				StartCoroutine(Execute_Main1());
				return true;
			}
		} else if (!IsFinish(TutorialPhase.BRIEFING2)) {
			// BRIEFING2 also runs in HOME; it is told apart from BRIEFING1 only by which earlier
			// phases are already finished.
			if (aSceneManager.IsRequestScene(Scene.HOME)) {
				mTutorialName = "Briefing2";
				mMessageIndex = 0;
				mIsBoot = true;
				StartCoroutine(Execute_Briefing2());
				return true;
			}
		}

		// Reached when all five main phases are done, or when the chosen phase's scene is not
		// requested.
		return false;
	}

	/// <summary>
	/// チュートリアルを起動させます
	/// </summary>
	/// <param name="iPhase">チュートリアルのフェーズ</param>
	/// <returns>新しく起動するならtrue、起動しないならfalse</returns>
	public bool BootTutorial(TutorialPhase iPhase) {
		ST_SceneManager aSceneManager = ST_SceneManager.GetInstance();

		if (mIsBoot) return false;

		// Optional lessons are offered only after the main tutorial has set FINISH.
		if (!IsFinish(TutorialPhase.FINISH)) return false;

		// Each branch tests iPhase, so at most one branch can match. A phase already finished, or
		// any other phase value, falls through to false.
		if ((iPhase == TutorialPhase.ACCIDENT) && !IsFinish(TutorialPhase.ACCIDENT)) {
			if (aSceneManager.IsCurrentScene(Scene.CLIMB_DOWN)) {
				ClimbDownManager aManager = ClimbDownManager.GetInstance();
				// Besides the CLIMB_DOWN scene, the accident lesson needs an accident present in
				// the current climb.
				if (aManager.accidentController.HasAccident()) {
					mTutorialName = "Accident";
					mMessageIndex = 0;
					mIsBoot = true;
					StartCoroutine(Execute_Accident());
					return true;
				}
			}
		}

		if ((iPhase == TutorialPhase.FEVER) && !IsFinish(TutorialPhase.FEVER)) {
			if (aSceneManager.IsCurrentScene(Scene.CLIMB_DOWN)) {
				ClimbDownManager aManager = ClimbDownManager.GetInstance();
				JumpController aController = aManager.jumpController;
				// The fever lesson starts only while the jump controller reports special mode.
				if (aController.IsSpecialMode()) {
					mTutorialName = "Fever";
					mMessageIndex = 0;
					mIsBoot = true;
					StartCoroutine(Execute_Fever());
					return true;
				}
			}
		}

		// Wind and slip need only the CLIMB_DOWN scene as the current scene.
		if ((iPhase == TutorialPhase.WIND) && !IsFinish(TutorialPhase.WIND)) {
			if (aSceneManager.IsCurrentScene(Scene.CLIMB_DOWN)) {
				mTutorialName = "Wind";
				mMessageIndex = 0;
				mIsBoot = true;
				StartCoroutine(Execute_Wind());
				return true;
			}
		}

		if ((iPhase == TutorialPhase.SLIP) && !IsFinish(TutorialPhase.SLIP)) {
			if (aSceneManager.IsCurrentScene(Scene.CLIMB_DOWN)) {
				mTutorialName = "Slip";
				mMessageIndex = 0;
				mIsBoot = true;
				StartCoroutine(Execute_Slip());
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// ギミックのヘルプを起動させます
	/// </summary>
	public bool ViewGimmickHelp() {
		if (mIsBoot) return false;

		if (!IsFinish(TutorialPhase.FINISH)) return false;

		// Gimmick help shares the mIsBoot guard with the tutorials but sets no mTutorialName,
		// since Execute_GimmickHelp shows no messages.
		mIsBoot = true;
		StartCoroutine(Execute_GimmickHelp());
		return true;
	}

	/// <summary>
	/// ボタンを有効化します
	/// </summary>
	/// <param name="iIs">有効にするならtrue、無効にするならfalse</param>
	public static void SetButtons<T_TYPE>(T_TYPE[] iComponents, bool iIs) where T_TYPE : Component {
		// Applies the Component overload to each element in array order.
		foreach (T_TYPE aComponent in iComponents) {
			SetButtons(aComponent, iIs);
		}
	}

	/// <summary>
	/// ボタンを有効化します
	/// </summary>
	/// <param name="iComponent">配下のオブジェクトで検索するならオブジェクトのコンポーネント、検索しないならnull</param>
	/// <param name="iIs">有効にするならtrue、無効にするならfalse</param>
	public static void SetButtons(Component iComponent, bool iIs) {
		// Searches from the component's own GameObject, so buttons on that object and on its
		// descendants are included.
		SetButtons(iComponent.gameObject, iIs);
	}

	/// <summary>
	///  ボタンを有効化します
	/// </summary>
	/// <param name="iObject">配下のオブジェクトで検索するならオブジェクト、検索しないならnull</param>
	/// <param name="iIs">有効にするならtrue、無効にするならfalse</param>
	public static void SetButtons(GameObject iObject, bool iIs) {
		// GetComponentsInChildren without includeInactive returns the object itself and its active
		// descendants only, so buttons under inactive objects keep their state.
		STEZ_Button[] aButtons = iObject.GetComponentsInChildren<STEZ_Button>();
		foreach (STEZ_Button aButton in aButtons) {
			aButton.SetEnable(iIs);
		}
	}

	/// <summary>
	/// ボタンを有効化します
	/// </summary>
	/// <param name="iComponent">配下のオブジェクトで検索するならオブジェクトのコンポーネント、検索しないならnull</param>
	/// <param name="iIs">有効にするならtrue、無効にするならfalse</param>
	public static void SetGroup(Component iComponent, string iName, bool iIs) {
		SetGroup(iComponent.gameObject, iName, iIs);
	}

	/// <summary>
	/// ボタンを有効化します
	/// </summary>
	/// <param name="iObject">配下のオブジェクトで検索するならオブジェクト、検索しないならnull</param>
	/// <param name="iIs">有効にするならtrue、無効にするならfalse</param>
	public static void SetGroup(GameObject iObject, string iName, bool iIs) {
		// Same active-only search. Every transform whose name equals iName, the root included,
		// gets its buttons set, so duplicate names are all affected.
		Transform[] aTransforms = iObject.GetComponentsInChildren<Transform>();
		foreach (Transform aTransform in aTransforms) {
			if (aTransform.name == iName) {
				SetButtons(aTransform, iIs);
			}
		}
	}

	/// <summary>
	/// オブジェクトを返します
	/// </summary>
	/// <param name="iComponent">配下のオブジェクトで検索するならオブジェクトのコンポーネント、検索しないならnull</param>
	/// <param name="iName">名前</param>
	/// <returns>オブジェクト</returns>
	public static Transform GetTransform(Component iComponent, string iName) {
		return GetTransform(iComponent.gameObject, iName);
	}

	/// <summary>
	/// オブジェクトを返します
	/// </summary>
	/// <param name="iObject">配下のオブジェクトで検索するならオブジェクト、検索しないならnull</param>
	/// <param name="iName">名前</param>
	/// <returns>オブジェクト</returns>
	public static Transform GetTransform(GameObject iObject, string iName) {
		// Returns the first match in GetComponentsInChildren order, or null when no active
		// transform has that name.
		Transform[] aTransforms = iObject.GetComponentsInChildren<Transform>();
		foreach (Transform aTransform in aTransforms) {
			if (aTransform.name == iName) {
				return aTransform;
			}
		}
		return null;
	}

	/// <summary>
	/// 矢印ガイドを設置します
	/// </summary>
	/// <param name="iPosition">配置座標</param>
	/// <param name="iSuffix">オブジェクト名の接尾辞</param>
	public void CreateArrowGuide(Vector3 iPosition, string iSuffix) {
		// For example, the suffix "Right" gives the guide name "TapArrowRight" and the prefab
		// "UI_Tutorial_TapArrowRight".
		CreateGuide(iPosition, "TapArrow" + iSuffix);
	}

	/// <summary>
	/// タップガイドを設置します
	/// </summary>
	/// <param name="iPosition">配置座標</param>
	/// <param name="iSuffix">オブジェクト名の接尾辞</param>
	public void CreateTapGuide(Vector3 iPosition, string iSuffix) {
		CreateGuide(iPosition, "Tap" + iSuffix);
	}

	/// <summary>
	/// スワイプガイドを設置します
	/// </summary>
	/// <param name="iPosition">配置座標</param>
	/// <param name="iSuffix">オブジェクト名の接尾辞</param>
	public void CreateSwipeGuide(Vector3 iPosition, string iSuffix) {
		CreateGuide(iPosition, "Move" + iSuffix);
	}

	/// <summary>
	/// タップガイドを設置します
	/// </summary>
	/// <param name="iPosition">配置座標</param>
	/// <param name="iSuffix">オブジェクト名の接尾辞</param>
	public void CreateTapGuide(Vector3 iPosition, Vector3 iLabelOffset, string iSuffix) {
		// Pairs a "Tap" plus suffix guide with a label at iPosition + iLabelOffset showing the
		// string "Tutorial_Guide_Tap".
		CreateGuide(iPosition, "Tap", iSuffix, "Tap", iLabelOffset);
	}

	/// <summary>
	/// スワイプガイドを設置します
	/// </summary>
	/// <param name="iPosition">配置座標</param>
	/// <param name="iSuffix">オブジェクト名の接尾辞</param>
	public void CreateSwipeGuide(Vector3 iPosition, Vector3 iLabelOffset, string iSuffix) {
		CreateGuide(iPosition, "Move", iSuffix, "Move", iLabelOffset);
	}

	/// <summary>
	/// The label is cached under the single name "Text", so a second labelled guide moves and
	/// re-texts the same label instead of adding another one.
	/// </summary>
	private void CreateGuide(Vector3 iPosition, string iType, string iGuide, string iText, Vector3 iOffset) {
		CreateGuide(iPosition, iType + iGuide);
		Transform aTextInstance = CreateGuide(iPosition + iOffset, "Text");
		string aText = ST_GameStrings.GetInstance().GetString("Tutorial_Guide_" + iText);
		// The text is assigned on every call, so a reused label always shows the latest string.
		aTextInstance.GetComponentInChildren<SpriteText>().Text = aText;
	}

	private Transform CreateGuide(Vector3 iPosition, string iName) {
		// A name seen for the first time gets a null slot, which the check below fills.
		if (!mGuides.ContainsKey(iName)) {
			mGuides.Add(iName, null);
		}

		Transform aInstance = mGuides[iName];
		// Unity's == null is also true for a destroyed object, so a guide destroyed elsewhere is
		// recreated rather than moved.
		if (aInstance == null) {
			aInstance = ST_UIManager.GetInstance().Create<Transform>("UI_Tutorial_" + iName);
			mGuides[iName] = aInstance;
		}

		// An existing instance is only repositioned, so calling again with the same name relocates
		// that guide.
		aInstance.position = iPosition;

		return aInstance;
	}

	/// <summary>
	/// ガイドをRemoveします
	/// </summary>
	private void RemoveGuide() {
		// Null and destroyed entries are skipped. Clearing afterwards drops all names, so later
		// CreateGuide calls instantiate fresh objects.
		foreach (Transform aInstance in mGuides.Values) {
			if (aInstance == null) {
				continue;
			}

			Destroy(aInstance.gameObject);
		}
		mGuides.Clear();
	}

	/// <summary>
	/// 初期化処理です
	/// </summary>
	protected override void Initialize() {
		// Starts false, but Load sets it to true when the saved data lacks the key.
		mEnabled = false;
		mFlags = new FlagDictionary();
		mGuides = new GuideDictionary();
		mIsBoot = false;
		mTutorialName = null;
		mMessageIndex = 0;
		mIsFeedback = false;
		mIsMessage = false;

		// Filling every phase with false up front keeps IsFinish from throwing before any Load has
		// run.
		foreach (TutorialPhase aPhase in Enum.GetValues(typeof(TutorialPhase))) {
			mFlags.Add(aPhase, false);
		}

		// Hands this ST_ISaveLoad implementation to ST_GameData under KEY.
		ST_GameData.GetInstance().Register(KEY, this);

	}

	/// <summary>
	/// タイトルを実行します
	/// </summary>
	private IEnumerator Execute_Title() {
		Menu_Title aTitleMenu = ST_UIManager.GetInstance().GetMenu<Menu_Title>("Menu_Title");
		// Each tutorial polls its menu once per frame until the menu reports it has booted, and
		// only then switches the menu's buttons.
		while (!aTitleMenu.IsBoot()) {
			yield return null;
		}

		// Turns the title menu's controls off for the rest of this tutorial; nothing here turns
		// them back on.
		aTitleMenu.SetEscape(false);
		aTitleMenu.SetGame(false);
		aTitleMenu.SetCredit(false);
		aTitleMenu.SetOption(false);

		yield return new WaitForSeconds(0.5f);

		Vector3 aGuidePosition;
		aGuidePosition = aTitleMenu.GetStartPosition();
		// Subtracting 5 from z offsets the guide toward negative z from the button, as most guide
		// placements in this class do.
		aGuidePosition.z -= 5.0f;
		CreateTapGuide(aGuidePosition, "Left");

		// Resumes only once Feedback is called after this point.
		yield return WaitFeedback();

		RemoveGuide();

		Menu_GenderPick aGenderPickMenu = ST_UIManager.GetInstance().GetMenu<Menu_GenderPick>("Menu_GenderPick");
		while (!aGenderPickMenu.IsBoot()) {
			yield return null;
		}

		aGenderPickMenu.SetEscape(false);
		// The distinct suffixes make two separately cached guides, so both choices show a tap
		// guide at once. Vector3.back shifts each guide by -1 on z.
		CreateTapGuide(aGenderPickMenu.Woman.transform.position + Vector3.back, "Right");
		CreateTapGuide(aGenderPickMenu.Man.transform.position + Vector3.back, "Left");

		yield return WaitFeedback();

		RemoveGuide();

		// Clearing mIsBoot and marking TITLE done lets the next BootTutorial move on to BRIEFING1.
		mIsBoot = false;

		SetFinish(TutorialPhase.TITLE, true);
	}

	/// <summary>
	/// ブリーフィングを実行します
	/// </summary>
	private IEnumerator Execute_Briefing1() {
		Menu_Main aMainMenu = ST_UIManager.GetInstance().GetMenu<Menu_Main>("Menu_Main");
		while (!aMainMenu.IsBoot()) {
			yield return null;
		}

		aMainMenu.SetEscape(false);
		aMainMenu.SetCostum(false);
		aMainMenu.SetSkill(false);
		aMainMenu.SetStatus(false);
		aMainMenu.SetOption(false);
		aMainMenu.SetStage(false);
		aMainMenu.SetTitle(false);
		aMainMenu.SetStore(false);
		// The cursor hidden here is shown again only at the end of Execute_Briefing2.
		aMainMenu.GetCursor().gameObject.SetActive(false);

		Menu_Costume aCostumeMenu = ST_UIManager.GetInstance().GetMenu<Menu_Costume>("Menu_Costume");

		while (!aCostumeMenu.IsBoot()) {
			yield return null;
		}

		aCostumeMenu.SetEscape(false);
		aCostumeMenu.SetEnable(false, false);

		// Three messages in a row, using the keys "Tutorial_Briefing1_Message000" through
		// "Tutorial_Briefing1_Message002".
		yield return WaitDisplayMessage(-1);

		yield return WaitDisplayMessage(-1);

		yield return WaitDisplayMessage(-1);

		// These arrows are created directly rather than through CreateGuide, because all three
		// share one prefab name and the cache would keep only one. They are destroyed after 3
		// seconds here, not by RemoveGuide.
		Transform aArrow1 = ST_UIManager.GetInstance().Create<Transform>("UI_Tutorial_TapArrowDown");
		aArrow1.position = aMainMenu.GetCostumePosition() + Vector3.back * 5.0f;
		Transform aArrow2 = ST_UIManager.GetInstance().Create<Transform>("UI_Tutorial_TapArrowDown");
		aArrow2.position = aMainMenu.GetStatusPosition() + Vector3.back * 5.0f;
		Transform aArrow3 = ST_UIManager.GetInstance().Create<Transform>("UI_Tutorial_TapArrowDown");
		aArrow3.position = aMainMenu.GetSkillPosition() + Vector3.back * 5.0f;

		yield return new WaitForSeconds(3.0f);

		Destroy(aArrow1.gameObject);
		Destroy(aArrow2.gameObject);
		Destroy(aArrow3.gameObject);

		yield return WaitDisplayMessage(-1);

		// Only the stage button is re-enabled among the main menu buttons switched off above, and
		// the tap guide is placed on it.
		aMainMenu.SetStage(true);

		Vector3 aGuidePosition = aMainMenu.GetStagePosition();
		aGuidePosition.z -= 5.0f;
		CreateTapGuide(aGuidePosition, "Down");

		yield return WaitFeedback();

		RemoveGuide();

		mIsBoot = false;

		SetFinish(TutorialPhase.BRIEFING1, true);
	}

	/// <summary>
	/// ステージ選択を実行します
	/// </summary>
	private IEnumerator Execute_Stage() {
		Menu_Stage aStageMenu = ST_UIManager.GetInstance().GetMenu<Menu_Stage>("Menu_Stage");
		while (!aStageMenu.IsBoot()) {
			yield return null;
		}

		aStageMenu.SetEscape(false);
		// Locks the stage list so the stage cannot be changed during the tutorial.
		aStageMenu.StageList.SetEnabled(false);
		aStageMenu.SetOK(false);
		aStageMenu.SetBack(false);
		aStageMenu.SetStore(false);

		yield return WaitDisplayMessage(-1);

		yield return WaitDisplayMessage(-1);

		yield return WaitDisplayMessage(-1);

		Vector3 aGuidePosition;
		aGuidePosition = aStageMenu.GetOKPosition();
		aGuidePosition.z -= 5.0f;
		CreateTapGuide(aGuidePosition, "Down");
		// OK is enabled only after its guide is in place, and the tutorial then waits for
		// feedback.
		aStageMenu.SetOK(true);

		yield return WaitFeedback();

		RemoveGuide();

		Menu_Stage_Mission aMissionMenu = ST_UIManager.GetInstance().GetMenu<Menu_Stage_Mission>("Menu_Stage_Mission");
		while (!aMissionMenu.IsBoot()) {
			yield return null;
		}

		// Waits until the Start object is active in the hierarchy, not merely until the menu has
		// booted.
		while (!aMissionMenu.Start.activeInHierarchy) {
			yield return null;
		}

		aMissionMenu.SetEscape(false);
		aMissionMenu.SetStart(false);
		aMissionMenu.SetBack(false);
		aMissionMenu.SetRecON(false);

		// Calling WaitDisplayMessage with defaults is the same as passing -1.
		yield return WaitDisplayMessage();

		Transform aArrow1 = ST_UIManager.GetInstance().Create<Transform>("UI_Tutorial_TapArrowRight");
		// Points an arrow at each of the three mission entries, indexes 0 to 2.
		aArrow1.position = aMissionMenu.GetMissionPosition(0) + Vector3.back * 5.0f;
		Transform aArrow2 = ST_UIManager.GetInstance().Create<Transform>("UI_Tutorial_TapArrowRight");
		aArrow2.position = aMissionMenu.GetMissionPosition(1) + Vector3.back * 5.0f;
		Transform aArrow3 = ST_UIManager.GetInstance().Create<Transform>("UI_Tutorial_TapArrowRight");
		aArrow3.position = aMissionMenu.GetMissionPosition(2) + Vector3.back * 5.0f;

		yield return new WaitForSeconds(2.0f);

		Destroy(aArrow1.gameObject);
		Destroy(aArrow2.gameObject);
		Destroy(aArrow3.gameObject);

		yield return WaitDisplayMessage(-1);

		aGuidePosition = aMissionMenu.GetStartPosition();
		aGuidePosition.z -= 5.0f;
		CreateTapGuide(aGuidePosition, "Right");

		aMissionMenu.SetStart(true);

		yield return WaitFeedback();

		RemoveGuide();

		mIsBoot = false;

		SetFinish(TutorialPhase.STAGE, true);
	}

	/// <summary>
	/// メインを実行します
	/// </summary>
	private IEnumerator Execute_Main1() {
		// Added for the length of Main1 and destroyed when the camera starts moving back.
		TutorialRespawn aTutorialRespawn = gameObject.AddComponent<TutorialRespawn>();
		ClimbDownManager aClimbDown = ClimbDownManager.GetInstance();
		PlayerController aPlayer = aClimbDown.player;
		JumpController aJumpController = aClimbDown.jumpController;
		ST_UIManager aUIManager = ST_UIManager.GetInstance();

		Menu_ClimbDown aMainMenu = aUIManager.GetMenu<Menu_ClimbDown>("Menu_ClimbDown");
		while (!aMainMenu.IsBoot()) {
			yield return null;
		}

		aMainMenu.SetEscape(false);
		aMainMenu.SetPause(false);

		// Waits for the JUMP state and for the start production to end before turning jumping off.
		while (!aClimbDown.IsGameState(GameState.JUMP)) {
			yield return null;
		}

		while (aClimbDown.IsStartProduction()) {
			yield return null;
		}

		aJumpController.SetEnabled(false);

		yield return WaitDisplayMessage(-1);

		// 7 is passed as the image ID, which DisplayMessageProcess forwards to the dialog's SetUp.
		yield return WaitDisplayMessage(7);

		Animation aUIJumpGauge = aUIManager.Create<Animation>("UI_Tutorial_JumpGauge");
		aUIJumpGauge.transform.position = Vector3.down * 50;

		// Counts Play calls, not finished plays. Play runs whenever the animation is idle, so the
		// loop exits one frame after the third Play and the object is destroyed right after.
		int aAnimationLoopCount = 0;
		while (aAnimationLoopCount < 3) {
			if (!aUIJumpGauge.isPlaying) {
				aUIJumpGauge.Play();
				aAnimationLoopCount++;
			}
			yield return null;
		}

		Destroy(aUIJumpGauge.gameObject);

		yield return WaitDisplayMessage(-1);

		yield return WaitDisplayMessage(-1);

		aJumpController.SetEnabled(true);

		Vector3 aGuidePosition = Vector3.down * 50;
		// A "TapLong" guide, removed as soon as the jump gauge starts.
		CreateTapGuide(aGuidePosition, "Long");

		while (!aJumpController.IsBootGauge()) {
			yield return null;
		}
		RemoveGuide();

		// 3回ジャンプするまで待つ
		while (aPlayer.GetJumpCount() < 3) {
			yield return null;
		}

		aJumpController.SetEnabled(false);
		// With jumping off, waits until queued jumps drain, then until the player is ready to
		// jump. SetEnabled(false) is reasserted every frame in the second loop.
		while (aJumpController.GetJumpQueueCount() > 0) {
			yield return null;
		}

		while (!aPlayer.IsReadyJump()) {
			aJumpController.SetEnabled(false);
			yield return null;
		}

		yield return new WaitForSeconds(1.0f);

		// Zeroes the special value and combo count built up by the practice jumps.
		aJumpController.SetSpecialValue(0);
		aClimbDown.SetComboCount(0);

		yield return WaitDisplayMessage(-1);

		yield return WaitDisplayMessage(1);

		yield return WaitDisplayMessage(-1);

		aGuidePosition = Vector3.zero;
		// Places the arrow 130 units left of the rope gauge.
		aGuidePosition = aMainMenu.GetRopeGaugePosition() + Vector3.left * 130;
		aGuidePosition.z -= 5.0f;
		CreateArrowGuide(aGuidePosition, "Right");

		yield return new WaitForSeconds(2.0f);

		RemoveGuide();

		yield return WaitDisplayMessage(-1);

		aGuidePosition = Vector3.down * 50;
		CreateTapGuide(aGuidePosition, "Long");

		aJumpController.SetEnabled(true);

		while (!aJumpController.IsBootGauge()) {
			yield return null;
		}
		RemoveGuide();

		// Each frame, searches within radius 5 of the player for a collider named
		// "NGTutorialLine". On a hit, it disables that object's BoxColliders, takes the first
		// descendant transform other than the collider's own as aNGArea, and turns jumping off.
		// The loop ends on the first frame that finds one.
		Transform aNGArea = null;
		while (aNGArea == null) {
			Collider[] aHitColliders = Physics.OverlapSphere(aPlayer.transform.position, 5.0f);
			foreach (Collider aHitCollider in aHitColliders) {
				if (aHitCollider.name == "NGTutorialLine") {
					BoxCollider[] aBoxColliders = aHitCollider.gameObject.GetComponents<BoxCollider>();
					foreach (BoxCollider aBoxCollider in aBoxColliders) {
						aBoxCollider.enabled = false;
					}

					Transform[] aObjects = aHitCollider.gameObject.GetComponentsInChildren<Transform>();
					foreach (Transform aObject in aObjects) {
						if (aNGArea == null && aObject != aHitCollider.transform) {
							aNGArea = aObject;
							aJumpController.SetEnabled(false);
						}
					}
				}
			}
			yield return null;
		}

		while (aJumpController.GetJumpQueueCount() > 0) {
			aJumpController.SetEnabled(false);
			yield return null;
		}

		while (!aPlayer.IsReadyJump()) {
			aJumpController.SetEnabled(false);
			yield return null;
		}

		yield return new WaitForSeconds(1.0f);

		aJumpController.SetSpecialValue(0);
		aClimbDown.SetComboCount(0);

		yield return WaitDisplayMessage(-1);

		yield return WaitDisplayMessage(-1);

		yield return WaitDisplayMessage(-1);

		// Following is turned off so the tween can move followObj; it is restored after the return
		// tween finishes.
		aClimbDown.followObj.enabled = false;
		Vector3 aOriginPosition = aClimbDown.followObj.transform.position;
		Vector3 aMovePosition = aNGArea.position;
		// The camera target is the NG area's position shifted 5 toward negative z and 5 up.
		aMovePosition = aMovePosition + Vector3.back * 5.0f;
		aMovePosition = aMovePosition + Vector3.up * 5.0f;
		Hashtable aMove = new Hashtable();
		aMove.Add("position", aMovePosition);
		aMove.Add("isLocal", true);
		aMove.Add("time", 1.5f);
		aMove.Add("easetype", "easeOutBack");
		iTween.MoveTo(aClimbDown.followObj.gameObject, aMove);
		// 移動が終わるまで待つ
		while (aClimbDown.followObj.gameObject.GetComponent<iTween>()) {
			yield return null;
		}

		yield return new WaitForSeconds(1.0f);

		yield return WaitDisplayMessage(-1);

		aMove = new Hashtable();
		aMove.Add("position", aOriginPosition);
		aMove.Add("isLocal", true);
		aMove.Add("time", 1.5f);
		aMove.Add("easetype", "easeOutBack");
		iTween.MoveTo(aClimbDown.followObj.gameObject, aMove);
		// TutorialRespawn is removed once the camera starts moving back.
		Destroy(aTutorialRespawn);

		// 移動が終わるまで待つ
		while (aClimbDown.followObj.gameObject.GetComponent<iTween>()) {
			yield return null;
		}

		aClimbDown.followObj.enabled = true;

		aGuidePosition = Vector3.down * 50;
		CreateTapGuide(aGuidePosition, "Long");

		aJumpController.SetEnabled(true);

		while (!aJumpController.IsBootGauge()) {
			yield return null;
		}
		RemoveGuide();

		// For example, with 200 remaining at this point, the loop ends when 170 or less remains,
		// or when the player dies.
		float aDistance = aClimbDown.GetRemainingDistance();
		while (!(aPlayer.IsDead()) && (aDistance - aClimbDown.GetRemainingDistance() < 30f)) {
			yield return null;
		}

		aJumpController.SetEnabled(false);

		// Both branches leave mMessageIndex two past its value here. With index k, the dead branch
		// skips k and shows k+1, while the other branch shows k and skips k+1, so the next four
		// messages use keys k+2 to k+5 either way.
		if (aPlayer.IsDead()) {
			SkipMessage();
			yield return WaitDisplayMessage();
		} else {
			while (aJumpController.GetJumpQueueCount() > 0) {
				aJumpController.SetEnabled(false);
				yield return null;
			}

			while (!aPlayer.IsReadyJump()) {
				aJumpController.SetEnabled(false);
				yield return null;
			}

			yield return new WaitForSeconds(1.0f);

			yield return WaitDisplayMessage(-1);

			SkipMessage();
		}

		yield return WaitDisplayMessage(-1);

		yield return WaitDisplayMessage(-1);

		yield return WaitDisplayMessage(-1);

		yield return WaitDisplayMessage(-1);

		mIsBoot = false;

		SetFinish(TutorialPhase.MAIN1, true);

		// After marking MAIN1, the climb finishes with HOME as the next scene, where BootTutorial
		// then starts Briefing2.
		aClimbDown.Finish(Scene.HOME);
	}

	/// <summary>
	/// ブリーフィングを実行します
	/// </summary>
	private IEnumerator Execute_Briefing2() {
		Menu_Main aMainMenu = ST_UIManager.GetInstance().GetMenu<Menu_Main>("Menu_Main");
		while (!aMainMenu.IsBoot()) {
			yield return null;
		}

		aMainMenu.SetEscape(false);
		aMainMenu.SetCostum(false);
		aMainMenu.SetSkill(false);
		aMainMenu.SetStatus(false);
		aMainMenu.SetOption(false);
		aMainMenu.SetStage(false);
		aMainMenu.SetTitle(false);
		aMainMenu.SetStore(false);

		Menu_Costume aCostumeMenu = ST_UIManager.GetInstance().GetMenu<Menu_Costume>("Menu_Costume");
		while (!aCostumeMenu.IsBoot()) {
			yield return null;
		}

		// Disables every active button under the costume menu for the rest of the tutorial.
		SetButtons(aCostumeMenu.gameObject, false);

		yield return WaitDisplayMessage(-1);

		Vector3 aGuidePosition = aMainMenu.GetCostumePosition();
		aGuidePosition.z -= 30.0f;
		CreateArrowGuide(aGuidePosition, "Down");

		// The costume button is enabled only while its arrow and message are shown.
		aMainMenu.SetCostum(true);

		yield return WaitDisplayMessage(-1);

		RemoveGuide();

		aMainMenu.SetCostum(false);

		aGuidePosition = aMainMenu.GetStatusPosition();
		aGuidePosition.z -= 30.0f;
		CreateTapGuide(aGuidePosition, "Down");

		aMainMenu.SetStatus(true);

		Menu_Status aStatusMenu = ST_UIManager.GetInstance().GetMenu<Menu_Status>("Menu_Status");
		while (!aStatusMenu.IsBoot()) {
			yield return null;
		}

		SetButtons(aStatusMenu.gameObject, false);
		// Once the status menu has booted, the costume menu object is destroyed and GetMenu is
		// called again for it with true. The status menu is handled the same way after the skill
		// menu boots.
		Destroy(aCostumeMenu.gameObject);
		ST_UIManager.GetInstance().GetMenu<Menu_Costume>("Menu_Costume", true);
		RemoveGuide();

		// Reuses the status button position for an arrow guide replacing the tap guide.
		CreateArrowGuide(aGuidePosition, "Down");

		yield return WaitDisplayMessage(-1);

		yield return WaitDisplayMessage(-1);

		yield return WaitDisplayMessage(-1);

		aMainMenu.SetStatus(false);

		RemoveGuide();

		aGuidePosition = aMainMenu.GetSkillPosition();
		aGuidePosition.z -= 30.0f;
		CreateTapGuide(aGuidePosition, "Down");

		aMainMenu.SetSkill(true);

		Menu_Skill aSkillMenu = ST_UIManager.GetInstance().GetMenu<Menu_Skill>("Menu_Skill");
		while (!aSkillMenu.IsBoot()) {
			yield return null;
		}

		SetButtons(aSkillMenu.gameObject, false);
		Destroy(aStatusMenu.gameObject);
		ST_UIManager.GetInstance().GetMenu<Menu_Status>("Menu_Status", true);
		RemoveGuide();

		CreateArrowGuide(aGuidePosition, "Down");

		yield return WaitDisplayMessage(-1);

		yield return WaitDisplayMessage(-1);

		aMainMenu.SetSkill(false);

		RemoveGuide();

		aGuidePosition = aMainMenu.GetOptionPosition();
		aGuidePosition.z -= 30.0f;
		CreateArrowGuide(aGuidePosition, "Down");

		yield return WaitDisplayMessage(-1);

		// Load zeroes coins whenever FINISH is unset, and FINISH is set and saved below, so this
		// grant is what the player holds after the tutorial.
		Coins.GetInstance().AddPossessCount(1000);

		ST_UIManager.GetInstance().UpdateStatusAll();

		yield return WaitDisplayMessage(-1);

		RemoveGuide();

		// Skill menu buttons are switched back on, and the main menu controls switched off above
		// are restored.
		SetButtons(aSkillMenu.gameObject, true);

		aMainMenu.SetEscape(true);
		aMainMenu.SetCostum(true);
		aMainMenu.SetSkill(true);
		aMainMenu.SetStatus(true);
		aMainMenu.SetOption(true);
		aMainMenu.SetStage(true);
		aMainMenu.SetStore(true);
		aMainMenu.SetTitle(true);
		// Restores the cursor hidden in Execute_Briefing1.
		aMainMenu.GetCursor().gameObject.SetActive(true);

		mIsBoot = false;

		SetFinish(TutorialPhase.BRIEFING2, true);
		// Setting FINISH together with BRIEFING2 unlocks the optional lessons and gimmick help,
		// and the save right after persists it.
		SetFinish(TutorialPhase.FINISH, true);
		ST_GameData.GetInstance().Save();
	}

	/// <summary>
	/// ぎみっくのヘルプを実行する
	/// </summary>
	private IEnumerator Execute_GimmickHelp() {
		ST_UIManager aUIManager = ST_UIManager.GetInstance();
		Stage aStage = Stages.GetInstance().GetCurrent();

		foreach (int aHelpID in aStage.HelpIDs) {
			// For example, help ID 7 gives "Gimmicks/UI_Gimmick_007".
			string aUIName = string.Format("Gimmicks/UI_Gimmick_{0:000}", aHelpID);
			ST_Debug.Log(aUIName);
			Transform aUI = aUIManager.Create<Transform>(aUIName);
			aUI.GetComponent<UI_Gimmick>().SetUp(false);
			aUI.gameObject.AddComponent<FeedbackOnScreenTap>();
			// Each card starts at local x 400, y 100 and slides to x 0 over 0.15 seconds.
			aUI.transform.localPosition = Vector3.right * 400 + Vector3.up * 100;


			Hashtable aMoveIn = new Hashtable();
			aMoveIn.Add("position", Vector3.up * 100);
			aMoveIn.Add("isLocal", true);
			aMoveIn.Add("time", 0.15f);
			aMoveIn.Add("easetype", "easeOutBack");
			iTween.MoveTo(aUI.gameObject, aMoveIn);

			// 移動が終わるまで待つ
			while (aUI.gameObject.GetComponent<iTween>()) {
				yield return null;
			}

			// Cleared after the slide-in, so a Feedback during the slide is ignored.
			mIsFeedback = false;
			while (!mIsFeedback) {
				yield return null;
			}

			Hashtable aMoveOut = new Hashtable();
			// Slides out to x -400 with easeInBack and is then destroyed; the next card starts
			// only after that.
			aMoveOut.Add("position", Vector3.right * -400 + Vector3.up * 100);
			aMoveOut.Add("isLocal", true);
			aMoveOut.Add("time", 0.15f);
			aMoveOut.Add("easetype", "easeInBack");
			iTween.MoveTo(aUI.gameObject, aMoveOut);

			// 移動が終わるまで待つ
			while (aUI.gameObject.GetComponent<iTween>()) {
				yield return null;
			}

			Destroy(aUI.gameObject);
		}

		// After all cards, the current stage is marked as no longer first play. With an empty
		// HelpIDs list this happens at once.
		Stages.GetInstance().GetCurrent().SetFirstPlay(false);

		mIsBoot = false;
	}

	/// <summary>
	/// 風を実行します
	/// </summary>
	private IEnumerator Execute_Wind() {
		ClimbDownManager aClimbDown = ClimbDownManager.GetInstance();

		Menu_ClimbDown aMainMenu = ST_UIManager.GetInstance().GetMenu<Menu_ClimbDown>("Menu_ClimbDown");
		while (!aMainMenu.IsBoot()) {
			yield return null;
		}

		aMainMenu.SetEscape(false);
		aMainMenu.SetPause(false);
		// Play and jumping are paused here and resumed near the end.
		aClimbDown.SetPlaying(false);
		aClimbDown.jumpController.SetEnabled(false);

		aClimbDown.windController.UpdateWindVelocity(true);

		// Three frames pass after the wind velocity update before the controller is disabled.
		yield return null;
		yield return null;
		yield return null;

		// Disabling windController keeps the wind from updating while the arrow and messages are
		// shown.
		aClimbDown.windController.enabled = false;
		Vector3 aGuidePosition = Vector3.zero;
		aGuidePosition = aMainMenu.GetWindArrowPosition() + Vector3.left * 20;
		aGuidePosition.z -= 5.0f;
		CreateArrowGuide(aGuidePosition, "Right");

		yield return new WaitForSeconds(1.0f);

		yield return WaitDisplayMessage(-1);

		yield return WaitDisplayMessage(-1);

		yield return WaitDisplayMessage(-1);

		yield return new WaitForSeconds(0.5f);

		// Re-enabled and updated again, then one second passes before the last message.
		aClimbDown.windController.enabled = true;

		aClimbDown.windController.UpdateWindVelocity(true);

		yield return new WaitForSeconds(1.0f);

		yield return WaitDisplayMessage(-1);

		RemoveGuide();

		aMainMenu.SetEscape(true);
		aMainMenu.SetPause(true);
		aClimbDown.windController.enabled = true;

		yield return new WaitForSeconds(0.5f);

		aClimbDown.SetPlaying(true);
		aClimbDown.jumpController.SetEnabled(true);

		mIsBoot = false;

		SetFinish(TutorialPhase.WIND, true);
	}

	/// <summary>
	/// すべりを実行します
	/// </summary>
	private IEnumerator Execute_Slip() {
		ClimbDownManager aClimbDown = ClimbDownManager.GetInstance();

		Menu_ClimbDown aMainMenu = ST_UIManager.GetInstance().GetMenu<Menu_ClimbDown>("Menu_ClimbDown");
		while (!aMainMenu.IsBoot()) {
			yield return null;
		}

		aMainMenu.SetEscape(false);
		aMainMenu.SetPause(false);
		aClimbDown.SetPlaying(false);
		aClimbDown.jumpController.SetEnabled(false);

		yield return new WaitForSeconds(1.0f);

		yield return WaitDisplayMessage(-1);

		yield return WaitDisplayMessage(-1);

		aMainMenu.SetEscape(true);
		aMainMenu.SetPause(true);

		yield return new WaitForSeconds(0.5f);
		// After a 0.5 second wait, clears the accident controller's tutorial state before play
		// resumes.
		aClimbDown.accidentController.SetIsInTutorial(false);

		aClimbDown.SetPlaying(true);
		aClimbDown.jumpController.SetEnabled(true);

		mIsBoot = false;

		SetFinish(TutorialPhase.SLIP, true);
	}

	/// <summary>
	/// アクシデントを実行します
	/// </summary>
	private IEnumerator Execute_Accident() {
		ClimbDownManager aClimbDown = ClimbDownManager.GetInstance();

		Menu_ClimbDown aMainMenu = ST_UIManager.GetInstance().GetMenu<Menu_ClimbDown>("Menu_ClimbDown");
		while (!aMainMenu.IsBoot()) {
			yield return null;
		}

		// Waits for the ACCIDENT state. Play and jumping are not paused here, and only the escape
		// and pause buttons are switched.
		while (!aClimbDown.IsGameState(GameState.ACCIDENT)) {
			yield return null;
		}

		aMainMenu.SetEscape(false);
		aMainMenu.SetPause(false);

		yield return new WaitForSeconds(1.0f);

		yield return WaitDisplayMessage(-1);

		yield return WaitDisplayMessage(-1);

		aMainMenu.SetEscape(true);
		aMainMenu.SetPause(true);

		yield return new WaitForSeconds(0.5f);
		// Same as in Execute_Slip, the accident controller's tutorial state is cleared before
		// mIsBoot is released.
		aClimbDown.accidentController.SetIsInTutorial(false);


		mIsBoot = false;

		SetFinish(TutorialPhase.ACCIDENT, true);
	}

	/// <summary>
	/// フィーバーを実行します
	/// </summary>
	private IEnumerator Execute_Fever() {
		ClimbDownManager aClimbDown = ClimbDownManager.GetInstance();

		Menu_ClimbDown aMainMenu = ST_UIManager.GetInstance().GetMenu<Menu_ClimbDown>("Menu_ClimbDown");

		// Pauses play and jumping, then lets two seconds pass before the first message.
		aMainMenu.SetEscape(false);
		aMainMenu.SetPause(false);
		aClimbDown.SetPlaying(false);
		aClimbDown.jumpController.SetEnabled(false);

		yield return new WaitForSeconds(2.0f);

		yield return WaitDisplayMessage(-1);

		// Points an arrow at the special count limit, offset toward negative z.
		Vector3 aGuidePosition = aMainMenu.GetSpecialCountLimitPosition();
		aGuidePosition.z -= 5.0f;
		CreateArrowGuide(aGuidePosition, "Left");

		yield return new WaitForSeconds(2.0f);
		RemoveGuide();

		yield return WaitDisplayMessage(-1);

		aMainMenu.SetEscape(true);
		aMainMenu.SetPause(true);
		aClimbDown.SetPlaying(true);
		aClimbDown.jumpController.SetEnabled(true);

		mIsBoot = false;

		SetFinish(TutorialPhase.FEVER, true);
	}

	/// <summary>
	/// スワイプ系を待ちます
	/// </summary>
	private YieldInstruction WaitFeedback() {
		// Clearing before the coroutine starts discards any Feedback made before this call.
		mIsFeedback = false;

		return StartCoroutine(WaitFeedbackProcess());
	}

	/// <summary>
	/// スワイプ系を待つ処理を実行します
	/// </summary>
	private IEnumerator WaitFeedbackProcess() {
		// The first yield makes at least one frame pass before the flag is checked.
		yield return null;

		while (!mIsFeedback) {
			yield return null;
		}
	}

	/// <summary>
	/// メッセージを表示し終わるまで待ちます
	/// </summary>
	private YieldInstruction WaitDisplayMessage(int iImageID = -1, float iWaitSeconds = 0.5f) {
		// Post-increment: the key uses the current index, and the next call gets the following
		// one. For example, name "Stage" with index 3 gives "Tutorial_Stage_Message003".
		string aMessageKey = string.Format("Tutorial_{0}_Message{1:000}", mTutorialName, mMessageIndex++);
		string aMessage = ST_GameStrings.GetInstance().GetString(aMessageKey);

		return StartCoroutine(DisplayMessageProcess(aMessage, iImageID, iWaitSeconds));
	}

	/// <summary>
	/// メッセージを表示し終わるまで待ちます
	/// </summary>
	private YieldInstruction WaitDisplayMessageFormat(params object[] iParams) {
		string aMessageKey = string.Format("Tutorial_{0}_Message{1:000}", mTutorialName, mMessageIndex++);
		string aMessage = ST_GameStrings.GetInstance().GetString(aMessageKey, iParams);

		return StartCoroutine(DisplayMessageProcess(aMessage));
	}

	/// <summary>
	/// メッセージを表示し終わるまで待つ処理を実行します
	/// </summary>
	/// <param name="iMessage">メッセージ</param>
	private IEnumerator DisplayMessageProcess(string iMessage, int iImageID = -1, float iWaitSeconds = 0.5f) {
		// Every dialog is preceded by a 0.2 second pause.
		yield return new WaitForSeconds(0.2f);

		// Raised before the dialog boots; the loop below waits for OnDialogFinish to clear it.
		mIsMessage = true;

		Dialog_Tutorial aDialog = ST_UIManager.GetInstance().GetMenu<Dialog_Tutorial>(DIALOG_NAME, true);
		aDialog.SetUp(iMessage, iImageID, iWaitSeconds);
		aDialog.Boot(gameObject);

		// Yields before the first check, so the wait lasts at least one frame after Boot.
		while (true) {
			yield return null;
			if (!mIsMessage) break;
		}

		yield break;
	}

	private void SkipMessage() {
		// Advances the index without showing anything, so that message key is passed over.
		mMessageIndex++;
	}

	private void OnDialogFinish(STEZ_Dialog iDialog) {
		// Only the dialog named DIALOG_NAME ends the wait; other dialogs finishing leave
		// mIsMessage set.
		if (iDialog.name == DIALOG_NAME) {
			mIsMessage = false;
		}
	}

	/// <summary>
	/// 指定のメニューを取得するまで待ちます
	/// </summary>
	private YieldInstruction WaitGetMenu(string iName) {
		return StartCoroutine(WaitGetMenuProcess(iName));
	}

	/// <summary>
	/// 指定のメニューを取得するまで待つ処理を実行します
	/// </summary>
	private IEnumerator WaitGetMenuProcess(string iName) {
		STEZ_Menu aMenu = ST_UIManager.GetInstance().GetMenu<STEZ_Menu>(iName, false);

		while (aMenu == null) {
			yield return null;
			aMenu = ST_UIManager.GetInstance().GetMenu<STEZ_Menu>(iName, false);
		}
	}
}
