// Stand-in for UnityEngine.WaitForSeconds: a coroutine waits that much scaled game time.
namespace UnityEngine
{
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;

		public WaitForSeconds(float iSeconds) { mSeconds = iSeconds; }
	}
}
