/*
 * Holds the state objects that give an STEZ_Button its look: a shared base that tints the button,
 * and the usually, hold, decision and disable states that the button registers in Awake. The
 * usually and hold states work out a per-second scale velocity on Enter from the scale constants
 * and their durations. Each Update then moves the transform's local scale by the elapsed
 * wall-clock time until it passes the target, and snaps it there. Scale changes only when
 * IsAutoFeedback is set, and colour is left alone when IsDisableColor is set.
 */
using UnityEngine;

/// <summary>
/// STEZ_Button専用状態
/// </summary>
public class STEZ_ButtonStateBase : STEZ_UIStateBase<STEZ_Button> {

	/// <summary>
	/// Prefers an STEZ_Color on the button so that every child button, text and reflector is
	/// tinted; without one only the UIButton is tinted, and its own alpha is kept so just the RGB
	/// changes.
	/// </summary>
	public void SetRGB( Color iColor ) {
		STEZ_Color lColor = GetThis().GetComponent<STEZ_Color>();
		if( lColor != null ) {
			lColor.SetRGB( iColor );
		} else {
			UIButton lButton = GetThis().GetComponent<UIButton>();
			if( lButton != null ) {
				iColor.a = lButton.color.a;
				lButton.SetColor( iColor );
			}
		}
	}

}

/// <summary>
/// STEZ_Button通常時状態
/// </summary>
public class STEZ_ButtonState_Usually : STEZ_ButtonStateBase {

	bool mIsEnabled;
	Transform mTransform;
	Vector3 mScale;
	Vector3 mVelocity;
	bool mIsFinish;
	System.DateTime mUpdateTime;


	/// <summary>
	/// 状態開始
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <see cref="STEZ_UIStateBase.Enter()">状態開始</see>
	public override void Enter() {

		base.Enter();

		mIsEnabled = GetThis().IsAutoFeedback;
		mTransform = GetThis().transform;
		// Starts from the current scale, not from HOLD_SCALE, so a press released midway grows
		// back from wherever it stopped; the velocity is (1.0 - 0.8) / (1/30) = 6 per second on x
		// and y and 0 on z.
		mScale = mTransform.localScale;
		// １秒あたりの増減値を計算
		mVelocity = ( STEZ_Button.USUALLY_SCALE - STEZ_Button.HOLD_SCALE ) / STEZ_Button.USUALLY_SECONDS;
		mIsFinish = false;
		mUpdateTime = System.DateTime.Now;
	}

	/// <summary>
	/// 更新
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <see cref="ST.EZ.STEZ_UIStateBase.Update()">更新</see>
	public override void Update() {

		base.Update();

		// Colour is written every frame, so a repeating button keeps the hold colour even after it
		// falls back to this state.
		if( ! GetThis().IsDisableColor ) {
			if( GetThis().IsRepeating() ) {
				SetRGB( STEZ_Button.HOLD_COLOR );
			} else {
				SetRGB( STEZ_Button.USUALLY_COLOR );
			}
		}

		if( ! mIsEnabled ) {
			return;
		}

		// リセット済み
		if( mIsFinish ) {
			return;
		}

		// 更新フレームの時間を取得
		System.DateTime lNow = System.DateTime.Now;
		// Uses differences of DateTime.Now rather than Unity frame time, so the animation runs in
		// real time whatever the time scale is.
		System.TimeSpan lSpan = lNow - mUpdateTime;

		// 拡縮値を取得
		mScale += mVelocity * (float)lSpan.TotalSeconds;

		// リセット判定
		mIsFinish = true;
		// The animation counts as finished unless some moving axis is still short of the target; z
		// has zero velocity and never blocks. Example: starting from 0.8 at 6 per second, after
		// 0.02 s the scale is 0.92 and keeps going; after another 0.02 s it reaches 1.04, which
		// has passed 1.0, so it finishes.
		if( mVelocity.x > 0.0f && mScale.x < STEZ_Button.USUALLY_SCALE.x || mVelocity.x < 0.0f && mScale.x > STEZ_Button.USUALLY_SCALE.x ) {
			mIsFinish = false;
		}
		if( mVelocity.y > 0.0f && mScale.y < STEZ_Button.USUALLY_SCALE.y || mVelocity.y < 0.0f && mScale.y > STEZ_Button.USUALLY_SCALE.y ) {
			mIsFinish = false;
		}
		if( mVelocity.z > 0.0f && mScale.z < STEZ_Button.USUALLY_SCALE.z || mVelocity.z < 0.0f && mScale.z > STEZ_Button.USUALLY_SCALE.z ) {
			mIsFinish = false;
		}

		// 拡縮値を設定
		if( mIsFinish ) {
			// Snapping to the exact target hides any overshoot, such as the 1.04 in the example
			// above.
			mTransform.localScale = STEZ_Button.USUALLY_SCALE;
		} else {
			mTransform.localScale = mScale;
		}

		// 返還用に保存
		mUpdateTime = lNow;
	}

}

/// <summary>
/// STEZ_Button押下時状態
/// </summary>
public class STEZ_ButtonState_Hold : STEZ_ButtonStateBase {

