/*
 * Runs one scripted hazard sequence at a time for a player on the wall. A gimmick first claims the
 * controller with TryRegister, and DoAccident then starts the coroutine for the registered kind.
 * Each coroutine waits for the player, parents the game camera under a spawned camera-animation
 * rig, spawns the hazard, and runs a timed input gauge. On success the player dodges and lands; on
 * failure the player is hit and set DEAD. State is shared through mAccident (what is registered),
 * mGimmick (its source object, destroyed at the end) and mIsActive (a sequence is running), and
 * Update resets all three when the player dies.
 */
using UnityEngine;
using System.Collections;

public class AccidentController : MonoBehaviour
{
	/// <summary>
	/// True from the moment DoAccident commits to a sequence until one frame after that sequence
	/// resets mAccident. While it is set, DoAccident returns at once.
	/// </summary>
	private bool mIsActive;
	/// <summary>
	/// The registered kind. NONE means the controller is free, and TryRegister will accept a new
	/// gimmick.
	/// </summary>
	private Accident mAccident;
	/// <summary>
	/// The gimmick that registered. Coroutines read its Gimmick_Accident timing values once at
	/// their start and destroy its GameObject at their end.
	/// </summary>
	private Gimmick_Base mGimmick;
	/// <summary>
	/// While true, every sequence stalls each frame just before its gauge is started. Changing it
	/// after the gauge has started has no effect on that run.
	/// </summary>
	private bool mIsInTutorial = false;

	/// <summary>
	/// TryRegister refuses whenever mAccident is not NONE, so Start puts the field in the free
	/// state before any gimmick can register.
	/// </summary>
	void Start()
	{
		mAccident = Accident.NONE;
	}

	public bool IsActive()
	{
		return mIsActive;
	}

	/// <summary>
	/// True from a successful TryRegister until a sequence's cleanup, DoAccident's bail-out or
	/// Update's death check sets mAccident back to NONE.
	/// </summary>
	public bool HasAccident()
	{
		return mAccident != Accident.NONE;
	}

	/// <summary>
	/// This is exact equality, so both scorpion kinds must be tested separately, as DoAccident
	/// does.
	/// </summary>
	public bool Is(Accident iAccident)
	{
		return mAccident == iAccident;
	}

	public void SetIsInTutorial(bool iIs)
	{
		mIsInTutorial = iIs;
	}

	/// <summary>
	/// Records the gimmick and kind only when nothing is registered, the kind is not AVALANCHE, and
	/// the player is alive and on the wall. Otherwise it returns false and leaves state untouched.
	/// A second gimmick calling while one is registered is refused, so the first caller keeps the
	/// slot.
	/// </summary>
	public bool TryRegister(Gimmick_Base iGimmic, Accident iAccident)
	{
		if (HasAccident())
		{
			return false;
		}

		// Senarioに無い
		if (iAccident == Accident.AVALANCHE)
		{
			return false;
		}
		
		ClimbDownManager aClimbDownManager = ST_Singleton<ClimbDownManager>.GetInstance();
		// If there is no manager or no player, both player checks are skipped and registration
		// goes ahead.
		if (aClimbDownManager != null && aClimbDownManager.player != null)
		{
			if (aClimbDownManager.player.IsDead())
			{
				return false;
			}

			if (aClimbDownManager.player.IsOnWall() == false)
			{
				return false;
			}
		}

		// Registering starts nothing by itself; DoAccident must be called afterwards to play the
		// sequence.
		mGimmick = iGimmic;
		mAccident = iAccident;

		return true;
	}

	/// <summary>
	/// Starts the sequence for the registered kind unless one is already running. It re-checks the
	/// player first, because the player may have died or left the wall since TryRegister succeeded.
	/// </summary>
	public void DoAccident()
	{
		if (mIsActive)
		{
			return;
		}

		ClimbDownManager aClimeDownManager = ST_Singleton<ClimbDownManager>.GetInstance();
		if (aClimeDownManager != null && aClimeDownManager.player != null)
		{
			if (aClimeDownManager.player.IsDead() || aClimeDownManager.player.IsOnWall() == false)
			{
				// このタイミングでmGimmickを消すことではPlayerController.SpecifyGrappleTargetを止めることができる
				mGimmick = null;
				mAccident = Accident.NONE;

				return;
			}
		}
		
		// Set before StartCoroutine. The coroutine runs synchronously up to its first yield,
		// reading mGimmick as it goes, and a second call in the same frame then returns early.
		mIsActive = true;

		// These are independent ifs, but mAccident holds one value, so at most one sequence
		// starts. SCORPION and SCORPION_CRYSTAL share ScorpionProcess, which picks the prefab
		// itself.
		if (Is(Accident.ROCKFALL))
		{
			StartCoroutine(RockFallProcess());
		}
		if (Is(Accident.SNAKE_ATTACK))
		{
			StartCoroutine(SnakeProcess());
		}
		if (Is(Accident.FIREJET))
		{
			StartCoroutine(FirejetProcess());
		}
		if (Is(Accident.SCORPION) || Is(Accident.SCORPION_CRYSTAL))
		{
			StartCoroutine(ScorpionProcess());
		}
		if (Is(Accident.GUSTING))
		{
			StartCoroutine(GustingProcess());
		}
	}

