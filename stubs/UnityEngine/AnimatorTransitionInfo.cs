// Stand-in for UnityEngine.AnimatorTransitionInfo: transitions are instant here, so there is never one under way.
namespace UnityEngine
{
	public struct AnimatorTransitionInfo
	{
		private float mNormalizedTime;

		public float normalizedTime { get { return mNormalizedTime; } }
	}
}
