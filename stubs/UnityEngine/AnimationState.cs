// Stand-in for UnityEngine.AnimationState: the play position of one clip in a legacy Animation.
namespace UnityEngine
{
	public class AnimationState
	{
		private AnimationClip mClip;
		private float mTime;
		private float mSpeed = 1.0f;
		private bool mEnabled;

		internal AnimationState(AnimationClip iClip)
		{
			mClip = iClip;
		}

		public string name { get { return mClip.name; } }
		public float length { get { return mClip.length; } }
		public float speed { get { return mSpeed; } set { mSpeed = value; } }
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

		// Time runs on while enabled; a clip plays once: it stops at its end and rewinds.
		internal void Advance(float iDelta)
		{
			if (!mEnabled)
			{
				return;
			}
			mTime += iDelta * mSpeed;
			if (mTime >= length || mTime < 0.0f)
			{
				Stop();
			}
		}

		internal void Stop()
		{
			mEnabled = false;
			mTime = 0.0f;
		}
	}
}
