// Stand-in for UnityEngine.AnimationState: the play position of one clip in a legacy Animation.
namespace UnityEngine
{
	public class AnimationState
	{
		private AnimationClip mClip;
		private Animation mOwner;
		private float mTime;
		private float mSpeed = 1.0f;
		private float mWeight;
		private bool mEnabled;
		private WrapMode mWrapMode;

		internal AnimationState(Animation iOwner, AnimationClip iClip)
		{
			mOwner = iOwner;
			mClip = iClip;
			mWrapMode = iClip.wrapMode;
		}

		public string name { get { return mClip.name; } }
		public float length { get { return mClip.length; } }
		public float speed { get { return mSpeed; } set { mSpeed = value; } }
		public float weight { get { return mWeight; } set { mWeight = value; } }
		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }

		public float time
		{
			get { return mTime; }
			set { mTime = value; }
		}

		public float normalizedTime
		{
			get { return length > 0.0f ? mTime / length : 0.0f; }
			set { mTime = value * length; }
		}

		// Time runs on while enabled; a clip that plays once stops at its end and rewinds.
		internal void Advance(float iDelta)
		{
			if (!mEnabled)
			{
				return;
			}
			mTime += iDelta * mSpeed;
			WrapMode aMode = mWrapMode != WrapMode.Default ? mWrapMode : mOwner.wrapMode;
			bool aOnce = aMode == WrapMode.Default || aMode == WrapMode.Once;
			if (aOnce && (mTime >= length || mTime < 0.0f))
			{
				Stop();
			}
		}

		internal void Stop()
		{
			mEnabled = false;
			mWeight = 0.0f;
			mTime = 0.0f;
		}
	}
}