	/// <summary>
	/// Checks the player each frame while an accident is registered. A coroutine already running is
	/// not stopped here: it keeps its own locals, and null-checks mGimmick before destroying it at
	/// the end.
	/// </summary>
	void Update()
	{
		if (HasAccident())
		{
			ClimbDownManager aClimbDownManager = ST_Singleton<ClimbDownManager>.GetInstance();
			if (aClimbDownManager != null && aClimbDownManager.player != null)
			{
				if (aClimbDownManager.player.IsDead())
				{
					mGimmick = null;
					mAccident = Accident.NONE;
					mIsActive = false;
				}
			}
		}
	}

	/// <summary>
	/// Rockfall sequence. The rig and rock are placed half a unit along -Z from the player. The
	/// gauge starts only after the player reaches Dodge.LookUp and the rock's Introduction clip has
	/// played once. Success dodges to the side the gauge asked for, waits out the camera clip, and
	/// restores the camera; failure hits, kills and detaches the camera.
	/// </summary>
	IEnumerator RockFallProcess()
	{
		ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ST_Resources aResources = ST_Singleton<ST_Resources>.GetInstance();
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		ClimbDownManager aClimbDown = ST_Singleton<ClimbDownManager>.GetInstance();
		// The gimmick component is read once here; the timing values are taken from this local
		// later, even if Update has cleared mGimmick by then.
		Gimmick_Accident aGimmick = mGimmick.GetComponent<Gimmick_Accident>();

		// The warning icon sits under the menu's centre anchor, 100 units up. It is destroyed as
		// soon as the gauge ends.
		Transform aUIWarning = aUIManager.Create<Transform>("UI_Production_HappeningIcon", aClimbDown.menu.AnchorCC);
		aUIWarning.localPosition = Vector3.up * 100.0f;

		PlayerController aPlayer = aClimbDown.player;
		// Polls each frame until IsReadyJump is true; nothing is spawned before that.
		while (aPlayer != null && !aPlayer.IsReadyJump())
		{
			yield return null;
		}

		aPlayer.GetAnimator().SetTrigger("LookUp");


		// ----- Camera animation -----
		Vector3 aAppearPoint = aPlayer.transform.position + Vector3.back * 0.5f;

		// The camera rig and the rockfall both appear at aAppearPoint, offset 0.5 along -Z. The
		// other sequences use the player's position unchanged.
		Transform aCamera_Resource = aResources.Get<Transform>("CameraAnimations/CameraAnim_Accident");
		Transform aCameraAnimObject = aSceneManager.Instantiate<Transform>(aCamera_Resource, aAppearPoint, Quaternion.identity);
		Animator aCameraAnim = aCameraAnimObject.GetComponentInChildren<Animator>();
		HappeningCameraAnimation aHappeningCameraAnimation = aCameraAnim.GetComponent<HappeningCameraAnimation>();
		aCamera_Resource = null;

		Transform aCameraTransform = ST_Singleton<CameraController>.GetInstance().GetCamera().transform;
		// The camera is parented under the rig's CameraLocator with its local pose zeroed, so the
		// rig's animation drives the view. It goes back to MainCameraParent on success and is
		// unparented on failure.
		aCameraTransform.parent = aHappeningCameraAnimation.CameraLocator;
		aCameraTransform.localPosition = Vector3.zero;
		aCameraTransform.localRotation = Quaternion.identity;


		// ----- Rockfall -----
		string aRockfall_Path = string.Format("Rockfalls/Rockfall_{0:000}", ST_Singleton<Stages>.GetInstance().GetCurrent().MapID);
		// The path embeds the current stage's MapID padded to three digits, so MapID 7 gives
		// Rockfalls/Rockfall_007 and each map needs its own prefab.
		Transform aRockfall_Resource = aResources.Get<Transform>(aRockfall_Path);
		Transform aRockfall = aSceneManager.Instantiate<Transform>(aRockfall_Resource, aAppearPoint, Quaternion.identity);
		aRockfall_Resource = null;


		aCameraAnim.Play("Entry_Rockfall");
		Animator aRockfallAnim = aRockfall.GetComponentInChildren<Animator>();
		aRockfallAnim.Play("Introduction");


		// The gauge is created now but started later. It sits 90 units below the anchor, beneath
		// the warning icon at +100.
		UI_AccidentSwipe aGauge = aUIManager.Create<UI_AccidentSwipe>("UI_AccidentSwipe", aClimbDown.menu.AnchorCC);
		aGauge.transform.localPosition = Vector3.down * 90.0f;

		// Three frames pass before animator states are polled, letting the LookUp trigger and the
		// Play calls above take effect.
		yield return null;
		yield return null;
		yield return null;

		// Waits until layer 0 of the player's animator is in the state named Dodge.LookUp.
		AnimatorStateInfo aPlayerAnimState = aPlayer.GetAnimator().GetCurrentAnimatorStateInfo(0);
		while (aPlayerAnimState.IsName("Dodge.LookUp") == false)
		{
			aPlayerAnimState = aPlayer.GetAnimator().GetCurrentAnimatorStateInfo(0);
			yield return null;
		}

		// 先にRockfallのイントロが終わっていて欲しい
		AnimatorStateInfo aRockfallAnimState = aRockfallAnim.GetCurrentAnimatorStateInfo(0);
		while (aRockfallAnimState.IsName("Introduction") == false)
		{
			aRockfallAnimState = aRockfallAnim.GetCurrentAnimatorStateInfo(0);
			yield return null;
		}

		// normalizedTime reaches 1.0 at the end of the clip's first pass, so this waits for one
		// full play of Introduction.
		while (aRockfallAnimState.normalizedTime < 1.0f)
		{
			aRockfallAnimState = aRockfallAnim.GetCurrentAnimatorStateInfo(0);
			yield return null;
		}

		while (mIsInTutorial)
		{
			yield return null;
		}

		// The int overload of Random.Range excludes its upper bound, so this is 0 or 1: left or
		// right with equal odds.
		bool aIsSwipeLeft = (Random.Range(0, 2) == 0);
		float aEntryTime = aGimmick.GetEntryTime();
		aGauge.Play(aEntryTime, aIsSwipeLeft);

		// Counts down using ST_Time's delta. The loop ends when the gauge stops on its own or the
		// entry time runs out; with 2.0 s at 0.016 s per frame, that is about 125 frames.
		float aRemaningSeconds = aEntryTime;
		while (aGauge.IsPlaying() && aRemaningSeconds > 0f)
		{
			aRemaningSeconds -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
			yield return null;
		}

		// Rockfallアニメーションを再生
		aRockfallAnim.Play("Action");

		// 時間切れ、成功不成功に関わらず、インジケータは消す
		aGauge.Stop();
		// The warning icon and the running gauge are cleared together, whatever the outcome.
		Destroy(aUIWarning.gameObject);


		// 成功判定を得てから、インタビューGaugeを消す
		bool aIsSuccess = aGauge.IsSuccess();
		// Destroyed 0.3 s later, only after IsSuccess has been read on the line above.
		Destroy(aGauge.gameObject, 0.3f);


		Transform aUIResult = null;
		aPlayer.GetAnimator().SetBool("LookUp", false);

		// The dodge direction matches the side the gauge asked for, and the matching camera bool
		// plays the fitting camera move.
		if (aIsSuccess)
		{
			aUIResult = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_HappeningSafe");

			if (aIsSwipeLeft)
			{
				aPlayer.DodgeLeft();
				aCameraAnim.SetBool("Succeeded_DodgeLeft", true);
			}
			else
			{
				aPlayer.DodgeRight();
				aCameraAnim.SetBool("Succeeded_DodgeRight", true);
			}


			// The first loop waits for the dodge to begin and the second for it to end; only then
			// is the player put into LANDING.
			while (aPlayer != null && aPlayer.IsDodging() == false)
			{
				yield return null;
			}

			while (aPlayer != null && aPlayer.IsDodging())
			{
				yield return null;
			}

			aPlayer.ChangeState(PlayerState.LANDING);

			AnimatorStateInfo aState = aCameraAnim.GetCurrentAnimatorStateInfo(0);
			// Waits for the camera clip's first pass to finish, then 0.3 s, before handing the
			// camera back.
			while (aState.normalizedTime < 1.0f)
			{
				aState = aCameraAnim.GetCurrentAnimatorStateInfo(0);
				yield return null;
			}


			yield return new WaitForSeconds(0.3f);


			aCameraTransform.parent = ST_Singleton<CameraController>.GetInstance().MainCameraParent;
			aCameraTransform.localPosition = Vector3.zero;
			aCameraTransform.localRotation = Quaternion.identity;
		}
		else
		{
			// Failure path: hit sound, failed camera move and hit reaction, then the Miss UI after
			// 0.3 s and DEAD after a further 1.5 s.
			ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.HIT_ROCKFALL);

			aCameraAnim.SetBool("Failed", true);

			aPlayer.OnHitRockFall();

			yield return new WaitForSeconds(0.3f);

			aUIResult = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_HappeningMiss");

			yield return new WaitForSeconds(1.5f);
			aPlayer.ChangeState(PlayerState.DEAD, true);

			// Unparenting keeps the camera's world pose and takes it out of the rig, which is
			// destroyed below.
			aCameraTransform.parent = null;
		}

