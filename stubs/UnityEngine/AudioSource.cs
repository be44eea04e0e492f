// Stand-in for UnityEngine.AudioSource: plays silently; a non-looping clip stops once its length has played.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip mClip;
		[SerializeField] private float mVolume = 1.0f;
		[SerializeField] private float mPitch = 1.0f;
		[SerializeField] private bool mLoop = false;
		[SerializeField] private bool mPlayOnAwake = true;

		private bool mIsPlaying;
		private bool mAutoPlayDone;
		private float mTime;

		public AudioClip clip { get { return mClip; } set { mClip = value; } }
		public float volume { get { return mVolume; } set { mVolume = System.Math.Min(System.Math.Max(value, 0.0f), 1.0f); } }
		public float pitch { get { return mPitch; } set { mPitch = value; } }
		public bool loop { get { return mLoop; } set { mLoop = value; } }
		public bool playOnAwake { get { return mPlayOnAwake; } set { mPlayOnAwake = value; } }
		public bool isPlaying { get { return mIsPlaying; } }

		public void Play()
		{
			mAutoPlayDone = true;
			mTime = 0.0f;
			mIsPlaying = mClip != null;
		}

		public void Stop()
		{
			mIsPlaying = false;
			mTime = 0.0f;
		}

		// Playback runs on real time, as audio is not slowed by Time.timeScale.
		internal override void EngineTick(float iDeltaTime)
		{
			if (!enabled)
			{
				return;
			}
			float aRealDelta = Time.unscaledDeltaTime;
			if (!mAutoPlayDone)
			{
				mAutoPlayDone = true;
				if (mPlayOnAwake)
				{
					Play();
				}
			}
			if (!mIsPlaying)
			{
				return;
			}
			// Pitch is taken as its size, so a negative pitch still runs the clip forward to its
			// end, where Unity plays it backwards.
			mTime += aRealDelta * System.Math.Abs(mPitch);
			float aLength = mClip != null ? mClip.length : 0.0f;
			if (mTime >= aLength)
			{
				if (mLoop && aLength > 0.0f)
				{
					mTime %= aLength;
				}
				else
				{
					Stop();
				}
			}
		}
	}
}
