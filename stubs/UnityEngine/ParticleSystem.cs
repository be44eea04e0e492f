// Stand-in for UnityEngine.ParticleSystem: counts particles by emission rate and lifetime; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		[SerializeField] private float mDuration = 5.0f;
		[SerializeField] private bool mLoop = true;
		[SerializeField] private bool mPlayOnAwake = true;
		[SerializeField] private float mEmissionRate = 10.0f;
		[SerializeField] private bool mEnableEmission = true;
		[SerializeField] private float mStartLifetime = 5.0f;
		[SerializeField] private float mStartSpeed = 5.0f;
		[SerializeField] private int mMaxParticles = 1000;

		private bool mIsPlaying;
		private bool mIsPaused;
		private bool mAutoPlayDone;
		private float mTime;
		private float mEmitCarry;
		private List<float> mAges = new List<float>();	// remaining life of each particle

		public float emissionRate { get { return mEmissionRate; } set { mEmissionRate = value; } }
		public bool enableEmission { get { return mEnableEmission; } set { mEnableEmission = value; } }
		public float startLifetime { get { return mStartLifetime; } set { mStartLifetime = value; } }
		/// <summary>
		/// Only stored in this stub: particles have no position or motion, while in Unity this sets
		/// the speed each new particle starts with.
		/// </summary>
		public float startSpeed { get { return mStartSpeed; } set { mStartSpeed = value; } }
		public bool isPlaying { get { return mIsPlaying && !mIsPaused; } }
		public int particleCount { get { return mAges.Count; } }

		public float time
		{
			get { return mTime; }
			set { mTime = value; }
		}

		// As Unity, these act on the child systems too.
		public void Play() { Play(true); }
		public void Stop() { Stop(true); }
		public void Pause() { Pause(true); }

		public void Play(bool iWithChildren)
		{
			foreach (ParticleSystem aSystem in Family(iWithChildren)) { aSystem.PlaySelf(); }
		}

		public void Stop(bool iWithChildren)
		{
			foreach (ParticleSystem aSystem in Family(iWithChildren)) { aSystem.StopSelf(); }
		}

		public void Pause(bool iWithChildren)
		{
			foreach (ParticleSystem aSystem in Family(iWithChildren)) { aSystem.PauseSelf(); }
		}

		private ParticleSystem[] Family(bool iWithChildren)
		{
			return iWithChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
		}

		private void PlaySelf()
		{
			mAutoPlayDone = true;
			if (!mIsPlaying && !mIsPaused)
			{
				mTime = 0.0f;
				mEmitCarry = 0.0f;
			}
			mIsPlaying = true;
			mIsPaused = false;
		}

		// Emission stops; particles already out live on.
		private void StopSelf()
		{
			mIsPlaying = false;
			mIsPaused = false;
			mTime = 0.0f;
		}

		private void PauseSelf()
		{
			if (mIsPlaying)
			{
				mIsPaused = true;
			}
		}

		public void Emit(int iCount)
		{
			for (int i = 0; i < iCount && mAges.Count < mMaxParticles; ++i)
			{
				mAges.Add(mStartLifetime);
			}
		}

		internal override void EngineTick(float iDelta)
		{
			if (!mAutoPlayDone)
			{
				mAutoPlayDone = true;
				if (mPlayOnAwake)
				{
					PlaySelf();
				}
			}
			if (mIsPaused)
			{
				return;
			}
			for (int i = mAges.Count - 1; i >= 0; --i)
			{
				mAges[i] -= iDelta;
				if (mAges[i] <= 0.0f)
				{
					mAges.RemoveAt(i);
				}
			}
			if (!mIsPlaying)
			{
				return;
			}
			mTime += iDelta;
			if (mEnableEmission)
			{
				mEmitCarry += mEmissionRate * iDelta;
				int aCount = (int)mEmitCarry;
				mEmitCarry -= aCount;
				Emit(aCount);
			}
			if (mTime >= mDuration)
			{
				if (mLoop)
				{
					mTime %= System.Math.Max(mDuration, 1e-3f);
				}
				else
				{
					mIsPlaying = false;
					mTime = mDuration;
				}
			}
		}
	}
}
