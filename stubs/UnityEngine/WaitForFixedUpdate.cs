// Stand-in for UnityEngine.WaitForFixedUpdate: resumes after the next fixed step.
namespace UnityEngine
{
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
