// Stand-in for UnityEngine.WaitForEndOfFrame: resumes after LateUpdate of the same frame.
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
