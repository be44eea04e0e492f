/*
 * Tracks up to TOUCH_MAX touches in a fixed pool of TouchState slots, and mTouchStateMap maps each
 * Unity fingerId to its slot. Each Update frame prepares every tracked state, feeds it the current
 * Input touches, then finishes it. A state that gets no touch in a frame first reports a synthetic
 * Ended phase, and on its next unfed frame it is released and its map entry removed. Phases other
 * than Ended come from the change in position, not from Unity's own phase.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// マルチタッチに対応した入力システム。
// Androidではマルチタッチの動作は確認済ですが、iOSでの動作は未確認です。
// ===================================================
public class ST_InputManager : ST_Singleton<ST_InputManager>
{
	public struct Touch
	{
		public int FingerID;
		public TouchPhase Phase;
		public Vector2 Position;
		public Vector2 DeltaPosition;

		public Touch(int iFingerID, TouchPhase iPhase, Vector2 iPosition, Vector2 iDeltaPosition)
		{
			FingerID = iFingerID;
			Phase = iPhase;
			Position = iPosition;
			DeltaPosition = iDeltaPosition;
		}

		public static readonly Touch DEFAULT = new Touch(-1, TouchPhase.Canceled, Vector2.zero, Vector2.zero);
	}

	[Serializable]
	public class Parameters
	{
	}

	[Serializable]
	private class TouchStateDictionary : Dictionary<int, TouchState> {}

	[Serializable]
	private class TouchState
	{
		private bool mIsUpdate;
		private bool mIsTouch;
		private Touch mTouch;

		public TouchState()
		{
			this.mIsUpdate = false;
			this.mIsTouch = false;
			this.mTouch = Touch.DEFAULT;
		}

		public int GetFingerID()
		{
			return this.mTouch.FingerID;
		}

		public bool IsTouch()
		{
			return this.mIsTouch;
		}

		public bool GetTouch(out Touch oTouch)
		{
			oTouch = this.mTouch;
			return this.mIsTouch;
		}

		public void PrepareUpdate()
		{
			this.mIsUpdate = false;
		}

		/// <summary>
		/// Only the first touch in a frame counts. A free state starts as Began with zero delta. An
		/// active state ignores other fingers, takes its delta from the stored position, and picks
		/// Ended if Unity reports it, otherwise Stationary or Moved; for example (10,10) then
		/// (13,14) gives delta (3,4) and Moved.
		/// </summary>
		public void Update(Touch iTouch)
		{
			if(this.mIsUpdate) { return; }

			if(!this.mIsTouch) {
				this.mIsTouch = true;
				this.mTouch = iTouch;
				this.mTouch.Phase = TouchPhase.Began;
				this.mTouch.DeltaPosition = Vector2.zero;
			} else {
				if(iTouch.FingerID != this.mTouch.FingerID) { return; }
				this.mTouch.DeltaPosition = iTouch.Position - this.mTouch.Position;
				this.mTouch.Position = iTouch.Position;
				
				if(iTouch.Phase == TouchPhase.Ended) {
					this.mTouch.Phase = TouchPhase.Ended;
				} else if(this.mTouch.DeltaPosition == Vector2.zero) {
					this.mTouch.Phase = TouchPhase.Stationary;
				} else {
					this.mTouch.Phase = TouchPhase.Moved;
				}
			}
			this.mIsUpdate = true;
		}

		public bool FinishUpdate()
		{
			if(!this.mIsUpdate && this.mIsTouch) {
				if(this.mTouch.Phase == TouchPhase.Ended) {
					this.mIsTouch = false;
					// The finger ID is kept after the reset because Update reads it through
					// GetFingerID to remove the map entry.
					int fingerID = this.mTouch.FingerID;
					this.mTouch = Touch.DEFAULT;
					this.mTouch.FingerID = fingerID;
				} else {
					this.mTouch.Phase = TouchPhase.Ended;
					this.mTouch.DeltaPosition = Vector2.zero;
				}
			}
			return this.mIsTouch;
		}
	}

	public const int TOUCH_MAX = 16;	// 重ねて発生さるタッチの最大数。

	// 何本指がタッチされているかを取得する。
	// @return 何本指がタッチされているか
	// =========================
	public int GetTouchCount()
	{
		// Counts tracked fingers, including those in their Ended frame.
		return mTouchStateMap.Count;
	}
	
	// 指定された指に対応したタッチ情報を取得する。
	// @param[out] oTouch ... 指定された指に対応したタッチ情報
	// @return bool ......... 実際に指定された指がタッチされている場合のみ「true」
	// =========================
	public bool GetTouch(out Touch oTouch)
	{
		return this.GetTouch(out oTouch, 0);
	}

	// 指定された指に対応したタッチ情報を取得する。
	// @param[out] oTouch ... 指定された指に対応したタッチ情報
	// @param[in] iIndex .... 指のインデックス中から「0～（実際に1度でタッチされている指の本数 - 1）」の数字
	// @return bool ......... 実際に指定された指がタッチされている場合のみ「true」
	// =========================
	public bool GetTouch(out Touch oTouch, int iIndex)
	{
		// Scans slots in array order, not in fingerId order. With slots 1 and 3 active, index 1
		// selects slot 3, and an index past the active slots gives DEFAULT and false.
		int i = 0;
		for( ; i < ST_InputManager.TOUCH_MAX; i++) {
			if(mTouchStates[i].IsTouch()) {
				if(iIndex == 0) {
					break;
				}
				iIndex--;
			}
		}

		if(i < ST_InputManager.TOUCH_MAX) {
			return mTouchStates[i].GetTouch(out oTouch);
		} else {
			oTouch = Touch.DEFAULT;
			return false;
		}
	}

	// 指定されたFingerIDに対応する指の状態を取得する。
	// @param[out] oTouch ....... 指定されたFingerIDに対応する指の状態。
	// @param[in] iFingerID ..... FingerID
	// @return bool ............. 実際に指定されたFingerIDに対応する指がタッチされている場合のみ「true」
	// =========================
	public bool GetTouchFromFingerID(out Touch oTouch, int iFingerID)
	{
		if(mTouchStateMap.ContainsKey(iFingerID)) {
			return mTouchStateMap[iFingerID].GetTouch(out oTouch);
		} else {
			oTouch = Touch.DEFAULT;
			return false;
		}
	}

	protected override void Initialize()
	{
		// Slots are allocated once and reused; freeing one only clears its flags.
		mTouchStates = new TouchState[TOUCH_MAX];
		mTouchStateMap = new TouchStateDictionary();

		for(int i = 0; i < ST_InputManager.TOUCH_MAX; i++) {
			mTouchStates[i] = new TouchState();
		}
	}
	
	void Update()
	{
		foreach(TouchState touch in mTouchStateMap.Values) {
			touch.PrepareUpdate();
		}

		Touch buffer = Touch.DEFAULT;
		for(int i = 0; i < Input.touchCount; i++) {
			UnityEngine.Touch touch = Input.GetTouch(i);
			buffer.FingerID = touch.fingerId;
			buffer.Phase = touch.phase;
			buffer.Position = touch.position;
			buffer.DeltaPosition = touch.deltaPosition;

			this.UpdateTouch(buffer);
		}

		int cnt = 0;
		// The array is sized TOUCH_MAX because each map entry owns a distinct slot. IDs are
		// collected first and removed after the loop, because a Dictionary cannot be changed while
		// it is being enumerated.
		int[] removeIDList = new int[TOUCH_MAX];
		foreach(TouchState touch in mTouchStateMap.Values) {
			if(!touch.FinishUpdate()) {
				removeIDList[cnt] = touch.GetFingerID();
				cnt++;
			}
		}
		
		for(int i = 0; i < cnt; i++) {
			mTouchStateMap.Remove(removeIDList[i]);
		}
	}
	
	private void UpdateTouch(Touch iTouch)
	{
		if(mTouchStateMap.ContainsKey(iTouch.FingerID)) {
			mTouchStateMap[iTouch.FingerID].Update(iTouch);
		} else {
			// A new finger takes the first free slot; when all TOUCH_MAX slots are active, it is
			// ignored.
			for(int i = 0; i < TOUCH_MAX; i++) {
				if(!mTouchStates[i].IsTouch()) {
					mTouchStates[i].Update(iTouch);
					mTouchStateMap.Add(iTouch.FingerID, mTouchStates[i]);
					break;
				}
			}
		}
	}

	private TouchState[] mTouchStates;

	private TouchStateDictionary mTouchStateMap;
}