	bool mIsEnabled;
	Transform mTransform;
	Vector3 mScale;
	Vector3 mVelocity;
	bool mIsFinish;
	System.DateTime mUpdateTime;

	/// <summary>
	/// 状態開始
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <see cref="STEZ_UIStateBase.Enter()">状態開始</see>
	public override void Enter() {

		base.Enter();

		// 押下日時を設定
		GetThis().SetPress( System.DateTime.Now );
		// SetPress, called just before this line, records the press time used to time the
		// long-press repeat, but it keeps the old time once a repeat has started.
		if( ! GetThis().IsDisableColor ) {
			SetRGB( STEZ_Button.HOLD_COLOR );
		}

		mIsEnabled = GetThis().IsAutoFeedback;
		mTransform = GetThis().transform;
		mScale = mTransform.localScale;
		// １秒あたりの増減値を計算
		mVelocity = ( STEZ_Button.HOLD_SCALE - STEZ_Button.USUALLY_SCALE ) / STEZ_Button.HOLD_SECONDS;
		// Here the velocity is (0.8 - 1.0) / (1/15) = -3 per second, so shrinking the whole 0.2
		// takes about 0.067 s.
		mIsFinish = false;
		mUpdateTime = System.DateTime.Now;
	}

	/// <summary>
	/// 更新
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <see cref="ST.EZ.STEZ_UIStateBase.Update()">更新</see>
	public override void Update() {

		base.Update();

		if( ! mIsEnabled ) {
			return;
		}

		// リセット済み
		if( mIsFinish ) {
			return;
		}

		// 更新フレームの時間を取得
		System.DateTime lNow = System.DateTime.Now;
		System.TimeSpan lSpan = lNow - mUpdateTime;

		// 拡縮値を取得
		mScale += mVelocity * (float)lSpan.TotalSeconds;

		// リセット判定
		mIsFinish = true;
		// Same finishing test as the usually state, but aimed at HOLD_SCALE, so a negative
		// velocity finishes once the scale drops below 0.8.
		if( mVelocity.x > 0.0f && mScale.x < STEZ_Button.HOLD_SCALE.x || mVelocity.x < 0.0f && mScale.x > STEZ_Button.HOLD_SCALE.x ) {
			mIsFinish = false;
		}
		if( mVelocity.y > 0.0f && mScale.y < STEZ_Button.HOLD_SCALE.y || mVelocity.y < 0.0f && mScale.y > STEZ_Button.HOLD_SCALE.y ) {
			mIsFinish = false;
		}
		if( mVelocity.z > 0.0f && mScale.z < STEZ_Button.HOLD_SCALE.z || mVelocity.z < 0.0f && mScale.z > STEZ_Button.HOLD_SCALE.z ) {
			mIsFinish = false;
		}

		// 拡縮値を設定
		if( mIsFinish ) {
			mTransform.localScale = STEZ_Button.HOLD_SCALE;
		} else {
			mTransform.localScale = mScale;
		}

		// 返還用に保存
		mUpdateTime = lNow;
	}

	/// <summary>
	/// 状態終了
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <see cref="STEZ_UIStateBase.Exit()">状態終了</see>
	public override void Exit() {
		base.Exit();
		// While repeating, the hold colour is kept on leaving this state, so the button still
		// looks pressed.
		if( ! GetThis().IsDisableColor && ! GetThis().IsRepeating() ) {
			SetRGB( STEZ_Button.USUALLY_COLOR );
		}
	}
}

/// <summary>
/// STEZ_Button決定時状態
/// </summary>
public class STEZ_ButtonState_Decision : STEZ_ButtonState_Usually {

	/// <summary>
	/// 状態開始
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <see cref="STEZ_UIStateBase.Enter()">状態開始</see>
	public override void Enter() {
		// Decision behaves exactly like the usually state and scales back toward USUALLY_SCALE.
		base.Enter();
	}

	/// <summary>
	/// 更新
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <see cref="ST.EZ.STEZ_UIStateBase.Update()">更新</see>
	public override void Update() {
		base.Update();
	}

}

/// <summary>
/// STEZ_Button使用不可時状態
/// </summary>
public class STEZ_ButtonState_Disable : STEZ_ButtonStateBase {

	/// <summary>
	/// 状態開始
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <see cref="STEZ_UIStateBase.Enter()">状態開始</see>
	public override void Enter() {

		base.Enter();

		// Sets the scale straight away with no animation; Exit puts back USUALLY_SCALE and the
		// usual colour.
		if( GetThis().IsAutoFeedback ) {
			GetThis().transform.localScale = STEZ_Button.DISABLE_SCALE;
		}
		if( ! GetThis().IsDisableColor ) {
			SetRGB( STEZ_Button.DISABLE_COLOR );
		}
	}

	/// <summary>
	/// 状態終了
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <see cref="STEZ_UIStateBase.Exit()">状態終了</see>
	public override void Exit() {

		base.Exit();

		if( GetThis().IsAutoFeedback ) {
			GetThis().transform.localScale = STEZ_Button.USUALLY_SCALE;
		}
		if( ! GetThis().IsDisableColor ) {
			SetRGB( STEZ_Button.USUALLY_COLOR );
		}
	}
}
