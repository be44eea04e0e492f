// Stand-in for UnityEngine.AsyncOperation: done from a given frame on.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal int mDoneFrame;

		internal AsyncOperation(int iDoneFrame) { mDoneFrame = iDoneFrame; }

		public bool isDone { get { return Time.frameCount >= mDoneFrame; } }
	}
}
