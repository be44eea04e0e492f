/*
 * Runs the player character. SetUp loads health, rope toughness and other limits from a Player
 * record, builds the model and its effects, and resets a state machine whose states SetUpFSM
 * registers. Update advances that machine, drains the rope and turns a death into LINE_BREAK or
 * FREEFALL. LateUpdate works through queued Condition objects (Damage, Stan) and any pending
 * knockback, and FixedUpdate applies wind and knockdown forces. Health and rope damage share one
 * death rule in IsDead. Wall-layer collisions interrupt the state machine and trigger contact
 * collects items; SetUp must run before any state change, because ChangeState forwards to the
 * machine it creates.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// SetUp also adds a PlayerBuilder if one is missing, then calls TryBuild on it with the Player
/// record.
/// </summary>
[RequireComponent(typeof(PlayerBuilder))]
public class PlayerController : MonoBehaviour
{
	public const float WALL_GRAVITY = 20.0f;		// プレーヤの落下速度

	/// <summary>
	/// Passed to the state machine's Interrupt by OnHitWall whenever a wall-layer collision is
	/// entered or persists, so the active state is told on every physics step of contact.
	/// </summary>
	public const int INTERRUPT_ON_HIT_WALL = 1;		// 壁にぶつかった時の割り込み処理

	// ステートマシン
	private ST_FSM<PlayerState, PlayerController>	mFSM;

	/// <summary>
	/// Set by SetUp; GetGender, the foot-grip rates, the resists and GetJumpRate all read it, so
	/// they need SetUp to have run.
	/// </summary>
	private Player					mPlayer;					// プレーヤデータ

	private float					mJumpDistMax;				// 移動距離（クリック
	private Transform				mRopeLocatorStart;			// ロープの始点ロケータ
	private Transform				mRopeLocatorEnd;			// ロープの終点ロケータ
	private JumpQueue				mJumpQueue;					// ジャンプキュー
	private Transform				mLandedWall;				// 着陸している壁
	/// <summary>
	/// Landing point in the landed wall's local space, stored by LoadLandingWall so
	/// LatchToLandedWall can follow the wall if it moves.
	/// </summary>
	private Vector3					mLandedPoint = Vector3.zero;
	private Vector3					mSlipSpeed;					// 滑り落ちるスピード

	/// <summary>
	/// Name of the object last hit by CollisionCheck's ray; a repeated hit on the same name skips
	/// the push-back.
	/// </summary>
	private string					mHitName;					// 前回にぶつかったオブジェクト

	/// <summary>
	/// Animator trigger name chosen by DodgeLeft or DodgeRight and read back through
	/// GetDodgeTriggerName.
	/// </summary>
	private string					mDodgeTriggerName;

	private Vector3					mWindVelocity;				// 風速

	private float					mDamage;					// ダメージ
	private float					mDamageMax;					// ダメージ最大値
	private float					mRopeDamage;				// ロープダメージ
	private float					mRopeDamageMax;				// ロープダメージ最大値
	private float					mRopeDamagePerSecond;		// ロープの減りスピード
	private float					mRopeDamageMiss;			// Missした時のロープダメージ
	private float					mRopeReparation;			// Perfectした時のロープ修復値
	private Knockback				mKnockback;					// ノックバック
	private Knockdown				mKnockdown;					// ノックダウン
	private float					mFootGrip;					// 着地時のがんばり
	private Stan					mStan;						// スタン
	private Transform				mFeverLight;				// フィーバーして出るライン。
	/// <summary>
	/// Reset by SetUp; Jump increments mJumpCount on every call and mJumpCountSpecial only for a
	/// special queue.
	/// </summary>
	private int						mJumpCount = 0;
	private int						mJumpCountSpecial = 0;

	private bool					mIsFirstJump;

	/// <summary>
	/// Pending Damage and Stan objects, filled by AddCondition and drained in LateUpdate once each
	/// reports IsFinish; SetUp creates a new list.
	/// </summary>
	private List<Condition>			mConditions;
	/// <summary>
	/// Effect components keyed by effect ID, so AddEffect can reuse a unique effect instead of
	/// adding another component.
	/// </summary>
	private Dictionary<int, PlayerEffectController>	mEffects;

	private GameObject				mJumpTrail;					// ジャンプのトレイル

	/// <summary>
	/// Must be assigned through SetGetArea before SetUp, which sets its radius from the player's
	/// coin area size.
	/// </summary>
	private SphereCollider			mGetArea;

	// Goalした時のデータ
	private Vector3 mJumpSpeed;                                // ジャンプ速度
	private Wall    mHitWall;                                  // 壁
	/// <summary>
	/// Reason for the last damage: reset to NONE by SetUp, overwritten by AddDamage while the
	/// player is alive, and set to ROPE when the rope rate reaches 1.
	/// </summary>
	private DamageType mFailed;                                // 失敗理由

	public float jumpDistMax
	{
		get{ return(mJumpDistMax); }
	}

	/// <summary>
	/// ロープの始点ロケータのセット
	/// </summary>
	public void SetRopeLocatorStart( Transform iLocator )
	{
		mRopeLocatorStart = iLocator;
	}

	public Transform GetRopeLocatorStart()
	{
		return(mRopeLocatorStart);
	}

	/// <summary>
	/// ロープの終点ロケータのセット
	/// </summary>
	public void SetRopeLocatorEnd( Transform iLocator )
	{
		mRopeLocatorEnd = iLocator;
	}

	public Transform GetRopeLocatorEnd()
	{
		return(mRopeLocatorEnd);
	}

	public void SetJumpQueue( JumpQueue iQueue )
	{
		mJumpQueue = iQueue;
	}

	public JumpQueue GetJumpQueue()
	{
		return(mJumpQueue);
	}

	public void SetLandedWall( Transform iWall )
	{
		mLandedWall = iWall;
	}

	public Transform GetLandedWall()
	{
		return(mLandedWall);
	}

	public string GetDodgeTriggerName()
	{
		return(mDodgeTriggerName);
	}

	public Knockback GetKnockback()
	{
		return(mKnockback);
	}

	public Knockdown GetKnockdown()
	{
		return(mKnockdown);
	}

	public Stan GetStan()
	{
		return(mStan);
	}

	public bool IsDead()
	{
		// Dead as soon as either health damage or rope damage reaches its maximum; both setters
		// clamp to the maximum, so equality is the usual case.
		return(mDamage >= mDamageMax || IsRopeBreak());
	}

	public float GetHPRate()
	{
		return(1.0f - GetDamageRate());
	}

	public float GetDamageRate()
	{
		// Fraction of health lost, from 0 to 1: 30 damage out of 100 gives 0.3, and GetHPRate then
		// gives 0.7.
		return(Mathf.Clamp01(mDamage / mDamageMax));
	}

	public float GetDamageMax()
	{
		return(mDamageMax);
	}

	public bool IsRopeBreak()
	{
		return(mRopeDamage >= mRopeDamageMax);
	}

	public float GetRopeDamageRate()
	{
		return(Mathf.Clamp01(mRopeDamage / mRopeDamageMax));
	}

	public float GetRopeDamageMax()
	{
		return(mRopeDamageMax);
	}

	public float GetFootGrip()
	{
		return(Mathf.Clamp01(mFootGrip));
	}

	public int GetJumpCount()
	{
		return(mJumpCount);
	}

	public int GetJumpCountSpecial()
	{
		return(mJumpCountSpecial);
	}

	public Gender GetGender()
	{
		return(mPlayer.Gender);
	}

	public void AddCondition( Condition iCondition )
	{
		mConditions.Add(iCondition);
	}

	/// <summary>
	/// コイン取得エリアのセット
	/// </summary>
	public void SetGetArea( SphereCollider iCollider )
	{
		mGetArea = iCollider;
	}

	/// <summary>
	/// ジャンプ速度
	/// </summary>
	/// <param name="iValue"></param>
	public void SetJumpSpeed( Vector3 iValue ){
		mJumpSpeed = iValue;
	}

	/// <summary>
	/// ジャンプ速度の取得
	/// </summary>
	/// <returns></returns>
	public Vector3 GetJumpSpeed(){
		return mJumpSpeed;
	}

	/// <summary>
	/// 壁データを取得
	/// </summary>
	/// <returns></returns>
	public Wall GetHitWall(){
		return mHitWall;
	}

	/// <summary>
	/// 失敗理由
	/// </summary>
	/// <returns></returns>
	public DamageType GetFailed(){
		return mFailed;
	}

	/// <summary>
	/// 着地時のがんばるゲージの値
	/// </summary>
	/// <returns></returns>
	public float GetFootGripRate()
	{
		// Maps the pending jump's quality to one of the player's four foot-grip rates, each
		// clamped to 0..1; with no queue, or any other quality, the result is 0.
		if (mJumpQueue != null)
		{
			if (mJumpQueue.GetQuality() == RingGaugeArea.PERFECT)	{ return(Mathf.Clamp01(mPlayer.FootGripRatePerfect)); }
			if (mJumpQueue.GetQuality() == RingGaugeArea.GOOD)		{ return(Mathf.Clamp01(mPlayer.FootGripRateGood   )); }
			if (mJumpQueue.GetQuality() == RingGaugeArea.BAD)		{ return(Mathf.Clamp01(mPlayer.FootGripRateBad    )); }
			if (mJumpQueue.GetQuality() == RingGaugeArea.MISS) 		{ return(Mathf.Clamp01(mPlayer.FootGripRateMiss   )); }
		}
		return(0.0f);
	}

	/// <summary>
	/// 待機中かを返す
	/// </summary>
	public bool IsIdle()
	{
		return(GetCurrentState() == PlayerState.IDLE);
	}

	/// <summary>
	/// ジャンプ可能な領域を隠すかを返す
	/// </summary>
	public bool IsHideJumpArea()
	{
		// IDLE, JUMP and LANDED keep the jump area shown; every other state hides it.
		if (GetCurrentState() == PlayerState.IDLE)									{ return(false); }		// 待機中
		if (GetCurrentState() == PlayerState.JUMP)									{ return(false); }		// ジャンプ中
		// During LANDING the area stays shown only once LANDED is already requested.
		if (GetCurrentState() == PlayerState.LANDING)								{ return(GetRequestState() != PlayerState.LANDED); }		// 着地中
		if (GetCurrentState() == PlayerState.LANDED)								{ return(false); }		// 着陸中
		if (mStan != null && !mStan.IsFinish()) 									{ return(true); }
		return(true);																										// 動けない状態
	}

	/// <summary>
	/// ジャンプが可能な状態か
	/// </summary>
	public bool IsReadyJump()
	{
		// A pending jump queue blocks the next jump. Of the states registered in SetUpFSM, only
		// IDLE, JUMP, LANDING, LANDED and KNOCKDOWN pass the checks below.
		if (mJumpQueue != null)												{ return(false); }		// ジャンプキューがあるならだめ。
		if (GetCurrentState() == PlayerState.NONE)							{ return(false); }		// 動いていないのはだめ。
		if (GetCurrentState() == PlayerState.GAME_START)					{ return(false); }		// 開始直後はまだ動けない
		if (GetCurrentState() == PlayerState.SLIP)							{ return(false); }		// 途中ですべっているならただめ。
		if (GetCurrentState() == PlayerState.KNOCKBACK)						{ return(false); }		// ノックバック中
		if (GetCurrentState() == PlayerState.STAN)							{ return(false); }		// スタン中
		if (GetCurrentState() == PlayerState.DODGE)							{ return(false); }		// ドッジ中
		if (GetCurrentState() == PlayerState.LINE_BREAK)					{ return(false); }		// ロープが切れている
		if (GetCurrentState() == PlayerState.FREEFALL)						{ return(false); }		// 落下中
		if (GetCurrentState() == PlayerState.DEAD)							{ return(false); }		// 死
		if (GetCurrentState() == PlayerState.GOAL)							{ return(false); }		// ゴール
		return(true);
	}

	/// <summary>
	/// 壁上にいるかを返す
	/// </summary>
	public bool IsOnWall()
	{
		// Both the current and the requested state are checked, so a transition already queued
		// counts as being off the wall. Of the registered states, IDLE, LANDED, DODGE, GAME_START,
		// NONE and GOAL report true.
		if (GetCurrentState() == PlayerState.KNOCKBACK)								{ return(false); }		// ノックバック中
		if (GetRequestState() == PlayerState.KNOCKBACK)								{ return(false); }
		if (GetCurrentState() == PlayerState.FREEFALL)								{ return(false); }		// 落下中
		if (GetRequestState() == PlayerState.FREEFALL)								{ return(false); }
		if (GetCurrentState() == PlayerState.LINE_BREAK)							{ return(false); }		// ロープが切れている
		if (GetRequestState() == PlayerState.LINE_BREAK)							{ return(false); }
		if (GetCurrentState() == PlayerState.DEAD)									{ return(false); }		// 死亡
		if (GetRequestState() == PlayerState.DEAD)									{ return(false); }
		if (GetCurrentState() == PlayerState.STAN)									{ return(false); }		// スタン中
		if (GetRequestState() == PlayerState.STAN)									{ return(false); }		// スタン中
		if (GetCurrentState() == PlayerState.KNOCKDOWN)								{ return(false); }		// ノックダウン中
		if (GetRequestState() == PlayerState.KNOCKDOWN)								{ return(false); }
		if (GetCurrentState() == PlayerState.JUMP)									{ return(false); }		// ジャンプ中
		if (GetRequestState() == PlayerState.JUMP)									{ return(false); }
		if (GetCurrentState() == PlayerState.SLIP)									{ return(false); }		// 滑り落ち中
		if (GetRequestState() == PlayerState.SLIP)									{ return(false); }
		if (GetCurrentState() == PlayerState.LANDING)								{ return(false); }		// 着陸中
		if (GetRequestState() == PlayerState.LANDING)								{ return(false); }
		return(true);
	}

	/// <summary>
	/// iBodyBonesにぶつかったか判定する。
	/// </summary>
	public bool IsHit( ContactPoint iContact, HumanBodyBones iBodyBones )
	{
		Transform	bone = GetAnimator().GetBoneTransform(iBodyBones);
		// Matches by name only: the contact's own collider must carry the same name as the
		// animator's bone transform for that body part.
		return(iContact.thisCollider.name == bone.name);
	}

	/// <summary>
	/// iBodyBonesにぶつかったか判定する。
	/// </summary>
	public bool IsHit( Collider iCollider, HumanBodyBones iBodyBones )
	{
		Transform	bone = GetAnimator().GetBoneTransform(iBodyBones);
		return(iCollider.name == bone.name);
	}

	/// <summary>
	/// 見えるかの設定
	/// </summary>
	/// <param name='iVisible'>
	/// 見えるか
	/// </param>
	public void SetVisible( bool iVisible )
	{
		// Visible objects go to layer 8 and hidden ones to layer 16, applied to the GameObject of
		// every child renderer; the jump trail is switched on or off with them.
		int		layer = iVisible ? 8 : 16;
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach(Renderer renderer in renderers)
		{
			renderer.gameObject.layer = layer;
		}

		// ジャンプのトレイルも非表示。
		SetVisibleTrail(iVisible);
	}

	/// <summary>
	/// トレイルの見え方を決めます
	/// </summary>
	/// <param name="iVisible"></param>
	public void SetVisibleTrail( bool iVisible )
	{
		if (mJumpTrail != null)	{ mJumpTrail.SetActive(iVisible); }
	}

	/// <summary>
	/// ジャンプ
	/// <note>
	/// ボタン入力時に選択したジャンプキューを引数に渡して呼び出す。
	/// </note>
	/// </summary>
	public void Jump( JumpQueue iQueue )
	{
		// 一発目のジャンプ。
		mJumpQueue = iQueue;
		// IsFirstJump is read from the animator before the state change, so it is true only when
		// the Idle locomotion state was playing at the moment of the jump.
		GetAnimator().SetBool("IsFirstJump", IsCurrentAnimation("Locomotion.Idle"));
		ChangeState(PlayerState.JUMP);

		// Counted on every call, even when the queue is null; only special queues add to the
		// special count.
		mJumpCount++;

		if (mJumpQueue != null)
		{
			if (mJumpQueue.IsSpecial())	{ mJumpCountSpecial++; }
		}
	}

	/// <summary>
	/// ジャンプの飛距離を計算
	/// <note>
	/// AccidentController クラスに類似したコードがあります。変更する場合はあちらも変更してください。
	/// </note>
	/// </summary>
	/// <returns>
	/// 初速
	/// </returns>
	public float CalcJumpVelocity( float iAngle, float iHeight, float iTargetHeight, float iDistance, float iGravity )
	{
		// g comes from the squared distance and is clamped: a distance of 4 gives 1.6, distances
		// under about 2.24 hit the 0.5 floor, and distances over about 5.48 hit the 3.0 ceiling.
		float	g = Mathf.Clamp(iDistance * iDistance * 0.1f, 0.5f, 3.0f);						// キャラ頭部前方から護法壁を望む垂直長さ
		float	h = -(iHeight - iTargetHeight);													// 相対移動先相対高さ（キャラの頭上空を越える場合は負）
		// Each term has the form sqrt(2·G·x)/G, the time to fall x under gravity G. h is the
		// target height minus the start height, so a target more than g above the start makes g−h
		// negative and the square root NaN.
		float	k = (Mathf.Sqrt(2.0f * iGravity * (g - h)) + Mathf.Sqrt(2.0f * iGravity * g)) / iGravity;		// 滞空時間
		// Combines a horizontal speed of iDistance/k with a vertical speed of sqrt(2G(g−h)). With
		// distance 4, equal heights and gravity 10: g=1.6, vertical 5.657, k=1.131, horizontal
		// 3.536, so v0≈6.67.
		float	v0 = Mathf.Sqrt(Mathf.Pow(iDistance / k, 2.0f) + 2.0f * iGravity * (g - h));	// 初期速度
		return(v0);
	}

	/// <summary>
	/// ジャンプの飛距離を計算
	/// <note>
	/// AccidentController クラスに類似したコードがあります。変更する場合はあちらも変更してください。
	/// </note>
	/// </summary>
	/// <returns>
	/// 角度
	/// </returns>
	public float CalcJumpAngle( float iHeight, float iTargetHeight, float iDistance, float iGravity )
	{
		float	g = Mathf.Clamp(iDistance * iDistance * 0.1f, 0.5f, 3.0f);						// キャラ頭部前方から護法壁を望む垂直長さ
		float	h = -(iHeight - iTargetHeight);													// 相対移動先相対高さ（キャラの頭上空を越える場合は負）
		float	k = (Mathf.Sqrt(2.0f * iGravity * (g - h)) + Mathf.Sqrt(2.0f * iGravity * g)) / iGravity;		// 滞空時間
		// Angle in radians of the same launch vector as CalcJumpVelocity,
		// atan(vertical/horizontal); the example there gives atan(1.6)≈1.01 rad, about 58 degrees.
		float	u = Mathf.Atan(k * Mathf.Sqrt(2.0f * iGravity * (g - h)) / iDistance);			// 水平軸から放れる角度
		return(u);
	}
	
	/// <summary>
	/// ダメージをセット
	/// </summary>
	/// <param name='iDamage'>
	/// ダメージの増減値
	/// </param>
	public void SetDamage( float iDamage )
	{
		// Sets an absolute total rather than adding to it, clamped to 0..mDamageMax; a negative
		// total becomes 0.
		mDamage = Mathf.Clamp(iDamage, 0.0f, mDamageMax);
	}

	/// <summary>
	/// ダメージを追加
	/// <note>
	/// 追加後に死亡判定を返します。
	/// </note>
	/// </summary>
	/// <param name='iDamage'>
	/// ダメージ
	/// </param>
	/// <param name='iIsMonster'>
	/// ダメージがモンスター由来かどうか
	/// </param>
	public bool AddDamage( float iDamage, bool iIsMonster, DamageType iDamageType)
	{
		// Once the player is dead nothing changes and only the death result is returned. Otherwise
		// mFailed is overwritten with iDamageType on every call, heals included.
		if (!IsDead())
		{
			float				damage = iDamage;
			// Monster damage is reduced by the resist fraction: 40 damage with a resist of 0.25
			// becomes 30. Negative damage heals, as Aid pickups use it.
			if (iIsMonster && mPlayer.GetMonsterResist() > 0.0f)	{ damage -= iDamage * mPlayer.GetMonsterResist(); }
			SetDamage(mDamage + damage);

			// Alert UI: a hit that leaves the player alive loops the alert at 70% or more, and
			// below that plays it once with a health warning. A heal or a fatal hit only stops the
			// alert, and only when the rate is under 70%.
			if (damage > 0.0f && !IsDead())
			{
				// but not dead
				if (GetDamageRate() >= 0.7f)
				{
					// いま0.7以上
					ST_Singleton<ClimbDownManager>.GetInstance().menu.DamageAlert_Loop();
				}
				else
				{
					// いま0.7未満
					ST_Singleton<ClimbDownManager>.GetInstance().menu.DamageAlert_Stop();
					ST_Singleton<ClimbDownManager>.GetInstance().menu.DamageAlert_Once();
					ST_Singleton<ClimbDownManager>.GetInstance().menu.HealthDamage_Warning();
				}
			} else if (GetDamageRate() < 0.7f)
			{
				// 0.7未満
				ST_Singleton<ClimbDownManager>.GetInstance().menu.DamageAlert_Stop();
			}

			// 失敗タイプ保存
			mFailed = iDamageType;
		}
		return(IsDead());
	}

	/// <summary>
	/// ロープダメージをセット
	/// </summary>
	/// <param name='iDamage'>
	/// ロープダメージの増減
	/// </param>
	public void SetRopeDamage( float iDamage )
	{
		mRopeDamage = Mathf.Clamp(iDamage, 0.0f, mRopeDamageMax);
	}

	/// <summary>
	/// ロープダメージを追加
	/// </summary>
	/// <param name='iDamage'>
	/// ダメージの増減値。
	/// マイナスなら回復。
	/// </param>
	/// <param name='iIsWarn'>
	/// ダメージだけ食らったときに警告表示するか。
	/// </param>
	public bool AddRopeDamage( float iDamage, bool iIsWarn )
	{
		// Until TutorialPhase.MAIN1 is finished, a change that would bring rope damage to its
		// maximum is dropped entirely rather than clamped, so the rope cannot break in the
		// tutorial.
		if(!ST_Singleton<TutorialManager>.GetInstance().IsFinish(TutorialPhase.MAIN1))						// チュートリアル中、
		{
			if (mRopeDamage + iDamage >= mRopeDamageMax) { return(IsDead()); }				// ロープを切らない。
		}
		
		// Negative iDamage repairs the rope, and SetRopeDamage clamps the result to
		// 0..mRopeDamageMax. The shake and warning fire only for positive damage with iIsWarn set.
		if (!IsDead())
		{
			SetRopeDamage(mRopeDamage + iDamage);
			if (iIsWarn && iDamage > 0.0f)		
			{
				ST_Singleton<ClimbDownManager>.GetInstance().menu.RopeDamage_Shake();
				ST_Singleton<ClimbDownManager>.GetInstance().menu.RopeDamage_Warning();
			}

			if (iDamage > 0.0f && !IsDead())
			{
				// but not dead
				if (GetRopeDamageRate() >= 0.7f)
				{
					// いま0.7以上
					ST_Singleton<ClimbDownManager>.GetInstance().menu.DamageAlert_Loop();
				}
			} else if (GetRopeDamageRate() < 0.7f)
			{
				// 0.7未満
				ST_Singleton<ClimbDownManager>.GetInstance().menu.DamageAlert_Stop();
			}

			// ROPE is recorded only when rope damage is full; an earlier health death has already
			// stopped this method at the IsDead check above.
			if (GetRopeDamageRate() >= 1.0f) { mFailed = DamageType.ROPE; }				// ロープが切れたことによる失敗
		}
		return(IsDead());
	}

	/// <summary>
	/// Perfectの時の処理
	/// </summary>
	public bool Perfect()
	{
		// A Perfect repairs the rope by mRopeReparation without warnings and returns the death
		// state.
		return(AddRopeDamage(-mRopeReparation, false));
	}

	/// <summary>
	/// Missの時の処理
	/// </summary>
	public bool Miss()
	{
		// A Miss adds mRopeDamageMiss with the shake and warning UI.
		return(AddRopeDamage(mRopeDamageMiss, true));
	}

	public bool IsDodging()
	{
		Animator	animator = GetAnimator();
		if (animator != null)
		{
			// True when the base layer is playing, or moving toward, a state tagged Dodge; with no
			// animator found, the result is false.
			if (IsCurrentAnimationTag("Dodge"))							{ return(true); }
			if (animator.IsInTransition(0) && IsNextAnimationTag("Dodge"))	{ return(true); }
			if (IsNextAnimationTag("Dodge"))								{ return(true); }
		}
		return(false);
	}

	public bool IsKnockbacking()
	{
		return(GetCurrentState() == PlayerState.KNOCKBACK);
	}

	public void OnHitRockFall()
	{
		// Deals the full health maximum as ACCIDENT damage through AddDamage; the method returns
		// before the failure animation whenever IsDead is true afterwards.
		AddDamage(GetDamageMax(), false, DamageType.ACCIDENT);
		if (IsDead())	{ return; }		// 死んだら取り消し。
		GetAnimator().Play("Rockfall_Failed");
	}

	public void DodgeLeft()
	{
		// Records which animator trigger the DODGE state should use, then requests DODGE;
		// ChangeState has no guard for DODGE.
		mDodgeTriggerName = "DodgeLeftSide";
		ChangeState(PlayerState.DODGE);
	}

	public void DodgeRight()
	{
		mDodgeTriggerName = "DodgeRightSide";
		ChangeState(PlayerState.DODGE);
	}

	public Transform LoadLandingWall()
	{
		// Casts along +z from 100 units behind the player, against the wall layer only, so the
		// first wall along that line is found. On a hit the rigidbody moves to the hit point and
		// the wall is stored; with no hit, the previous landed wall is returned unchanged.
		Vector3		DIR = Vector3.forward * -100.0f;
		Vector3		origin = transform.position + DIR;
		LayerMask	layer = ST_Unity.GetLayerMask(Layer.WALL);
		Ray			ray = new Ray(origin, Vector3.forward);
		RaycastHit	hit;

		if (Physics.Raycast(ray, out hit, float.PositiveInfinity, layer))
		{
			rigidbody.MovePosition(hit.point);
			mLandedWall = hit.transform;
			// Stored in the wall's local space for LatchToLandedWall.
			mLandedPoint = mLandedWall.InverseTransformPoint(hit.point);
		}

		return(mLandedWall);
	}

	public void LatchToLandedWall()
	{
		// Needs a landed wall; puts the player back on the stored local point, following any
		// movement of the wall since landing.
		transform.position = mLandedWall.TransformPoint(mLandedPoint);
	}

	public void CollisionCheck()
	{
		Vector3		direction = rigidbody.velocity.normalized;
		// Looks ahead one fixed step along the velocity: 10 units/s at a 0.02 s step gives a
		// 0.2-unit ray.
		float		distance = rigidbody.velocity.magnitude * ST_Singleton<ST_Time>.GetInstance().GetFixedDeltaTime();

		RaycastHit	hit;
		if (Physics.Raycast(rigidbody.position, direction, out hit, distance))
		{
			string	hitName = hit.transform.name;
			if (hitName != mHitName)
			{
				// On first reaching a newly hit object, moves the body back to one step's distance
				// before the hit point; later hits on the same name leave the position alone.
				rigidbody.position = hit.point - direction * distance;
			}
			mHitName = hitName;
		}
	}

	/// <summary>
	/// 自分（プレーヤーモデル）のアニメーターを取得
	/// </summary>
	/// <returns>
	/// アニメーター
	/// </returns>
	public Animator GetAnimator()
	{
		// Searched again on every call rather than cached; the methods below use the result
		// without a null check, except IsDodging.
		return(GetComponentInChildren<Animator>());
	}

	/// <summary>
	/// アニメーションの現在再生時間を正規化した値を取得
	/// </summary>
	/// <returns>
	/// アニメーションの現在再生時間
	/// </returns>
	public float GetAnimationNormalizedTime()
	{
		return(GetAnimator().GetCurrentAnimatorStateInfo(0).normalizedTime);
	}

	/// <summary>
	/// 指定されたアニメーションが再生中であるかを返す
	/// <note>
	/// DefaultレイヤーのAnimatorControllerステートに含まれるアニメーションのみが対象。
	/// </note>
	/// </summary>
	/// <returns>
	/// 再生中なら true 、そうでなければ false
	/// </returns>
	public bool IsCurrentAnimation( string iName )
	{
		return(GetAnimator().GetCurrentAnimatorStateInfo(0).IsName(iName));
	}

	public bool IsNextAnimation( string iName )
	{
		return(GetAnimator().GetNextAnimatorStateInfo(0).IsName(iName));
	}

	/// <summary>
	/// 指定されたTagを持つアニメーションが再生中であるかを返す
	/// <note>
	/// DefaultレイヤーのAnimatorControllerステートに含まれるアニメーションのみが対象。
	/// </note>
	/// </summary>
	/// <returns>
	/// 再生中なら true 、そうでなければ false
	/// </returns>
	public bool IsCurrentAnimationTag( string iTag )
	{
		return(GetAnimator().GetCurrentAnimatorStateInfo(0).IsTag(iTag));
	}

	/// <summary>
	/// 指定されたTagを持つアニメーションが再生中であるかを返す
	/// <note>
	/// DefaultレイヤーのAnimatorControllerステートに含まれるアニメーションのみが対象。
	/// </note>
	/// </summary>
	/// <returns>
	///  次に再生するアニメーションの場合 true 、そうでなければ false
	/// </returns>
	public bool IsNextAnimationTag( string iTag )
	{
		return(GetAnimator().GetNextAnimatorStateInfo(0).IsTag(iTag));
	}

	/// <summary>
	/// 現在の状態を取得
	/// </summary>
	/// <note>クラスの生成と共にステートマシンも生成される。
	/// ステートマシンが用意できている場合は現在のステートを返す。
	/// 準備が出来ていないなら、とりあえず PlayerState.NONE を返すようにしました。
	/// </note>
	/// <returns>
	/// 現在の状態
	/// </returns>
	public PlayerState GetCurrentState()
	{
		// All three state getters return NONE until SetUpFSM has created the machine.
		return(mFSM != null ? mFSM.GetCurrentState() : PlayerState.NONE);
	}
	
	/// <summary>
	/// 以前の状態を取得
	/// </summary>
	/// <note>クラスの生成と共にステートマシンも生成される。
	/// ステートマシンが用意できている場合は、以前のステートを返す。
	/// 準備が出来ていないなら、とりあえず PlayerState.NONE を返すようにしました。
	/// </note>
	/// <returns>
	/// 以前の状態
	/// </returns>
	public PlayerState GetPreviousState()
	{
		return(mFSM != null ? mFSM.GetPreviousState() : PlayerState.NONE);
	}

	/// <summary>
	/// リクエストされた状態を取得
	/// </summary>
	/// <note>クラスの生成と共にステートマシンも生成される。
	/// ステートマシンが用意できている場合は、予約されるステートを返す。
	/// 準備が出来ていないなら、とりあえず PlayerState.NONE を返すようにしました。
	/// </note>
	/// <returns>
	/// リクエストされた状態
	/// </returns>
	public PlayerState GetRequestState()
	{
		return(mFSM != null ? mFSM.GetRequestState() : PlayerState.NONE);
	}

	/// <summary>
	/// 状態を遷移
	/// </summary>
	/// <param name="iState">
	/// 遷移する状態
	/// </param>
	/// <returns>
	///  常に true。
	/// </returns>
	public bool ChangeState(PlayerState iState)
	{
		// Always reports true, even when the guarded overload refuses the change; use the
		// two-argument form to learn the outcome.
		ChangeState(iState, false);
		return(true);
	}
	
	/// <summary>
	/// 状態を遷移
	/// </summary>
	/// <param name="iState">
	/// 遷移する状態
	/// </param>
	/// <returns>
	///  状態を遷移する事が出来たなら、ｔｒｕｅ。それ以外なら ｆａｌｓｅ。
	/// </returns>
	public bool ChangeState( PlayerState iState, bool iIsForce )
	{
		// Guards are grouped by target state and run before iIsForce is looked at, so a forced
		// request is refused in the same cases as an unforced one. KNOCKBACK is refused during
		// FREEFALL, LINE_BREAK and DEAD.
		if (iState == PlayerState.KNOCKBACK)
		{
			if (GetCurrentState() == PlayerState.FREEFALL)				{ return(false); }		// 落下中。
			if (GetCurrentState() == PlayerState.LINE_BREAK)			{ return(false); }		// ロープが切れている。
			if (GetCurrentState() == PlayerState.DEAD)					{ return(false); }		// しんだ。
		}

		// STAN is the most guarded target. It is refused while the current or requested state is a
		// knockback, fall, line break, death, knockdown or slip, and also while the player is
		// already stunned or jumping.
		if (iState == PlayerState.STAN)
		{
			if (GetCurrentState() == PlayerState.KNOCKBACK)				{ return(false); }		// ノックバック中。
			if (GetRequestState() == PlayerState.KNOCKBACK)				{ return(false); }		// ノックバック中。
			if (GetCurrentState() == PlayerState.FREEFALL)				{ return(false); }		// 落下中。
			if (GetRequestState() == PlayerState.FREEFALL)				{ return(false); }		// 落下中。
			if (GetCurrentState() == PlayerState.LINE_BREAK)			{ return(false); }		// ロープが切れている。
			if (GetRequestState() == PlayerState.LINE_BREAK)			{ return(false); }		// ロープが切れている。
			if (GetCurrentState() == PlayerState.DEAD)					{ return(false); }		// 死亡。
			if (GetRequestState() == PlayerState.DEAD)					{ return(false); }		// 死亡。
			if (GetCurrentState() == PlayerState.STAN)					{ return(false); }		// スタン中。
			if (GetCurrentState() == PlayerState.KNOCKDOWN)				{ return(false); }		// ノックダウン中。
			if (GetRequestState() == PlayerState.KNOCKDOWN)				{ return(false); }		// ノックダウン中。
			if (GetCurrentState() == PlayerState.JUMP)					{ return(false); }
			if (GetCurrentState() == PlayerState.SLIP)					{ return(false); }
			if (GetRequestState() == PlayerState.SLIP)					{ return(false); }
		}

		if (iState == PlayerState.FREEFALL)
		{
			if (GetCurrentState() == PlayerState.DEAD)					{ return(false); }		// 死亡。
			if (GetCurrentState() == PlayerState.LINE_BREAK)			{ return(false); }		// ロープが切れている。
			if (GetCurrentState() == PlayerState.GOAL)					{ return(false); }		// ゴール
		}

		if (iState == PlayerState.LINE_BREAK)
		{
			if (GetCurrentState() == PlayerState.DEAD)					{ return(false); }		// 死亡。
			if (GetCurrentState() == PlayerState.FREEFALL)				{ return(false); }		// 落下中。
			if (GetCurrentState() == PlayerState.GOAL)					{ return(false); }		// ゴール
		}

		if (iState == PlayerState.SLIP)
		{
			if (GetCurrentState() == PlayerState.DEAD)					{ return(false); }		// 死亡。
			if (GetCurrentState() == PlayerState.FREEFALL)				{ return(false); }		// 落下中。
			if (GetCurrentState() == PlayerState.GOAL)					{ return(false); }		// ゴール
			if (GetCurrentState() == PlayerState.KNOCKDOWN)				{ return(false); }		// ノックダウン
			if (GetCurrentState() == PlayerState.KNOCKBACK)				{ return(false); }		// ノックバック
		}

		// Reached only after the guards pass; mFSM must exist by then, so SetUp has to run first.
		return(mFSM.ChangeState(iState, iIsForce));
	}

	/// <summary>
	/// 着地エフェクトを生成
	/// </summary>
	/// <param name='iWall'>
	/// 壁
	/// </param>
	/// <param name='iQuality'>
	/// クオリティ
	/// </param>
	public void CreateLandEffect( Wall iWall, RingGaugeArea iQuality )
	{
		ST_Resources		resources = ST_Singleton<ST_Resources>.GetInstance();
		ST_SceneManager		sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		Transform			leftToes = GetAnimator().GetBoneTransform(HumanBodyBones.LeftToes);
		Transform			rightToes = GetAnimator().GetBoneTransform(HumanBodyBones.RightToes);

		// Special jumps use effect prefab 999 and others use the wall's EffectID, formatted to
		// three digits, so EffectID 5 loads LandEffects/LandEffect_005. mJumpQueue must be set.
		int					id = mJumpQueue.IsSpecial() ? 999 : iWall.EffectID;
		string				pathName = string.Format("LandEffects/LandEffect_{0:000}", id);
		Transform			original = resources.Get<Transform>(pathName);

		// Starts at the midpoint of the two toe bones, then projects onto the wall with the same
		// +z ray as LoadLandingWall; without a wall hit the toe midpoint is used.
		Vector3				position = Vector3.Lerp(leftToes.position, rightToes.position, 0.5f);
		Vector3				DIR = Vector3.forward * -100.0f;
		Vector3				origin = position + DIR;
		LayerMask			layer = ST_Unity.GetLayerMask(Layer.WALL);
		Ray					ray = new Ray(origin, Vector3.forward);
		RaycastHit			hit;

		if (Physics.Raycast(ray, out hit, float.PositiveInfinity, layer))
		{
			position = hit.point;
		}
		
		Transform			effect = sceneManager.Instantiate<Transform>(original, position, Quaternion.identity);
		// Each landing effect instance is destroyed 3 seconds after it spawns.
		Destroy(effect.gameObject, 3.0f);
		original = null;
	}

	/// <summary>
	/// エフェクトを追加
	/// </summary>
	/// <param name='iID'>
	/// IDのデータベースは、EffectOption.csに存在します。
	/// </param>
	/// <param name='iIsUnique'>
	/// ユニーク;によってisuniqueを管理
	///	TRUE：すでにエフェクトが追加されていたら追加せず、既存のエフェクトの参照を返す。
	///	FALSE：既存のエフェクトがあろうと無かろうと、新規のエフェクトを生成して返す。
	/// </param>
	public PlayerEffectController AddEffect( int iID, bool iIsUnique )
	{
		// IDs of 0 or below create no effect and return null.
		if (iID <= 0)												{ return(null); }

		if(mEffects.ContainsKey(iID))
		{
			// With iIsUnique, an existing live entry is returned as it is.
			if(iIsUnique &&	mEffects[iID] != null)					{ return(mEffects[iID]); }

			// Otherwise a new component is added and replaces the dictionary entry; the older
			// component stays on the GameObject but is no longer tracked.
			PlayerEffectController	effectController = gameObject.AddComponent<PlayerEffectController>();
			effectController.CreateEffect(iID);
			mEffects[iID]=effectController;
		} else
		{
			PlayerEffectController	effectController = gameObject.AddComponent<PlayerEffectController>();
			effectController.CreateEffect(iID);
			mEffects.Add(iID, effectController);
		}

		return(mEffects[iID]);
	}

	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update()
	{
		// Each frame, nothing runs during a scene change, outside the CLIMB_DOWN scene, or while
		// paused. The state machine updates before the rope drain and the death checks.
		ST_SceneManager		sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ClimbDownManager	climbDownManager = ST_Singleton<ClimbDownManager>.GetInstance();

		// シーン遷移中。
		if (sceneManager.IsChangeScene())					{ return; }

		// ゲームシーンじゃない
		if (!sceneManager.IsCurrentScene(Scene.CLIMB_DOWN))	{ return; }

		// ポーズ中
		if (climbDownManager.isPause)						{ return; }

		if (mFSM != null) { mFSM.Update(); }

		// チュートリアルで、ゲームスタートしていなかったら、この先なーしにしちゃいます。
		if(ST_Singleton<TutorialManager>.GetInstance().IsFinish(TutorialPhase.MAIN1))
		if (!climbDownManager.isPlaying)					{ return; }

		// チュートリアルじゃないか、いーりゅっつなら、予定の処理をします。
		if (climbDownManager.isPlaying)
		if (climbDownManager.GetCurrentState() != GameState.ACCIDENT)
		{
			// The rope drains only while the game is playing and not in the ACCIDENT state: 1.2
			// per second at a 0.02 s frame adds 0.024. The nested ifs above end the frame when
			// MAIN1 is finished and play has not started; during the tutorial the frame goes on.
			AddRopeDamage(mRopeDamagePerSecond * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime(), false);
		}

		// ジャンプキューの数
		GetAnimator().SetInteger("JumpQueueCount", climbDownManager.jumpController.GetJumpQueueCount());

		// 星
		if (mFeverLight != null)
		{
			ParticleSystem[]		particleSystems = mFeverLight.GetComponentsInChildren<ParticleSystem>();
			if (particleSystems != null && particleSystems.Length > 0)
			{
				float		specialRate = 0.0f;
				if (!IsDead() && climbDownManager.jumpController.IsSpecialMode())
				{
					specialRate = climbDownManager.jumpController.GetSpecialModeRate();
					foreach(ParticleSystem particleSystem in particleSystems)
					{
						// Star emission follows the square of the special-mode rate: a rate of 0.5
						// gives 70 × 0.25 = 17.5. When the player is dead or out of special mode,
						// emission is 0.
						particleSystem.emissionRate = 70.0f * (specialRate * specialRate);	// なめらかに変化させるため２乗をかける。
					}
				} else
				{
					foreach(ParticleSystem particleSystem in particleSystems)
					{
						particleSystem.emissionRate = 0.0f;
					}
				}
			}
		}

		// A broken rope takes priority, requesting LINE_BREAK; any other death requests FREEFALL.
		// ChangeState refuses both once the player is in DEAD or GOAL.
		if (IsRopeBreak())										{ ChangeState(PlayerState.LINE_BREAK, false); }
		else if (IsDead())										{ ChangeState(PlayerState.FREEFALL, false); }
	}

	void LateUpdate()
	{
		// Uses the same scene guards as Update but has no pause check. The state machine's
		// LateUpdate runs first, then conditions, knockback and the landed wall's power-down
		// effect.
		ST_SceneManager		sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ClimbDownManager	climbDownManager = ST_Singleton<ClimbDownManager>.GetInstance();

		// シーン遷移中。
		if (sceneManager.IsChangeScene())					{ return; }

		// ゲームシーンじゃない
		if (!sceneManager.IsCurrentScene(Scene.CLIMB_DOWN))	{ return; }

		if (mFSM != null) { mFSM.LateUpdate(); }

		// チュートリアルで、ゲームスタートしていなかったら、この先なーしにしちゃいます。
		if(ST_Singleton<TutorialManager>.GetInstance().IsFinish(TutorialPhase.MAIN1))
		if (!climbDownManager.isPlaying)					{ return; }

		// Conditions are handled in list order: each Damage is applied and its effect shown until
		// it finishes, then removed; each Stan is counted down with this frame's delta time.
		if (mConditions != null && mConditions.Count > 0)
		{
			for (int cnt=0; cnt<mConditions.Count; cnt++)
			{
				Condition		condition = mConditions[cnt];

				Damage			damage = condition as Damage;
				if (damage != null)
				{
					// Damage.Do is called in its one-argument form, which MonsterDamage overrides
					// to apply the monster resist.
					if(damage.IsFinish() == false)	{ damage.Do(this); AddEffect(damage.GetEffectID(), true); }		// モンスターで出した特殊なギミックのダメージです。

					if (damage.IsFinish())
					{
						mConditions.RemoveAt(cnt);
					}
				}

				Stan			stan = condition as Stan;
				if (stan != null)
				{
					// Death cancels a stun at once and clears mStan; otherwise an unfinished stun
					// becomes mStan and is advanced.
					if (IsDead())
					{
						// 死んでいるならスタン取り消し。
						mConditions.RemoveAt(cnt);
						mStan = null;
					} else
					{
						if(stan.IsFinish() == false)
						{
							// まだ終わってないなら継続させる。
							mStan = stan;
							stan.Do(this, ST_Singleton<ST_Time>.GetInstance().GetDeltaTime());
						}
					}

					// A finished stun requests LANDING, is removed from the list and clears mStan.
					if (stan.IsFinish())
					{
						ChangeState(PlayerState.LANDING);
						mConditions.RemoveAt(cnt);
						mStan = null;
					}
				}
			}
		}

		if (mKnockback != null)
		{
			// A pending knockback keeps requesting KNOCKBACK each frame until it reports IsFinish;
			// ChangeState may refuse it, for example during FREEFALL.
			if (mKnockback.IsFinish())			{ mKnockback = null;							}					// 終了
			else if (GetCurrentState() != PlayerState.KNOCKBACK && GetRequestState() != PlayerState.KNOCKBACK)	{ ChangeState(PlayerState.KNOCKBACK); }
		}

		if(mLandedWall != null)		// 着地した壁。
		{
			// The landed wall must carry a WallCondition. While its wall has a PowerDownRate above
			// 0, effect 6 is fetched as unique and its Duration is reset to 0.1 every frame.
			WallCondition wallCondition = mLandedWall.GetComponent<WallCondition>();
			if(wallCondition.GetWall().PowerDownRate > 0.0f)
			{
				PlayerEffectController Controller=AddEffect(6,true);			// プレーヤーパワーダウンエフェクト。
				Controller.Duration=0.1f;
			}
		}
	}

	void FixedUpdate()
	{
		// On each fixed step the state machine advances even outside the game scene or while
		// paused; only a scene change stops it.
		ST_SceneManager		sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ClimbDownManager	climbDownManager = ST_Singleton<ClimbDownManager>.GetInstance();

		// シーン遷移中。
		if (sceneManager.IsChangeScene())												{ return; }

		if (mFSM != null) { mFSM.FixedUpdate(); }

		// ジャンプ中
		if (GetCurrentState() == PlayerState.JUMP || GetCurrentState() == PlayerState.KNOCKBACK)
		{
			if (rigidbody != null && rigidbody.isKinematic == false)
			{
				// Wind acts only in JUMP or KNOCKBACK on a non-kinematic body, scaled by 1 minus
				// the wind resist: wind (5,0,0) with a resist of 0.3 adds (3.5,0,0) as
				// acceleration.
				Vector3	velocity = climbDownManager.windController.GetWindVelocity() * (1.0f - mPlayer.GetWindResist());
				rigidbody.AddForce(velocity, ForceMode.Acceleration);
			}
		}

		if (mKnockdown != null)
		{
			// The knockdown pushes once per fixed step and is dropped when it finishes or the
			// player dies.
			mKnockdown.Do(this);
			if (IsDead() || mKnockdown.IsFinish())
			{
				mKnockdown = null;
			}
		}
	}

	/// <summary>
	/// iSequenceに何回足場を越えたか指定することで飛距離の比率を返す。
	/// </summary>
	public float GetJumpRate( int iSequence )
	{
		// An iSequence of 1 or less gives 1.0, 2 gives DistanceUpRateSecond, and 3 or more gives
		// DistanceUpRateThird.
		float	rate = 1.0f;
		if (iSequence > 1)
		{
			rate = (iSequence == 2) ? mPlayer.DistanceUpRateSecond : mPlayer.DistanceUpRateThird;
		}
		return(rate);
	}

	/// <summary>
	/// 隕石が当たった時の反応。
	/// </summary>
	public bool OnHitRubble( float iForce, Vector3 iOrigin )
	{
		// A knockdown is tried first and succeeds only when a jump could start; otherwise a
		// knockback with radius 1 is applied.
		if(DoKnockdown(iForce, iOrigin))	{ return(true); }
		return(DoKnockback(iForce, iOrigin, 1.0f));
	}

	public bool DoKnockdown( float iForce, Vector3 iOrigin )
	{
		if (IsDead())			{ return(false); }		// もう死んでいるならだめです
		// The Damage animation plays before the state request, so it plays even if KNOCKDOWN is
		// refused.
		if (IsReadyJump())
		{
			GetAnimator().Play("Damage");
			if(ChangeState(PlayerState.KNOCKDOWN, true))
			{
				Knockdown	knockdown = new Knockdown(iForce, iOrigin);
				mKnockdown = knockdown;
				return(true);
			}
		}
		return(false);
	}

	public bool DoKnockback( float iForce, Vector3 iPusherPosition, float iRadius )
	{
		if (IsDead())			{ return(false); }		// もう死んでいるならだめです

		// mKnockback is stored before the state request, so LateUpdate keeps requesting KNOCKBACK
		// until it finishes, even when this change is refused. On success the jump controller is
		// reset.
		mKnockback = new Knockback(iForce, iPusherPosition, iRadius);
		if(ChangeState(PlayerState.KNOCKBACK, true))
		{
			ST_Singleton<ClimbDownManager>.GetInstance().jumpController.Reset();		// 接触状態のキューを解除。
			return(true);
		}
		return(false);
	}

	public bool DoStan( float iSeconds, float iDamage )
	{
		if (IsDead())			{ return(false); }		// もう死んでいるならだめです
		// The stun time is shortened by the player's fraction: 3 seconds with 0.2 gives 2.4. Every
		// stun joins the condition list, but mStan is filled only when it is empty; a nonzero
		// iDamage also queues an HP Damage with no duration.
		Stan		stan = new Stan(iSeconds - (iSeconds * mPlayer.GetShorsStan()));				// スタン
		if(mStan == null)		{ mStan = stan; }
		AddCondition(stan);
		if (iDamage != 0.0f)	{ AddCondition(new Damage(iDamage, DamageType.HP)); }			// モンスター接触によるダメージ
		return(true);
	}

	/// <summary>
	/// コライダー類を有効無効切替
	/// </summary>
	public void ColliderEnabled( bool iEnabled)
	{
		// Switches every collider on this object and its children.
		Collider[]	colliders = GetComponentsInChildren<Collider>();
		foreach(Collider collider in colliders)
		{
			collider.enabled = iEnabled;
		}
	}

	/// <summary>
	/// Called on both entering and staying in a collision, so a wall contact reaches the state
	/// machine on every physics step. Non-wall collisions do nothing, and the states checked below
	/// ignore walls entirely.
	/// </summary>
	private void OnHitWall( Collision collision )
	{
		// シーン遷移中。
		if (ST_Singleton<ST_SceneManager>.GetInstance().IsChangeScene())	{ return; }

		// 状態が無い
		if (GetCurrentState() == PlayerState.NONE)							{ return; }

		// ゲーム開始直後
		if (GetCurrentState() == PlayerState.GAME_START)					{ return; }

		// ロープが切れている
		if (GetCurrentState() == PlayerState.LINE_BREAK)					{ return; }

		// 落下中
		if (GetCurrentState() == PlayerState.FREEFALL)						{ return; }

		// 死んだ
		if (GetCurrentState() == PlayerState.DEAD)							{ return; }

		// ゴールした
		if (GetCurrentState() == PlayerState.GOAL)							{ return; }

		// ぶつけた対象が壁だったらトラップ発動
		if (collision.gameObject.layer == (int)Layer.WALL)
		{
			// Objects on the wall layer must carry a WallCondition. GetWall may return null, which is
			// checked before IsDeadArea.
			WallCondition		wallCondition = collision.gameObject.GetComponent<WallCondition>();

			// 進入した壁から、壁情報を保持
			mHitWall = wallCondition.GetWall();

			// 進入した壁が失敗判定の壁なら しんジャウ
			if (mHitWall != null && mHitWall.IsDeadArea)
			{
				// A dead-area wall queues lethal NG damage, which the next LateUpdate pass over
				// the conditions applies.
				Damage		damage = new Damage(GetDamageMax(), DamageType.NG);
				AddCondition(damage);
			}

			// Every accepted wall contact interrupts the state machine, whether or not the wall is
			// a dead area.
			mFSM.Interrupt(INTERRUPT_ON_HIT_WALL);
		}
	}

	void OnCollisionEnter( Collision collision )
	{
		OnHitWall(collision);
	}

	/// <summary>
	/// ぶつかってきた壁やその他の状態をチェックする。
	/// </summary>
	void OnCollisionStay(Collision collision)
	{
		OnHitWall(collision);
	}

	/// <summary>
	/// Trigger Stay をキャプチャする関数
	/// <note>
	/// コイン取得などを行う
	/// </note>
	/// </summary>
	/// <param name='iCollider'>
	/// i collider.
	/// </param>
	void OnTriggerStay( Collider iCollider )
	{
		// Collection stops once the player is dead, when there is no manager, or after the goal.
		if (IsDead())	{ return; }
		ClimbDownManager climbDownManager = ST_Singleton<ClimbDownManager>.GetInstance();

		// マネージャーが無いか、ゴール済み。
		if (climbDownManager == null || climbDownManager.isGoal)
		{
			return;
		}

		CollectableObject collectable = iCollider.GetComponent<CollectableObject>();
		if (collectable != null && !collectable.IsCollected())
		{
			// IsCollected is checked first, so a collectable that stays inside the trigger is
			// collected only once.
			collectable.Collect(this);
		}
	}
	
	/// <summary>
	/// コインの取得
	/// <note>
	/// OnTriggerStay() から呼び出されます
	/// </note>
	/// </summary>
	/// <typeparam name='T_TYPE'>
	/// The 1st type parameter.
	/// </typeparam>
	/// <param name='iItem'>
	/// i item.
	/// </param>
	public void OnCollect<T_TYPE>(T_TYPE iItem )
	{
		ClimbDownManager climbDownManager = ST_Singleton<ClimbDownManager>.GetInstance();
		if (climbDownManager == null)	{ return; }

		if (iItem != null)
		{
			// Items are dispatched by runtime type; the first match handles the item and returns,
			// and an item of any other type is ignored. Treasure and coins both show effect 7 as
			// non-unique, so each pickup adds a new effect component.
			if (iItem is Treasure)
			{
				Treasure treasure = iItem as Treasure;
				climbDownManager.AddTreasure(treasure);
				ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.TREASURE_BOX);
				AddEffect(7, false);
				return;
			}

			if (iItem is Coin)
			{
				Coin coin = iItem as Coin;
				climbDownManager.AddCoinCount(coin.GetCount());
				ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.COIN);
				AddEffect(7, false);
				return;
			}

			if (iItem is Aid)
			{
				Aid aid = iItem as Aid;
				// Healing is queued as negative HP damage, applied on the next LateUpdate and
				// clamped at 0 by SetDamage.
				var damage = new Damage(-aid.GetHealthRecovery(), DamageType.HP);
				AddCondition(damage);
				AddEffect(9, false);
				ST_Singleton<ClimbDownManager>.GetInstance().AddAidCount(1);
				ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.RECOVERY);
				return;
			}

		}
	}

	public void Respawn()
	{
		// Runs the whole SetUp again with the stored player, which resets damage, counters and
		// conditions and instantiates a new fever light and trail, then forces the Idle animation.
		SetUp(mPlayer);
		GetAnimator().Play("Idle");
	}

	/// <summary>
	/// 初期設定
	/// </summary>
	public void SetUp( Player iPlayer )
	{
		// Needs a current stage from Stages and mGetArea set beforehand. Limits and counters are
		// loaded first, PlayerBuilder.TryBuild runs before the hips bone is looked up, and
		// SetUpFSM comes last.
		Stage			stage = ST_Singleton<Stages>.GetInstance().GetCurrent();
		mPlayer = iPlayer;											// プレーヤーのデータ
		mJumpDistMax = mPlayer.GetStatus(StatusType.JUMP_DISTANCE).GetValue();	// 最大安全移動距離
		mDamageMax = mPlayer.GetStatus(StatusType.HEALTH).GetValue();	// 最大体力
		mFootGrip = mPlayer.GetStatus(StatusType.FOOT_GRIP).GetValue();	// 着地時のがんばり
		mRopeDamageMax = mPlayer.GetStatus(StatusType.ROPE_TOUGHNESS).GetValue();	// 最大耐久度
		mRopeDamagePerSecond = stage.RopeDamagePerSecond + mPlayer.RopeDamagePerSecond;	// ロープの減りスピード
		// The rope drain is the stage rate plus the player rate, reduced by the recovery fraction:
		// (1.0 + 0.5) × (1 − 0.2) = 1.2 per second.
		mRopeDamagePerSecond = mRopeDamagePerSecond - (mRopeDamagePerSecond * mPlayer.GetRopeRecovery());	// ロープの減りスピード係数
		mRopeDamageMiss = mPlayer.RopeDamageOnMiss;					// Missした時のロープダメージ
		mRopeReparation = mPlayer.RopeReparationOnPerfect;			// Perfectした時のロープ修復値

		mDamage = 0.0f;												// いまのダメージ
		mRopeDamage = 0.0f;											// いまのロープダメージ

		// New collections drop any conditions or tracked effects from a previous run.
		mConditions = new List<Condition>();
		mEffects = new Dictionary<int, PlayerEffectController>();

		PlayerBuilder		playerBuilder = GetComponent<PlayerBuilder>();
		if (!playerBuilder)		{ playerBuilder = gameObject.AddComponent<PlayerBuilder>(); }
		playerBuilder.TryBuild(iPlayer);

		ST_Resources		resources = ST_Singleton<ST_Resources>.GetInstance();
		ST_SceneManager		sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();

		// 星
		Transform			original = resources.Get<Transform>("Objects/FeverLight");
		mFeverLight = sceneManager.Instantiate<Transform>(original);
		// The fever light is parented to the hips bone at zero offset and starts with zero
		// emission; Update raises it in special mode.
		Transform			hips = GetAnimator().GetBoneTransform(HumanBodyBones.Hips);
		mFeverLight.parent = hips;
		mFeverLight.localPosition = Vector3.zero;
		mFeverLight.localRotation = Quaternion.identity;
		
		ParticleSystem[]	particleSystems = mFeverLight.GetComponentsInChildren<ParticleSystem>();
		if (particleSystems != null && particleSystems.Length > 0)
		{
			foreach(ParticleSystem particleSystem in particleSystems)
			{
				if (particleSystem != null)
				{
					particleSystem.emissionRate = 0.0f;
				}
			}
		}

		// ジャンプトレイル
		original = resources.Get<Transform>("Objects/JumpTrail");
		Transform	trail = sceneManager.Instantiate<Transform>(original);
		trail.parent = transform;
		trail.localPosition = Vector3.zero;
		trail.localRotation = Quaternion.identity;
		// The jump trail is a child of the player and is switched on and off by SetVisibleTrail.
		mJumpTrail = trail.gameObject;
		original = null;

		mJumpCount = 0;
		mJumpCountSpecial = 0;

		// ゲットエリアの設定
		mGetArea.radius = iPlayer.GetCoinAreaSize();

		// 負け設定いれいれ。
		mFailed = DamageType.NONE;

		// ステートマシン
		SetUpFSM();
	}

	void OnDestroy()
	{
		// The rope locators handed in through the setters are destroyed together with the player.
		ST_Unity.DestroyGameObject(ref mRopeLocatorStart);
		ST_Unity.DestroyGameObject(ref mRopeLocatorEnd);
	}

	private void SetUpFSM()
	{
		//  ここで一斉にステートを登録
		mFSM = new ST_FSM<PlayerState, PlayerController>().Initialize(this);
		// One state object is registered per PlayerState value; then a change to NONE is requested
		// without force.
		mFSM.AddState(PlayerState.NONE,    new PlayerState_None());
		mFSM.AddState(PlayerState.GAME_START,  new PlayerState_GameStart());
		mFSM.AddState(PlayerState.IDLE,    new PlayerState_Idle());
		mFSM.AddState(PlayerState.JUMP,    new PlayerState_Jump());
		mFSM.AddState(PlayerState.LANDING, new PlayerState_Landing());
		mFSM.AddState(PlayerState.LANDED,  new PlayerState_Landed());
		mFSM.AddState(PlayerState.SLIP,    new PlayerState_Slip());
		mFSM.AddState(PlayerState.KNOCKBACK, new PlayerState_Knockback());
		mFSM.AddState(PlayerState.KNOCKDOWN, new PlayerState_Knockdown());
		mFSM.AddState(PlayerState.STAN,    new PlayerState_Stan());
		mFSM.AddState(PlayerState.DODGE,   new PlayerState_Dodge());
		mFSM.AddState(PlayerState.LINE_BREAK, new PlayerState_LineBreak());
		mFSM.AddState(PlayerState.FREEFALL, new PlayerState_FreeFall());
		mFSM.AddState(PlayerState.DEAD,    new PlayerState_Dead());
		mFSM.AddState(PlayerState.GOAL,    new PlayerState_Goal());


		// リセット
		mFSM.ChangeState(PlayerState.NONE, false);
	}

	/// <summary>
	/// プレーヤーなどの処理をするとすごーく見にくくなるクラスを切り離す
	/// </summary>
	public class Condition
	{
		/// <summary>
		/// Empty base class so Damage and Stan can share the condition list; LateUpdate tells them
		/// apart again with as-casts.
		/// </summary>
		public Condition() {}
	}

	/// <summary>
	/// ダメージ
	/// </summary>
	public class Damage : Condition
	{
		/// <summary>
		/// mDamage is a total when mDuration is 0 and a per-second rate when mDuration is positive.
		/// mEffectID stays 0 unless set, and AddEffect ignores 0.
		/// </summary>
		private float		mDamage;				// ダメージ
		private float		mDuration;				// 持続時間
		private bool		mIsFinish;				// 終了したか
		private int			mEffectID;
		private DamageType	mDamageType;			// 引数により、失敗理由を区別

		public Damage( float iDamage, DamageType iDamageType )
		{
			mDamage = iDamage;
			mDamageType = iDamageType;
			mDuration = 0.0f;
			mIsFinish = false;
		}

		public Damage( float iDamage, float iDuration, DamageType iDamageType )
		{
			mDamage = iDamage;
			mDamageType = iDamageType;
			mDuration = iDuration;
			mIsFinish = false;
		}

		public void SetEffectID(int iID){
			mEffectID = iID;
		}

		public int GetEffectID(){
			return(mEffectID);
		}


		/// <summary>
		/// ダメージが終了したか
		/// </summary>
		/// <returns>
		/// ダメージが終わったら true を返します。
		/// </returns>
		public bool IsFinish() { return(mIsFinish); }

		/// <summary>
		/// 処理する
		/// </summary>
		/// <param name='iPlayer'>
		/// 与えるプレーヤー
		/// </param>
		/// <returns>
		/// 死んだなら、true。それ以外なら false。
		/// </returns>
		public virtual bool Do( PlayerController iPlayer ) { return(Do(iPlayer, 0.0f)); }
		public virtual bool Do( PlayerController iPlayer, float iDeltaTime ) { return(Do(iPlayer, iDeltaTime, false)); }
		public virtual bool Do( PlayerController iPlayer, float iDeltaTime, bool iIsMonster)
		{
			bool	isDead = false;
			if (!mIsFinish)
			{
				// Timed damage of 10 per second for 2 seconds at 0.5 s steps makes four calls of 5
				// each and finishes when mDuration reaches 0. Instant damage applies the whole
				// amount once and finishes.
				if (mDuration > 0.0f)
				{
					isDead = iPlayer.AddDamage(mDamage * iDeltaTime, iIsMonster, mDamageType);
					mDuration -= iDeltaTime;
					if (mDuration <= 0.0f) { mIsFinish = true; }
				} else
				{
					mIsFinish = true;
					isDead = iPlayer.AddDamage(mDamage, iIsMonster, mDamageType);
				}
			}
			return(isDead);
		}
	}

	/// <summary>
	/// モンスターからの攻撃で受けるダメージ
	/// </summary>
	public class MonsterDamage : Damage
	{
		/// <summary>
		/// Only the one-argument Do sets the monster flag; calls with an explicit delta time go
		/// through the base chain with the flag false.
		/// </summary>
		public MonsterDamage( float iDamage ) : base(iDamage, DamageType.HP) {}

		public override bool Do( PlayerController iPlayer ) { return(base.Do(iPlayer, 0.0f, true)); }
	}

	/// <summary>
	/// ノックバック
	/// </summary>
	public class Knockback : Condition
	{
		private float		mForce;				// かかる力
		private Vector3		mPusherPosition;	// 押し付ける側の位置
		private float		mRadius;			// 有効距離
		private bool		mIsFinish;			// 終了したか

		public Knockback( float iForce, Vector3 iPusherPosition, float iRadius )
		{
			mForce = iForce;
			mPusherPosition = iPusherPosition;
			mRadius = iRadius;
			mIsFinish = false;
		}

		/// <summary>
		/// ノックバックが終了したか
		/// </summary>
		/// <returns>
		/// ノックバックが終わったら true を返します。
		/// </returns>
		public bool IsFinish() { return(mIsFinish); }


		/**
		 *	@param[in]	iRigidbody
		 *	@return		与えた速度を返す
		 */
		public Vector3 Do( Rigidbody iRigidbody )
		{
			iRigidbody.velocity = Vector3.zero;

			// The push direction ignores height, because the pusher's y is moved to the body's y.
			// The falloff distance ignores depth, because the body's z is moved to the pusher's z.
			Vector3		pusher = mPusherPosition;
			pusher.y = iRigidbody.position.y;
			Vector3		DIR = (iRigidbody.position - pusher).normalized;
			float		rate;
			Vector3		myPos = iRigidbody.position;
			myPos.z = mPusherPosition.z;

			// Falloff is linear in distance: 0.5 units away with radius 1 gives a rate of 0.5, so
			// a force of 10 becomes 5 along the push direction. At or beyond the radius the rate
			// is 0.
			rate = 1.0f - Mathf.Clamp01((myPos - mPusherPosition).magnitude / mRadius);

			Vector3		velocity = DIR * (mForce * rate);
			velocity.z = -10.0f;
			// Depth speed is always -10. Because the push direction has no y part, vertical speed
			// is 0 before the clamp and ends at -5.
			velocity.y = Mathf.Clamp(velocity.y, -10.0f, -5.0f);

			iRigidbody.velocity = velocity;
			CameraController	cameraController = ST_Singleton<ClimbDownManager>.GetInstance().cameraController;
			// 落石当たったときのカメラ。カメラだけ。
			cameraController.Quake(QuakeType.RANDOM, velocity * 0.1f, rate * rate);

			// One call applies the whole knockback and marks it finished; the camera quake scales
			// with the rate squared, 0.25 for a rate of 0.5.
			mIsFinish = true;

			return(velocity);
		}
	}

	/// <summary>
	/// スタン
	/// </summary>
	public class Stan : Condition
	{
		private float		mSeconds;
		private bool		mIsFinish;
		private PlayerEffectController	mEffect;

		public Stan( float iStanTime )
		{
			mSeconds = iStanTime;
			mIsFinish = false;
		}

		/// <summary>
		/// 実行
		/// </summary>
		/// <param name='iPlayer'>
		/// 与えるプレーヤー
		/// </param>
		/// <param name='iDeltaTime'>
		/// 処理するフレームの間隔
		/// </param>
		public void Do( PlayerController iPlayer, float iDeltaTime )
		{
			// Counts down by the given delta time, and the first call after the time runs out sets
			// the effect's Duration to 0 and finishes. 0.05 s at 0.02 s steps takes three
			// countdown calls and finishes on the fourth.
			if (mSeconds > 0.0f)
			{
				if(mEffect==null)mEffect=iPlayer.AddEffect(10,true);
				mEffect.Duration=1f;			// 動いていないと消える仕様なので、動かし続ける。

				if (iPlayer.GetCurrentState() != PlayerState.STAN)
				{
					// STAN is requested with force, but ChangeState's STAN guards still apply, so
					// the countdown keeps running while they refuse it, for example during JUMP.
					iPlayer.ChangeState(PlayerState.STAN, true);
				}
				mSeconds -= iDeltaTime;
			} else
			{
				if(mEffect!=null)mEffect.Duration=0f;
				mIsFinish = true;
			}
		}

		/// <summary>
		/// スタンする時間を取得
		/// </summary>
		/// <returns>
		/// スタンする時間
		/// </returns>
		public float GetSeconds()
		{
			return(mSeconds);
		}

		/// <summary>
		/// 実行が終了したか
		/// </summary>
		/// <returns>
		/// 実行が終わったら true を返します。
		/// </returns>
		public bool IsFinish() { return(mIsFinish); }
	}

	/// <summary>
	/// ノックダウン
	/// </summary>
	public class Knockdown : Condition
	{
		private float		mForce;				// かかる力
		private Vector3		mOrigen;			// 発生地点
		private bool		mIsFinish;			// 終了したか

		public Knockdown( float iForce, Vector3 iOrigin )
		{
			mForce = iForce;
			mOrigen = iOrigin;
			mIsFinish = false;
		}

		/// <summary>
		/// ノックダウンが終了したか
		/// </summary>
		/// <returns>
		/// ノックダウンが終わったら true を返します。
		/// </returns>
		public bool IsFinish() { return(mIsFinish); }

		public Vector3 Do( PlayerController iPlayer )
		{
			// Pushes away from the origin, depth included, by adding the velocity change directly
			// plus 0.1 along +z on each call, and records the push as the jump speed.
			Vector3	DIR = (iPlayer.rigidbody.position - mOrigen).normalized;
			Vector3 myPos = iPlayer.rigidbody.position;
			myPos.z = mOrigen.z;

			Vector3	velocity = DIR * mForce;
			// The force halves on each call and the knockdown ends once it drops below 0.1: a
			// force of 1 pushes with 1, 0.5, 0.25 and 0.125, then finishes.
			mForce = mForce * 0.5f;
			iPlayer.rigidbody.AddForce(velocity, ForceMode.VelocityChange);			// 進む方向
			iPlayer.rigidbody.AddForce(Vector3.forward * 0.1f, ForceMode.VelocityChange);		// 進まなかった時用のトリック
			iPlayer.SetJumpSpeed(velocity);

			if (mForce < 0.1) {
				mIsFinish = true;
			}
			return(velocity);
		}
	}
}
