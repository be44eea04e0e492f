// Stand-in for UnityEngine.Coroutine: a running coroutine; another coroutine may wait for it.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal string mMethodName;
		internal Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal object mWait;
		internal float mWaitUntil;
		internal int mYieldFrame;
		internal bool mDone;

		internal Coroutine() { }
	}
}
