/*
 * Drives the main camera rig every LateUpdate. It eases the camera's field of view and its near
 * and far clip planes toward target values over a set time. It makes the rig's own transform
 * follow a hidden binder object that is parented to a target, and adds all active shakes into the
 * main camera's local position. Last, it clamps the rig to a box on x and z. The Set, Bind and
 * Quake methods only record a start, a target and a duration, and LateUpdate does all the
 * interpolating, so changes show from the next frame. Initialize must run before any of them,
 * because it creates the quake list and captures the default FOV and clip planes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CameraController : ST_Singleton<CameraController> {
	/// <summary>
	/// メインカメラTransform
	/// </summary>
	public Transform MainCamera;

	/// <summary>
	/// メインカメラ親Transform
	/// </summary>
	public Transform MainCameraParent;

    public CameraMotor Mortor;

	/// <summary>
	/// メインカメラ取得
	/// </summary>
	/// <returns>メインカメラ</returns>
	public Camera GetCamera() {
		// Every FOV and clip call goes through here, so MainCamera must be assigned and must carry
		// a Camera component.
		return MainCamera.camera;
	}

	/// <summary>
	/// FOVをデフォルトに設定する（VisibleArea用）
	/// </summary>
	public void SetFOVDefault() {
		SetFOVDefault(0.0f);
	}

	/// <summary>
	/// FOVをデフォルトに設定する（VisibleArea用）
	/// </summary>
	/// <param Name="iSeconds">設定にかかる時間（秒）</param>
	public void SetFOVDefault(float iSeconds) {
		// mDefaultFOV is read from the camera in Initialize, so this restores the value the camera
		// had at startup.
		SetFOV(mDefaultFOV, iSeconds);
	}

	/// <summary>
	/// FOVを設定する
	/// </summary>
	/// <param Name="iFOV">FOV</param>
	public void SetFOV(float iFOV) {
		SetFOV(iFOV, 0.0f);
	}

	/// <summary>
	/// FOVを設定する
	/// </summary>
	/// <param Name="iFOV">FOV</param>
	/// <param Name="iSeconds">設定にかかる時間（秒）</param>
	public void SetFOV(float iFOV, float iSeconds) {
		Camera lCamera = GetCamera();
		// The transition starts from the camera's current value, so a new call made mid-transition
		// continues from wherever the previous one had reached instead of jumping.
		mPreviousFOV = lCamera.fieldOfView;
		mFOV = iFOV;
		// The floor keeps a zero or negative duration above 0, because LateUpdate treats 0 as "no
		// transition running"; an instant change therefore still completes within about one frame.
		mFOVSeconds = Mathf.Max(iSeconds, 0.0001f);
		mFOVElapsedSeconds = 0.0f;
	}

	/// <summary>
	/// Nearをデフォルトに設定する（VisibleArea用）
	/// </summary>
	public void SetNearDefault() {
		SetNearDefault(0.0f);
	}

	/// <summary>
	/// Nearをデフォルトに設定する（VisibleArea用）
	/// </summary>
	/// <param Name="iSeconds">設定にかかる時間（秒）</param>
	public void SetNearDefault(float iSeconds) {
		SetNear(mDefaultNear, iSeconds);
	}

	/// <summary>
	/// Nearを設定する
	/// </summary>
	/// <param Name="iNear">カメラのNearClipPlane</param>
	public void SetNear(float iNear) {
		SetNear(iNear, 0.0f);
	}

	/// <summary>
	/// Nearを設定する
	/// </summary>
	/// <param Name="iNear">カメラのNearClipPlane</param>
	/// <param Name="iSeconds">設定にかかる時間（秒）</param>
	public void SetNear(float iNear, float iSeconds) {
		Camera lCamera = GetCamera();
		mPreviousNear = lCamera.nearClipPlane;
		mNear = iNear;
		// Same floor as SetFOV, so a zero duration still starts a transition that LateUpdate
		// completes.
		mNearSeconds = Mathf.Max(iSeconds, 0.0001f);
		mNearElapsedSeconds = 0.0f;
	}

	/// <summary>
	/// Farをデフォルトに設定する（VisibleArea用）
	/// </summary>
	public void SetFarDefault() {
		SetFarDefault(0.0f);
	}

	/// <summary>
	/// Farをデフォルトに設定する（VisibleArea用）
	/// </summary>
	/// <param Name="iSeconds">設定にかかる時間（秒）</param>
	public void SetFarDefault(float iSeconds) {
		SetFar(mDefaultFar, iSeconds);
	}

	/// <summary>
	/// Farを設定する
	/// </summary>
	/// <param Name="iFar">カメラのFarClipPlane</param>
	public void SetFar(float iFar) {
		SetFar(iFar, 0.0f);
	}

	/// <summary>
	/// Farを設定する
	/// </summary>
	/// <param Name="iFar">カメラのFarClipPlane</param>
	/// <param Name="iSeconds">設定にかかる時間（秒）</param>
	public void SetFar(float iFar, float iSeconds) {
		Camera lCamera = GetCamera();
		mPreviousFar = lCamera.farClipPlane;
		mFar = iFar;
		mFarSeconds = Mathf.Max(iSeconds, 0.0001f);
		mFarElapsedSeconds = 0.0f;
	}

	/// <summary>
	/// カメラを対象に結び付ける
	/// </summary>
	/// <param Name="iTransform">対象</param>
	/// <param Name="iPosition">相対位置</param>
	/// <param Name="iRotation">相対回転</param>
	public void Bind(Transform iTransform, Vector3 iPosition, Quaternion iRotation) {
		Bind(iTransform, iPosition, iRotation, 0.0f);
	}

	/// <summary>
	/// カメラを対象に結び付ける
	/// </summary>
	/// <param Name="iTransform">対象</param>
	/// <param Name="iPosition">相対位置</param>
	/// <param Name="iRotation">相対回転</param>
	/// <param Name="iSeconds">設定にかかる時間（秒）</param>
	public void Bind(Transform iTransform, Vector3 iPosition, Quaternion iRotation, float iSeconds) {
		if(mBinder == null) {
			// Created once and reused across binds; Unbind is the only place it is destroyed.
			mBinder = new GameObject().transform;
			mBinder.name = "CameraBinder";
		}

		// Setting parent keeps the binder's world pose, so the local pose read next is where it
		// already sits relative to the new target, and the blend starts from there.
		mBinder.parent = iTransform;
		mBinder.localScale = Vector3.one;

		mBindPreviousPosition = mBinder.localPosition;
		mBindPreviousRotation = mBinder.localRotation;
		mBindPosition = iPosition;
		mBindRotation = iRotation;
		mBindSeconds = Mathf.Max(iSeconds, 0.0001f);
		mBindElapsedSeconds = 0.0f;
	}

	/// <summary>
	/// カメラの対象への結び付けを解除
	/// </summary>
	public void Unbind() {
		if(mBinder != null) {
			// Once the binder is gone, LateUpdate no longer moves the rig, so the rig stays at the
			// last pose the binder gave it.
			Destroy(mBinder.gameObject);
			mBinder = null;
		}
	}

	/// <summary>
	/// カメラに地震のような揺れをかける
	/// </summary>
	/// <param Name="iType">揺れタイプ</param>
	/// <param Name="iForce">強度</param>
	/// <param Name="iSeconds">揺れの時間（秒）</param>
	public void Quake(QuakeType iType, float iForce, float iSeconds) {
		// The same strength is used on both x and y, and the z amplitude stays 0.
		Quake(iType, iForce, iForce, iSeconds);
	}

	/// <summary>
	/// カメラに地震のような揺れをかける
	/// </summary>
	/// <param Name="iType">揺れタイプ</param>
	/// <param Name="iX">横揺れ強度</param>
	/// <param Name="iY">縦揺れ強度</param>
	/// <param Name="iSeconds">揺れの時間（秒）</param>
	public void Quake(QuakeType iType, float iX, float iY, float iSeconds) {
		Quake(iType, new Vector3(iX, iY), iSeconds);
	}

	/// <summary>
	/// カメラに地震のような揺れをかける
	/// </summary>
	/// <param Name="iType">揺れタイプ</param>
	/// <param Name="iAmplitude">強度</param>
	/// <param Name="iSeconds">揺れの時間（秒）</param>
	public void Quake(QuakeType iType, Vector2 iAmplitude, float iSeconds) {
		// The cast fills z with 0, so a Vector2 shake never moves the camera along its local z.
		Quake(iType, (Vector3)iAmplitude, iSeconds);
	}

	/// <summary>
	/// カメラに地震のような揺れをかける
	/// </summary>
	/// <param Name="iType">揺れタイプ</param>
	/// <param Name="iAmplitude">強度</param>
	/// <param Name="iSeconds">揺れの時間（秒）</param>
	public void Quake(QuakeType iType, Vector3 iAmplitude, float iSeconds) {
		// Shakes accumulate: each one added runs alongside any already active until its own time
		// runs out.
		mQuakes.Add(new QuakeParameter(iType, iAmplitude, iSeconds));
	}

	/// <summary>
	/// カメラの移動できる範囲を設定する
	/// </summary>
	/// <param Name="iArea">カメラの中心の移動できるBoxCollider</param>
	public void SetArea(BoxCollider iArea) {
		// Passing null turns the clamp off; the old min and max stay in place but are ignored.
		mArea = iArea;
		if(mArea == null) {
			return;
		}

		Vector3	lCenter = mArea.transform.position;
		// Bounds come from the collider's transform position and half its size; the collider's
		// center offset, scale and rotation are not applied. Example: position (10,0,0) with size
		// (4,2,6) gives min (8,-1,-3) and max (12,1,3).
		Vector3	lHalf = mArea.size * 0.5f;
		mAreaMin = lCenter - lHalf;
		mAreaMax = lCenter + lHalf;
	}

	protected override void Initialize() {
		mTransform = base.transform;

		mDefaultFOV = 0.0f;
		mPreviousFOV = 0.0f;
		mFOV = 0.0f;
		mFOVSeconds = 0.0f;
		mFOVElapsedSeconds = 0.0f;

		mDefaultNear = 0.0f;
		mPreviousNear = 0.0f;
		mNear = 0.0f;
		mNearSeconds = 0.0f;
		mNearElapsedSeconds = 0.0f;

		mDefaultFar = 0.0f;
		mPreviousFar = 0.0f;
		mFar = 0.0f;
		mFarSeconds = 0.0f;
		mFarElapsedSeconds = 0.0f;

		mBinder = null;

		mBindPreviousPosition = Vector3.zero;
		mBindPreviousRotation = Quaternion.identity;
		mBindPosition = Vector3.zero;
		mBindRotation = Quaternion.identity;
		mBindSeconds = 0.0f;
		mBindElapsedSeconds = 0.0f;

		mQuakeOffset = Vector3.zero;
		mQuakes = new QuakeList();

		mArea = null;
		mAreaMin = Vector3.zero;
		mAreaMax = Vector3.zero;

		// Zeroing the local pose makes MainCameraParent the rest point, so the shake offset
		// written in LateUpdate is measured from it.
		MainCamera.parent = MainCameraParent;
		MainCamera.localPosition = Vector3.zero;
		MainCamera.localRotation = Quaternion.identity;
		MainCamera.localScale = Vector3.one;

		Camera lCamera = GetCamera();
		mDefaultFOV = lCamera.fieldOfView;
		mDefaultNear = lCamera.nearClipPlane;
		mDefaultFar = lCamera.farClipPlane;
	}

	private void LateUpdate() {
		// FOV
		if(mFOVSeconds > 0.0f) {
			Camera lCamera = GetCamera();
			mFOVElapsedSeconds += Time.deltaTime;
			// Reaching the duration snaps to the exact target and sets the duration back to 0,
			// which ends the transition.
			if(mFOVElapsedSeconds >= mFOVSeconds) {
				lCamera.fieldOfView = mFOV;
				mFOVSeconds = 0.0f;
				mFOVElapsedSeconds = 0.0f;
			} else {
				// This is a linear blend. Example: previous 60, target 40, duration 2 s and 0.5 s
				// elapsed give t 0.25 and an FOV of 55.
				float t = mFOVElapsedSeconds / mFOVSeconds;
				lCamera.fieldOfView = mPreviousFOV + (mFOV - mPreviousFOV) * t;
			}
		}

		// Near
		if(mNearSeconds > 0.0f) {
			Camera lCamera = GetCamera();
			mNearElapsedSeconds += Time.deltaTime;
			if (mNearElapsedSeconds >= mNearSeconds) {
				lCamera.nearClipPlane = mNear;
				mNearSeconds = 0.0f;
				mNearElapsedSeconds = 0.0f;
			} else {
				float t = mNearElapsedSeconds / mNearSeconds;
				lCamera.nearClipPlane = mPreviousNear + (mNear - mPreviousNear) * t;
			}
		}

		// Far
		if(mFarSeconds > 0.0f) {
			Camera lCamera = GetCamera();
			mFarElapsedSeconds += Time.deltaTime;
			if(mFarElapsedSeconds >= mFarSeconds) {
				lCamera.farClipPlane = mFar;
				mFarSeconds = 0.0f;
				mFarElapsedSeconds = 0.0f;
			} else {
				float t = mFarElapsedSeconds / mFarSeconds;
				lCamera.farClipPlane = mPreviousFar + (mFar - mPreviousFar) * t;
			}
		}

		// バインド
		if(mBinder != null) {
			// Only the blend is timed; after it ends, the binder keeps its local pose and the copy
			// below keeps the rig on the target.
			if(mBindSeconds > 0.0f) {
				mBindElapsedSeconds += Time.deltaTime;
				if(mBindElapsedSeconds >= mBindSeconds) {
					mBinder.localPosition = mBindPosition;
					mBinder.localRotation = mBindRotation;
					mBindSeconds = 0.0f;
					mBindElapsedSeconds = 0.0f;
				} else {
					float t = mBindElapsedSeconds / mBindSeconds;
					mBinder.localPosition = Vector3.Lerp(mBindPreviousPosition, mBindPosition, t);
					mBinder.localRotation = Quaternion.Lerp(mBindPreviousRotation, mBindRotation, t);
				}
			}

			// The copy runs every frame while the rig is bound, so the rig follows the target as
			// it moves.
			mTransform.position = mBinder.position;
			mTransform.rotation = mBinder.rotation;
		}

		// 揺れ
		mQuakeOffset = Vector3.zero;
		foreach(QuakeParameter lQuake in mQuakes) {
			// Each shake advances itself and reports its faded offset, and the offsets of all
			// active shakes are added together.
			lQuake.Update();
			mQuakeOffset += lQuake.GetOffset();
		}
		// Finished shakes are removed after the loop, because a List cannot change while a foreach
		// is iterating over it.
		mQuakes.RemoveAll(IsFinishQuake);

		// Only a nonzero sum is written; when there is no offset, MainCamera's local position is
		// left as it was.
		if(MainCamera != null && mQuakeOffset != Vector3.zero) {
			MainCamera.localPosition = mQuakeOffset;
		}

		// 移動範囲
		if(mArea != null) {
			// This runs after binding, so a bound rig is still held inside the box; y is never
			// clamped.
			Vector3	lPosition = mTransform.position;
			lPosition.x = Mathf.Clamp(lPosition.x, mAreaMin.x, mAreaMax.x);
			lPosition.z = Mathf.Clamp(lPosition.z, mAreaMin.z, mAreaMax.z);

			mTransform.position = lPosition;
		}
	}

	private static bool IsFinishQuake(QuakeParameter iQuake) {
		return iQuake.IsFinish();
	}



	// フィールド

	private Transform mTransform;

	// FOV
	private float mDefaultFOV;
	private float mPreviousFOV;
	private float mFOV;
	/// <summary>
	/// Duration of the running FOV transition, where 0 means none is active; the Near and Far
	/// groups below follow the same pattern.
	/// </summary>
	private float mFOVSeconds;
	private float mFOVElapsedSeconds;

	// Near
	private float mDefaultNear;
	private float mPreviousNear;
	private float mNear;
	private float mNearSeconds;
	private float mNearElapsedSeconds;

	// Far
	private float mDefaultFar;
	private float mPreviousFar;
	private float mFar;
	private float mFarSeconds;
	private float mFarElapsedSeconds;

	// バインド
	private Transform mBinder;
	/// <summary>
	/// Local pose of the binder at the moment Bind was called, used as the start of the blend.
	/// </summary>
	private Vector3 mBindPreviousPosition;
	private Quaternion mBindPreviousRotation;
	private Vector3 mBindPosition;
	private Quaternion mBindRotation;
	private float mBindSeconds;
	private float mBindElapsedSeconds;

	// 揺れ
	private Vector3 mQuakeOffset;
	private QuakeList mQuakes;

	// 移動範囲
	private BoxCollider mArea;
	/// <summary>
	/// World-space corners of the area box, read only while mArea is set.
	/// </summary>
	private Vector3 mAreaMin;
	private Vector3 mAreaMax;



	// 揺れを保持するクラス

	#region QuakeList

	[Serializable()]
	private class QuakeParameter {
		/// <summary>
		/// mIsFirst makes the first Update use zero elapsed time, so a shake's length is counted
		/// from its first frame and not from when it was added.
		/// </summary>
		public QuakeParameter(QuakeType iType, Vector3 iAmplitude, float iSeconds) {
			mType = iType;
			mOffset = Vector3.zero;
			mAmplitude = iAmplitude;
			mSineAngle = Vector3.zero;
			mSeconds = iSeconds;
			mRemainingSeconds = mSeconds;
			mIsFirst = true;
		}

		public bool IsFinish() {
			return mRemainingSeconds == 0.0f;
		}

		public Vector3 GetOffset() {
			return mOffset;
		}

		public void Update() {
			// Elapsed time comes from the system clock, not from Unity's frame time, so it does
			// not follow Time.timeScale.
			DateTime	lTime = DateTime.Now;
			float lDeltaTime = mIsFirst ? 0.0f : (float)(lTime - mUpdateTime).TotalSeconds;

			switch(mType) {
			case QuakeType.RANDOM:
				// RANDOM picks a fresh offset within plus or minus the amplitude on each axis
				// every frame.
				mOffset.x = UnityEngine.Random.Range(-mAmplitude.x, mAmplitude.x);
				mOffset.y = UnityEngine.Random.Range(-mAmplitude.y, mAmplitude.y);
				mOffset.z = UnityEngine.Random.Range(-mAmplitude.z, mAmplitude.z);
				break;
			case QuakeType.SINE:
				// SINE advances each axis angle by its own random step every frame, so the axes
				// move smoothly but out of step with one another.
				mSineAngle.x += UnityEngine.Random.Range(0.62831855f, 1.8849558f);
				mSineAngle.y += UnityEngine.Random.Range(0.62831855f, 1.8849558f);
				mSineAngle.z += UnityEngine.Random.Range(0.62831855f, 1.8849558f);
				mOffset.x = mAmplitude.x * Mathf.Sin(mSineAngle.x);
				mOffset.y = mAmplitude.y * Mathf.Sin(mSineAngle.y);
				mOffset.z = mAmplitude.z * Mathf.Sin(mSineAngle.z);
				break;
			}

			// Scaling by remaining/total fades the shake linearly to zero. Example: 0.5 s left of
			// 2 s gives 25% of the full offset; a shake of no length (a knockback at the edge of its
			// radius) gives none.
			mOffset *= (mSeconds > 0.0f) ? mRemainingSeconds / mSeconds : 0.0f;
			// The result is clamped to exactly 0, so the equality test in IsFinish ends the shake.
			mRemainingSeconds = Mathf.Max(mRemainingSeconds - lDeltaTime, 0.0f);

			mUpdateTime = lTime;
			mIsFirst = false;
		}

		private QuakeType mType;
		private Vector3 mOffset;
		private Vector3 mAmplitude;
		private Vector3 mSineAngle;
		private float mSeconds;
		private float mRemainingSeconds;
		private bool mIsFirst;
		private DateTime mUpdateTime;
	}

	[Serializable()]
	private class QuakeList : List<QuakeParameter> {
	}

	#endregion
}
