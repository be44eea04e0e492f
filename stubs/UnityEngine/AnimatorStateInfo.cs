// Stand-in for UnityEngine.AnimatorStateInfo: name, tag and normalized time of an Animator state.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		private string mLayer;
		private string mName;
		private string mTag;
		private float mNormalizedTime;

		internal AnimatorStateInfo(string iLayer, string iName, string iTag, float iNormalizedTime)
		{
			mLayer = iLayer;
			mName = iName;
			mTag = iTag;
			mNormalizedTime = iNormalizedTime;
		}

		public float normalizedTime { get { return mNormalizedTime; } }

		// The state's name, its "Layer.State" path, or its last part when the name holds a sub-machine path.
		public bool IsName(string iName)
		{
			if (string.IsNullOrEmpty(mName) || string.IsNullOrEmpty(iName))
			{
				return false;
			}
			return iName == mName || iName == mLayer + "." + mName || mName.EndsWith("." + iName);
		}

		public bool IsTag(string iTag)
		{
			return !string.IsNullOrEmpty(mTag) && mTag == iTag;
		}
	}
}