		yield return null;

		// aUIResult is assigned in both branches, so it is set by this point.
		Destroy(aUIResult.gameObject);

		// Null-checked because Update clears mGimmick if the player dies during the sequence.
		if (mGimmick != null)
		{
			Destroy(mGimmick.gameObject);
		}

		Destroy(aRockfall.gameObject);
		Destroy(aCameraAnimObject.gameObject);

		mGimmick = null;
		// Once mAccident is NONE, TryRegister can accept again, but mIsActive stays true one more
		// frame, so DoAccident refuses during that frame.
		mAccident = Accident.NONE;

		yield return null;

		mIsActive = false;
	}

	/// <summary>
	/// Scorpion sequence for both SCORPION and SCORPION_CRYSTAL, spawned at the player's position.
	/// It waits for the hazard's first animation pass before creating a multi-swipe gauge, whose
	/// target count comes from the gimmick. The player LookUp wait comes before the tutorial gate
	/// here, unlike SnakeProcess.
	/// </summary>
	IEnumerator ScorpionProcess()
	{
		ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ST_Resources aResources = ST_Singleton<ST_Resources>.GetInstance();
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		ClimbDownManager aClimbDown = ST_Singleton<ClimbDownManager>.GetInstance();
		Gimmick_Accident aGimmick = mGimmick.GetComponent<Gimmick_Accident>();

		Transform aUIWarning = aUIManager.Create<Transform>("UI_Production_HappeningIcon", aClimbDown.menu.AnchorCC);
		aUIWarning.localPosition = Vector3.up * 100.0f;

		PlayerController aPlayer = aClimbDown.player;
		while (aPlayer != null && !aPlayer.IsReadyJump())
		{
			yield return null;
		}

		aPlayer.GetAnimator().SetTrigger("LookUp");

		Vector3 aAppearPoint = aPlayer.transform.position;

		Transform aCamera_Resource = aResources.Get<Transform>("CameraAnimations/CameraAnim_Accident");
		Transform aCameraAnimObject = aSceneManager.Instantiate<Transform>(aCamera_Resource, aAppearPoint, Quaternion.identity);
		Animator aCameraAnim = aCameraAnimObject.GetComponentInChildren<Animator>();
		HappeningCameraAnimation aHappeningCameraAnimation = aCameraAnim.GetComponent<HappeningCameraAnimation>();
		aCamera_Resource = null;

		Transform aCameraTransform = ST_Singleton<CameraController>.GetInstance().GetCamera().transform;
		aCameraTransform.parent = aHappeningCameraAnimation.CameraLocator;
		aCameraTransform.localPosition = Vector3.zero;
		aCameraTransform.localRotation = Quaternion.identity;

		// ----- Scorpion -----
		string aResourceName = (Is(Accident.SCORPION) ? "Accident_Scorpion" : "Accident_CrystalScorpion");
		// SCORPION loads Accident_Scorpion; SCORPION_CRYSTAL, the only other kind routed here,
		// loads Accident_CrystalScorpion.
		Transform aAccident_Resource = aResources.Get<Transform>("GimmickObjects/" + aResourceName);
		Transform aAccident = aSceneManager.Instantiate<Transform>(aAccident_Resource, aAppearPoint, Quaternion.identity);
		aAccident_Resource = null;

		aCameraAnim.Play("Entry_Scorpion");
		Animator aAccidentAnim = aAccident.GetComponentInChildren<Animator>();
		// Waits on the hazard animator's current layer-0 state, whatever its name, until its first
		// pass completes.
		while (aAccidentAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
		{
			yield return null;
		}


		UI_AccidentSwipe_Lot aGauge = aUIManager.Create<UI_AccidentSwipe_Lot>("UI_AccidentSwipe_Lot", aClimbDown.menu.AnchorCC);
		aGauge.transform.localPosition = Vector3.down * 90.0f;

		yield return null;
		yield return null;
		yield return null;

		AnimatorStateInfo aState = aPlayer.GetAnimator().GetCurrentAnimatorStateInfo(0);
		while (aState.IsName("Dodge.LookUp") == false)
		{
			aState = aPlayer.GetAnimator().GetCurrentAnimatorStateInfo(0);
			yield return null;
		}

		// チュートリアル待ち
		while (mIsInTutorial)
		{
			yield return null;
		}

		bool aIsSwipeLeft = (Random.Range(0, 2) == 0);
		float aEntryTime = aGimmick.GetEntryTime();
		// The target value is truncated to an int, so 3.9 becomes 3 required swipes.
		aGauge.Play(aEntryTime, (int)aGimmick.GetTargetValue(), aIsSwipeLeft);

		float aRemaningSeconds = aEntryTime;
		while (aGauge.IsPlaying() && aRemaningSeconds > 0f)
		{
			aRemaningSeconds -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
			yield return null;
		}

		
		// Accidentアニメーションを再生
		aAccidentAnim.Play("Action");


		// The hazard's animator speed is set to 1 one frame after Action starts.
		yield return null;
		aAccidentAnim.speed = 1.0f;

		// 時間切れ、成功不成功に関わらず、インジケータは消す
		aGauge.Stop();
		Destroy(aUIWarning.gameObject);


		// 成功判定を得てから、インタビューGaugeを消す
		bool aIsSuccess = aGauge.IsSuccess();
		Destroy(aGauge.gameObject, 0.3f);

		Transform aUIResult = null;
		// Unlike RockFallProcess, the Miss UI appears at once on failure, and only the start of
		// the dodge is awaited before LookUp is cleared.
		if (aIsSuccess)
		{
			aUIResult = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_HappeningSafe");

			if (aIsSwipeLeft)
			{
				aPlayer.DodgeLeft();
				aCameraAnim.SetBool("Succeeded_DodgeLeft", true);
			}
			else
			{
				aPlayer.DodgeRight();
				aCameraAnim.SetBool("Succeeded_DodgeRight", true);
			}

			while (aPlayer != null && aPlayer.IsDodging() == false)
			{
				yield return null;
			}
		}
		else
		{
			aUIResult = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_HappeningMiss");
		}

		aPlayer.GetAnimator().SetBool("LookUp", false);

		yield return null;

		// 回避成功時
		if (aIsSuccess)
		{
			// After the dodge ends, the sequence waits a fixed 1.0 s instead of the camera clip
			// before restoring the camera.
			while (aPlayer != null && aPlayer.IsDodging())
			{
				yield return null;
			}

			aPlayer.ChangeState(PlayerState.LANDING);

			yield return new WaitForSeconds(1.0f);

			aCameraTransform.parent = ST_Singleton<CameraController>.GetInstance().MainCameraParent;
			aCameraTransform.localPosition = Vector3.zero;
			aCameraTransform.localRotation = Quaternion.identity;
		}
		else	// 回避失敗
		{
			// A 0.2 s pause comes before the failed camera move and the hit reaction. SnakeProcess
			// and FirejetProcess have no such pause.
			yield return new WaitForSeconds(0.2f);

			aCameraAnim.SetBool("Failed", true);
			aPlayer.OnHitRockFall();

			yield return new WaitForSeconds(1.5f);
			aPlayer.ChangeState(PlayerState.DEAD, true);

			aCameraTransform.parent = null;
		}

		// Both branches leave aUIResult set. The rig is destroyed after the camera has been
		// reparented or detached above.
		Destroy(aUIResult.gameObject);

		// アニメーター同期してからGimmick消す
		if (mGimmick != null)
		{
			Destroy(mGimmick.gameObject);
		}

		Destroy(aAccident.gameObject);
		Destroy(aCameraAnimObject.gameObject);

		mGimmick = null;
		mAccident = Accident.NONE;

		yield return null;

		mIsActive = false;
	}

	/// <summary>
	/// Snake sequence. It matches ScorpionProcess except that it always spawns Accident_Snake and
	/// passes the tutorial gate before waiting for Dodge.LookUp. It also sets the animator speed in
	/// the same frame as Action and has no pause before the hit on failure.
	/// </summary>
	IEnumerator SnakeProcess()
	{
		ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ST_Resources aResources = ST_Singleton<ST_Resources>.GetInstance();
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		ClimbDownManager aClimbDown = ST_Singleton<ClimbDownManager>.GetInstance();
		Gimmick_Accident aGimmick = mGimmick.GetComponent<Gimmick_Accident>();

		Transform aUIWarning = aUIManager.Create<Transform>("UI_Production_HappeningIcon", aClimbDown.menu.AnchorCC);
		aUIWarning.localPosition = Vector3.up * 100.0f;

		PlayerController aPlayer = aClimbDown.player;
		while (aPlayer != null && !aPlayer.IsReadyJump())
		{
			yield return null;
		}

		aPlayer.GetAnimator().SetTrigger("LookUp");

		Vector3 aAppearPoint = aPlayer.transform.position;

		Transform aCamera_Resource = aResources.Get<Transform>("CameraAnimations/CameraAnim_Accident");
		Transform aCameraAnimObject = aSceneManager.Instantiate<Transform>(aCamera_Resource, aAppearPoint, Quaternion.identity);
		Animator aCameraAnim = aCameraAnimObject.GetComponentInChildren<Animator>();
		HappeningCameraAnimation aHappeningCameraAnimation = aCameraAnim.GetComponent<HappeningCameraAnimation>();
		aCamera_Resource = null;

		Transform aCameraTransform = ST_Singleton<CameraController>.GetInstance().GetCamera().transform;
		aCameraTransform.parent = aHappeningCameraAnimation.CameraLocator;
		aCameraTransform.localPosition = Vector3.zero;
		aCameraTransform.localRotation = Quaternion.identity;

		// ----- Snake -----
		Transform aAccident_Resource = aResources.Get<Transform>("GimmickObjects/Accident_Snake");
		Transform aAccident = aSceneManager.Instantiate<Transform>(aAccident_Resource, aAppearPoint, Quaternion.identity);
		aAccident_Resource = null;

		aCameraAnim.Play("Entry_Snake");
		Animator aAccidentAnim = aAccident.GetComponentInChildren<Animator>();
		while (aAccidentAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
		{
			yield return null;
		}


		UI_AccidentSwipe_Lot aGauge = aUIManager.Create<UI_AccidentSwipe_Lot>("UI_AccidentSwipe_Lot", aClimbDown.menu.AnchorCC);
		aGauge.transform.localPosition = Vector3.down * 90.0f;

		yield return null;
		yield return null;
		yield return null;

		// チュートリアル待ち
		while (mIsInTutorial)
		{
			yield return null;
		}

		// This LookUp wait comes after the tutorial gate, so a tutorial can hold the sequence
		// before the player has reached the state.
		AnimatorStateInfo aState = aPlayer.GetAnimator().GetCurrentAnimatorStateInfo(0);
		while (aState.IsName("Dodge.LookUp") == false)
		{
			aState = aPlayer.GetAnimator().GetCurrentAnimatorStateInfo(0);
			yield return null;
		}

		bool aIsSwipeLeft = (Random.Range(0, 2) == 0);
		float aEntryTime = aGimmick.GetEntryTime();
		// The target value is truncated to int, as in ScorpionProcess.
		aGauge.Play(aEntryTime, (int)aGimmick.GetTargetValue(), aIsSwipeLeft);
		
		float aRemaningSeconds = aEntryTime;
		while (aGauge.IsPlaying() && aRemaningSeconds > 0f)
		{
			aRemaningSeconds -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
			yield return null;
		}

		
		// Accidentアニメーションを再生
		aAccidentAnim.Play("Action");

		// Set in the same frame as Play("Action"), with no frame in between as in ScorpionProcess.
		aAccidentAnim.speed = 1.0f;

		// 時間切れ、成功不成功に関わらず、インジケータは消す
		aGauge.Stop();
		Destroy(aUIWarning.gameObject);


		// 成功判定を得てから、インタビューGaugeを消す
		bool aIsSuccess = aGauge.IsSuccess();
		Destroy(aGauge.gameObject, 0.3f);


		Transform aUIResult = null;
		if (aIsSuccess)
		{
			aUIResult = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_HappeningSafe");

			if (aIsSwipeLeft)
			{
				aPlayer.DodgeLeft();
				aCameraAnim.SetBool("Succeeded_DodgeLeft", true);
			}
			else
			{
				aPlayer.DodgeRight();
				aCameraAnim.SetBool("Succeeded_DodgeRight", true);
			}

			while (aPlayer != null && aPlayer.IsDodging() == false)
			{
				yield return null;
			}
		}
		else
		{
			aUIResult = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_HappeningMiss");
		}


		aPlayer.GetAnimator().SetBool("LookUp", false);

		yield return null;

		// 回避成功時
		if (aIsSuccess)
		{
			// Waits for the dodge to end, lands, then restores the camera after 1.0 s.
			while (aPlayer != null && aPlayer.IsDodging())
			{
				yield return null;
			}

			aPlayer.ChangeState(PlayerState.LANDING);

			yield return new WaitForSeconds(1.0f);

			aCameraTransform.parent = ST_Singleton<CameraController>.GetInstance().MainCameraParent;
			aCameraTransform.localPosition = Vector3.zero;
			aCameraTransform.localRotation = Quaternion.identity;
		}
		else    // 回避失敗
		{
			// The hit follows immediately on failure, with no delay before the Failed camera bool.
			aCameraAnim.SetBool("Failed", true);
			aPlayer.OnHitRockFall();

			yield return new WaitForSeconds(1.5f);
			aPlayer.ChangeState(PlayerState.DEAD, true);

			aCameraTransform.parent = null;
		}

		Destroy(aUIResult.gameObject);

		// アニメーター同期してからGimmick消す
		if (mGimmick != null)
		{
			Destroy(mGimmick.gameObject);
		}

		Destroy(aAccident.gameObject);
		Destroy(aCameraAnimObject.gameObject);

		mGimmick = null;
		mAccident = Accident.NONE;
		
		yield return null;
		
		mIsActive = false;
	}
	
	
	/// <summary>
	/// Firejet sequence. The hazard has no animator and sits 1.5 units above the player; it reuses
	/// the Entry_Rockfall camera clip. The single-swipe gauge starts after the tutorial gate,
	/// without waiting for Dodge.LookUp. The jet effect is spawned only after the gauge result is
	/// known, and it is spawned for both outcomes.
	/// </summary>
	IEnumerator FirejetProcess()
	{
		ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ST_Resources aResources = ST_Singleton<ST_Resources>.GetInstance();
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		ClimbDownManager aClimbDown = ST_Singleton<ClimbDownManager>.GetInstance();
		Gimmick_Accident aGimmick = mGimmick.GetComponent<Gimmick_Accident>();

		Transform aUIWarning = aUIManager.Create<Transform>("UI_Production_HappeningIcon", aClimbDown.menu.AnchorCC);
		aUIWarning.localPosition = Vector3.up * 100.0f;

		PlayerController aPlayer = aClimbDown.player;
		while (aPlayer != null && !aPlayer.IsReadyJump())
		{
			yield return null;
		}

		aPlayer.GetAnimator().SetTrigger("LookUp");

		Vector3 aAppearPoint = aPlayer.transform.position;

		Transform aCamera_Resource = aResources.Get<Transform>("CameraAnimations/CameraAnim_Accident");
		Transform aCameraAnimObject = aSceneManager.Instantiate<Transform>(aCamera_Resource, aAppearPoint, Quaternion.identity);
		Animator aCameraAnim = aCameraAnimObject.GetComponentInChildren<Animator>();
		HappeningCameraAnimation aHappeningCameraAnimation = aCameraAnim.GetComponent<HappeningCameraAnimation>();
		aCamera_Resource = null;

		Transform aCameraTransform = ST_Singleton<CameraController>.GetInstance().GetCamera().transform;
		aCameraTransform.parent = aHappeningCameraAnimation.CameraLocator;
		aCameraTransform.localPosition = Vector3.zero;
		aCameraTransform.localRotation = Quaternion.identity;

		// ----- Firejet -----
		Transform aAccident_Resource = aResources.Get<Transform>("GimmickObjects/Accident_Firejet");
		Transform aAccident = aSceneManager.Instantiate<Transform>(aAccident_Resource, aAppearPoint, Quaternion.identity);
		// Instantiated at the player's position, then moved 1.5 units up; only this final position
		// is used.
		aAccident.transform.position = aPlayer.transform.position + Vector3.up * 1.5f;
		aAccident_Resource = null;

		// Firejet has no camera clip of its own here and plays the rockfall entry clip.
		aCameraAnim.Play("Entry_Rockfall");

		UI_AccidentSwipe aGauge = aUIManager.Create<UI_AccidentSwipe>("UI_AccidentSwipe", aClimbDown.menu.AnchorCC);
		aGauge.transform.localPosition = Vector3.down * 90.0f;

		yield return null;
		yield return null;
		yield return null;

		// チュートリアル待ち
		while (mIsInTutorial)
		{
			yield return null;
		}

		bool aIsSwipeLeft = (Random.Range(0, 2) == 0);
		float aEntryTime = aGimmick.GetEntryTime();
		aGauge.Play(aEntryTime, aIsSwipeLeft);

		float aRemaningSeconds = aEntryTime;
		while (aGauge.IsPlaying() && aRemaningSeconds > 0f)
		{
			aRemaningSeconds -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
			yield return null;
		}

		// 時間切れ、成功不成功に関わらず、インジケータは消す
		aGauge.Stop();
		Destroy(aUIWarning.gameObject);


		// 成功判定を得てから、インタビューGaugeを消す
		bool aIsSuccess = aGauge.IsSuccess();
		Destroy(aGauge.gameObject, 0.3f);

		// ジェット噴射の空を作成
		Transform aFirejetResource = ST_Singleton<ST_Resources>.GetInstance().Get<Transform>("GimmickObjects/Firejet");
		Transform aFirejetObject = ST_Singleton<ST_SceneManager>.GetInstance().Instantiate<Transform>(aFirejetResource, aAccident.transform.position, Quaternion.identity);
		// The jet is parented to the hazard and set 0.38 along local -Z, so it follows the
		// hazard's transform.
		aFirejetObject.parent = aAccident.transform;
		aFirejetObject.localPosition = Vector3.back * 0.38f;
		aFirejetResource = null;

		Transform aUIResult = null;
		if (aIsSuccess)
		{
			aUIResult = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_HappeningSafe");

			if (aIsSwipeLeft)
			{
				aPlayer.DodgeLeft();
				aCameraAnim.SetBool("Succeeded_DodgeLeft", true);
			}
			else
			{
				aPlayer.DodgeRight();
				aCameraAnim.SetBool("Succeeded_DodgeRight", true);
			}


			// On success only the start of the dodge is awaited here; its end is awaited after
			// LookUp is cleared.
			while (aPlayer != null && aPlayer.IsDodging() == false)
			{
				yield return null;
			}
		}
		else
		{
			aUIResult = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_HappeningMiss");
		}

		aPlayer.GetAnimator().SetBool("LookUp", false);

		yield return null;

		// 回避成功時
		if (aIsSuccess)
		{
			while (aPlayer != null && aPlayer.IsDodging())
			{
				yield return null;
			}

			aPlayer.ChangeState(PlayerState.LANDING);

			yield return new WaitForSeconds(1.0f);

			aCameraTransform.parent = ST_Singleton<CameraController>.GetInstance().MainCameraParent;
			aCameraTransform.localPosition = Vector3.zero;
			aCameraTransform.localRotation = Quaternion.identity;
		}
		else    // 回避失敗
		{
			aCameraAnim.SetBool("Failed", true);
			aPlayer.OnHitRockFall();

			yield return new WaitForSeconds(1.5f);
			aPlayer.ChangeState(PlayerState.DEAD, true);

			aCameraTransform.parent = null;
		}

		Destroy(aUIResult.gameObject);

		// The hazard, the jet and the rig are destroyed before the gimmick, the reverse of the
		// other sequences' order.
		Destroy(aAccident.gameObject);
		Destroy(aFirejetObject.gameObject);
		Destroy(aCameraAnimObject.gameObject);


		// アニメーター同期してからGimmick消す
		if (mGimmick != null)
		{
			Destroy(mGimmick.gameObject);
		}

		mGimmick = null;
		mAccident = Accident.NONE;

		yield return null;

		mIsActive = false;
	}

	/// <summary>
	/// Gust sequence. It triggers Withstand instead of LookUp and plays a sound and a particle
	/// effect instead of an animator. A tap-roll gauge with no swipe direction follows. No dodge is
	/// started: success waits 3 s and lands, failure hits and kills as elsewhere.
	/// </summary>
	IEnumerator GustingProcess()
	{
		ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ST_Resources aResources = ST_Singleton<ST_Resources>.GetInstance();
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		ClimbDownManager aClimbDown = ST_Singleton<ClimbDownManager>.GetInstance();
		Gimmick_Accident aGimmick = mGimmick.GetComponent<Gimmick_Accident>();

		Transform aUIWarning = aUIManager.Create<Transform>("UI_Production_HappeningIcon", aClimbDown.menu.AnchorCC);
		aUIWarning.localPosition = Vector3.up * 100.0f;

		PlayerController aPlayer = aClimbDown.player;
		while (aPlayer != null && !aPlayer.IsReadyJump())
		{
			yield return null;
		}

		aPlayer.GetAnimator().SetTrigger("Withstand");

		Vector3 aAppearPoint = aPlayer.transform.position;

		Transform aCamera_Resource = aResources.Get<Transform>("CameraAnimations/CameraAnim_Accident");
		Transform aCameraAnimObject = aSceneManager.Instantiate<Transform>(aCamera_Resource, aAppearPoint, Quaternion.identity);
		Animator aCameraAnim = aCameraAnimObject.GetComponentInChildren<Animator>();
		HappeningCameraAnimation aHappeningCameraAnimation = aCameraAnim.GetComponent<HappeningCameraAnimation>();
		aCamera_Resource = null;

		Transform aCameraTransform = ST_Singleton<CameraController>.GetInstance().GetCamera().transform;
		aCameraTransform.parent = aHappeningCameraAnimation.CameraLocator;
		aCameraTransform.localPosition = Vector3.zero;
		aCameraTransform.localRotation = Quaternion.identity;

		// ----- Gust -----
		Transform aAccident_Resource = aResources.Get<Transform>("GimmickObjects/Accident_Gust");
		Transform aAccident = aSceneManager.Instantiate<Transform>(aAccident_Resource, aAppearPoint, Quaternion.identity);
		aAccident_Resource = null;

		// The gust sound starts together with the camera entry clip and the particles.
		ST_Singleton<ST_SoundManager>.GetInstance().PlayGetSound(SE.GUST);
		aCameraAnim.Play("Entry_Gusting");

		ParticleSystem aAccidentAnim = aAccident.GetComponentInChildren<ParticleSystem>();
		aAccidentAnim.Play();


		// The tap-roll gauge takes an entry time and an integer target, but no swipe side.
		UI_AccidentTap_Roll aGauge = aUIManager.Create<UI_AccidentTap_Roll>("UI_AccidentTap_Roll", aClimbDown.menu.AnchorCC);
		aGauge.transform.localPosition = Vector3.down * 90.0f;

		yield return null;
		yield return null;
		yield return null;

		while (mIsInTutorial)
		{
			yield return null;
		}

		float aEntryTime = aGimmick.GetEntryTime();
		// The target value is truncated to int, e.g. 5.7 becomes 5.
		aGauge.Play(aEntryTime, (int)aGimmick.GetTargetValue());


		// The particles are frozen while the gauge runs and resumed by Play once it ends.
		aAccidentAnim.Pause();

		float aRemaningSeconds = aEntryTime;
		while (aGauge.IsPlaying() && aRemaningSeconds > 0f)
		{
			aRemaningSeconds -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
			yield return null;
		}

		aAccidentAnim.Play();

		// 時間切れ、成功不成功に関わらず、インジケータは消す
		aGauge.Stop();
		Destroy(aUIWarning.gameObject);


		// 成功判定を得てから、インタビューGaugeを消す
		bool aIsSuccess = aGauge.IsSuccess();
		Destroy(aGauge.gameObject, 0.3f);

		Transform aUIResult = null;
		// The Safe or Miss UI is chosen directly from the gauge, with no dodge call in between.
		if (aIsSuccess)
		{
			aUIResult = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_HappeningSafe");
		}
		else
		{
			aUIResult = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_HappeningMiss");
		}

		aPlayer.GetAnimator().SetBool("LookUp", false);

		yield return null;

		// 回避成功時
		if (aIsSuccess)
		{
			// No dodge is started in this sequence, so this loop only waits out a dodge already in
			// progress before the fixed 3 s wait.
			while (aPlayer != null && aPlayer.IsDodging())
			{
				yield return null;
			}

			yield return new WaitForSeconds(3.0f);
			aPlayer.ChangeState(PlayerState.LANDING);

			aCameraTransform.parent = ST_Singleton<CameraController>.GetInstance().MainCameraParent;
			aCameraTransform.localPosition = Vector3.zero;
			aCameraTransform.localRotation = Quaternion.identity;
		}
		else	// 回避失敗
		{
			// Failure repeats the shared path: failed camera move, hit reaction, DEAD after 1.5 s,
			// and the camera detached from the rig.
			aCameraAnim.SetBool("Failed", true);
			aPlayer.OnHitRockFall();

			yield return new WaitForSeconds(1.5f);
			aPlayer.ChangeState(PlayerState.DEAD, true);

			aCameraTransform.parent = null;
		}

		Destroy(aUIResult.gameObject);

		// アニメーター同期してからGimmick消す
		if (mGimmick != null)
		{
			// Null-checked because Update may have cleared mGimmick if the player died during the
			// gust.
			Destroy(mGimmick.gameObject);
		}

		Destroy(aAccident.gameObject);
		Destroy(aCameraAnimObject.gameObject);

		mGimmick = null;
		// As in the other sequences, mIsActive is cleared one frame after mAccident, so DoAccident
		// stays blocked for that frame.
		mAccident = Accident.NONE;

		yield return null;

		mIsActive = false;
	}
}
