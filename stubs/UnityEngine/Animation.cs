// Stand-in for UnityEngine.Animation (legacy): clips with the lengths the prefab gives, played by game time; poses are not applied.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		// The clips of this animation (prefab: <Clips><AnimationClip name=".." length=".."/></Clips>); the first is the default.
		public AnimationClip[] Clips;

		[SerializeField] private bool mPlayAutomatically = true;

		private AnimationClip mClip;
		private bool mAutoPlayDone;
		private List<AnimationState> mStates;

		public AnimationClip clip
		{
			get
			{
				if (mClip == null && Clips != null && Clips.Length > 0)
				{
					return Clips[0];
				}
				return mClip;
			}
			set { mClip = value; }
		}

		public bool playAutomatically { get { return mPlayAutomatically; } set { mPlayAutomatically = value; } }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState aState in States())
				{
					if (aState.enabled) { return true; }
				}
				return false;
			}
		}

		// A name the prefab does not list gets a clip of 1 s, as if listed without a length.
		public AnimationState this[string iName]
		{
			get { return GetState(iName, true); }
		}

		public bool IsPlaying(string iName)
		{
			AnimationState aState = GetState(iName, false);
			return aState != null && aState.enabled;
		}

		public bool Play()
		{
			AnimationClip aClip = clip;
			return aClip != null && Play(aClip.name);
		}

		// Stops the other clips; a clip already playing carries on without rewinding.
		public bool Play(string iName)
		{
			mAutoPlayDone = true;
			AnimationState aTarget = GetState(iName, true);
			foreach (AnimationState aState in States())
			{
				if (aState != aTarget && aState.enabled)
				{
					aState.Stop();
				}
			}
			if (!aTarget.enabled)
			{
				aTarget.time = aTarget.speed < 0.0f ? aTarget.length : 0.0f;
				aTarget.enabled = true;
			}
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState aState in States())
			{
				aState.Stop();
			}
		}

		// Applies the pose at the current times: nothing to apply headless.
		public void Sample()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return States().ToArray().GetEnumerator();
		}

		internal override void EngineTick(float iDelta)
		{
			if (!enabled)
			{
				return;
			}
			if (!mAutoPlayDone)
			{
				mAutoPlayDone = true;
				if (mPlayAutomatically)
				{
					Play();
				}
			}
			foreach (AnimationState aState in States())
			{
				aState.Advance(iDelta);
			}
		}

		private List<AnimationState> States()
		{
			if (mStates == null)
			{
				mStates = new List<AnimationState>();
				if (Clips != null)
				{
					foreach (AnimationClip aClip in Clips)
					{
						if (aClip != null) { mStates.Add(new AnimationState(aClip)); }
					}
				}
				if (mClip != null && GetState(mClip.name, false) == null)
				{
					mStates.Add(new AnimationState(mClip));
				}
			}
			return mStates;
		}

		private AnimationState GetState(string iName, bool iCreate)
		{
			foreach (AnimationState aState in States())
			{
				if (aState.name == iName) { return aState; }
			}
			if (!iCreate)
			{
				return null;
			}
			AnimationClip aClip = new AnimationClip();
			aClip.name = iName;
			AnimationState aNew = new AnimationState(aClip);
			mStates.Add(aNew);
			return aNew;
		}
	}
}
