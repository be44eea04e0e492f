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

		private static HashSet<KeyCode> sDown = new HashSet<KeyCode>();
		private static List<KeyCode> sPendingDown = new List<KeyCode>();

		#region Touches
		public static int touchCount { get { return sTouches.Count; } }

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
				aNew.Add(aT);
			}
			sTouches = aNew;
			sTouchesSet = true;
		}
		#endregion

		#region Keys
		public static bool GetKeyDown(KeyCode iKey) { return sDown.Contains(iKey); }

		/// <summary>Stand-in extra: a press of the key; down in the next frame, released in the one after.</summary>
		public static void SimulateKeyDown(KeyCode iKey) { sPendingDown.Add(iKey); }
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
					aNext.Add(aT);
				}
				sTouches = aNext;
			}

			// キー
			sDown.Clear();
			sDown.UnionWith(sPendingDown);
			sPendingDown.Clear();
		}

		/// <summary>Called by EngineLoop.Reset: no touches, keys or buttons.</summary>
		internal static void Reset()
		{
			sTouches.Clear();
			sTouchesSet = false;
			sDown.Clear();
			sPendingDown.Clear();
		}
	}
}
