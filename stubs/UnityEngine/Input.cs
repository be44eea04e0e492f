// Stand-in for UnityEngine.Input: touches, keys and the mouse as the host or a test drives them.
// The driver sets the state between frames; NextFrame (called by EngineLoop at the start of each
// frame) ages it as the engine would: a press is "down" for one frame, a touch not updated by the
// driver goes on as Stationary and an Ended/Canceled one disappears.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static List<Touch> sTouches = new List<Touch>();
		private static bool sTouchesSet;

		private static HashSet<KeyCode> sHeld = new HashSet<KeyCode>();
		private static HashSet<KeyCode> sDown = new HashSet<KeyCode>();
		private static HashSet<KeyCode> sUp = new HashSet<KeyCode>();
		private static List<KeyCode> sPendingDown = new List<KeyCode>();
		private static List<KeyCode> sPendingUp = new List<KeyCode>();
		private static List<KeyCode> sReleaseNext = new List<KeyCode>();

		private static Vector3 sMousePosition;

		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get { return sMousePosition; } }

		#region Touches
		public static int touchCount { get { return sTouches.Count; } }
		public static Touch[] touches { get { return sTouches.ToArray(); } }

		public static Touch GetTouch(int iIndex) { return sTouches[iIndex]; }

		/// <summary>
		/// Stand-in extra: the touches of the next frame. A Moved/Ended touch with no delta gets its delta
		/// from the finger's previous position.
		/// </summary>
		public static void SetTouches(params Touch[] iTouches)
		{
			List<Touch> aNew = new List<Touch>();
			foreach(Touch aTouch in iTouches) {
				Touch aT = aTouch;
				if(aT.deltaPosition == Vector2.zero && aT.phase != TouchPhase.Began) {
					foreach(Touch aOld in sTouches) {
						if(aOld.fingerId == aT.fingerId) { aT.deltaPosition = aT.position - aOld.position; }
					}
				}
				aT.deltaTime = Time.deltaTime;
				aNew.Add(aT);
			}
			sTouches = aNew;
			sTouchesSet = true;
		}
		#endregion

		#region Keys
		public static bool GetKey(KeyCode iKey) { return sHeld.Contains(iKey); }
		public static bool GetKeyDown(KeyCode iKey) { return sDown.Contains(iKey); }
		public static bool GetKeyUp(KeyCode iKey) { return sUp.Contains(iKey); }

		/// <summary>Stand-in extra: a press of the key; down in the next frame, released in the one after.</summary>
		public static void SimulateKeyDown(KeyCode iKey) { sPendingDown.Add(iKey); }
		#endregion

		#region Mouse
		public static bool GetMouseButton(int iButton) { return GetKey(KeyCode.Mouse0 + iButton); }
		public static bool GetMouseButtonDown(int iButton) { return GetKeyDown(KeyCode.Mouse0 + iButton); }
		public static bool GetMouseButtonUp(int iButton) { return GetKeyUp(KeyCode.Mouse0 + iButton); }

		/// <summary>Stand-in extra: the mouse position now, and the left button's state from the next frame.</summary>
		public static void SetMouse(Vector3 iPosition, bool iLeftButton)
		{
			sMousePosition = iPosition;
			bool aHeld = sHeld.Contains(KeyCode.Mouse0) && !sPendingUp.Contains(KeyCode.Mouse0);
			if(iLeftButton && !aHeld) { sPendingDown.Add(KeyCode.Mouse0); }
			if(!iLeftButton && (aHeld || sPendingDown.Contains(KeyCode.Mouse0))) { sPendingUp.Add(KeyCode.Mouse0); }
		}
		#endregion

		/// <summary>Called by EngineLoop at the start of each frame.</summary>
		internal static void NextFrame()
		{
			// タッチ: ドライバーが設定していなければ前フレームのものを進める
			if(sTouchesSet) {
				sTouchesSet = false;
			} else {
				List<Touch> aNext = new List<Touch>();
				foreach(Touch aTouch in sTouches) {
					if(aTouch.phase == TouchPhase.Ended || aTouch.phase == TouchPhase.Canceled) { continue; }
					Touch aT = aTouch;
					aT.phase = TouchPhase.Stationary;
					aT.deltaPosition = Vector2.zero;
					aT.deltaTime = Time.deltaTime;
					aNext.Add(aT);
				}
				sTouches = aNext;
			}

			// キー
			sDown.Clear();
			sUp.Clear();
			foreach(KeyCode aKey in sReleaseNext) {
				if(sHeld.Remove(aKey)) { sUp.Add(aKey); }
			}
			sReleaseNext.Clear();
			foreach(KeyCode aKey in sPendingDown) {
				sDown.Add(aKey);
				sHeld.Add(aKey);
				// マウス以外は一回押し: 次のフレームで離す
				if(aKey != KeyCode.Mouse0) { sReleaseNext.Add(aKey); }
			}
			sPendingDown.Clear();
			foreach(KeyCode aKey in sPendingUp) {
				if(sHeld.Contains(aKey) && !sDown.Contains(aKey)) {
					sHeld.Remove(aKey);
					sUp.Add(aKey);
				} else {
					sReleaseNext.Add(aKey);
				}
			}
			sPendingUp.Clear();
		}

		/// <summary>Called by EngineLoop.Reset: no touches, keys or buttons.</summary>
		internal static void Reset()
		{
			sTouches.Clear();
			sTouchesSet = false;
			sHeld.Clear();
			sDown.Clear();
			sUp.Clear();
			sPendingDown.Clear();
			sPendingUp.Clear();
			sReleaseNext.Clear();
			sMousePosition = Vector3.zero;
		}
	}
}
