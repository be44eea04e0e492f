// Stand-in for UnityEngine.Touch: one finger on the screen in the current frame (settable by the driver).
namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }

		/// <summary>Stand-in extra for the driver: a finger at a screen position in a phase.</summary>
		public Touch(int iFingerId, Vector2 iPosition, TouchPhase iPhase)
		{
			fingerId = iFingerId;
			position = iPosition;
			deltaPosition = Vector2.zero;
			phase = iPhase;
		}
	}
}
