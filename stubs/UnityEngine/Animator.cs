// Stand-in for UnityEngine.Animator: a current state whose normalized time grows by game time x speed, stored parameters,
// and the prefab's transition table in place of a controller asset; no poses, no blending.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private const string LAYER_NAME = "Base Layer";

		public string DefaultState;					// state entered first
		public AnimatorTransition[] Transitions;	// the controller's transitions
		public string[] StateTags;					// "State:Tag" items for IsTag

		[SerializeField] private float mSpeed = 1.0f;
		[SerializeField] private bool mApplyRootMotion = true;

		private string mState;
		private float mNormalizedTime;
		private string mPending;
		private float mPendingTime;
		private Dictionary<string, bool> mBools = new Dictionary<string, bool>();
		private Dictionary<string, float> mFloats = new Dictionary<string, float>();
		private HashSet<string> mTriggers = new HashSet<string>();
		private Dictionary<AvatarIKGoal, Vector3> mIKPositions = new Dictionary<AvatarIKGoal, Vector3>();
		private Dictionary<AvatarIKGoal, Quaternion> mIKRotations = new Dictionary<AvatarIKGoal, Quaternion>();

		public float speed { get { return mSpeed; } set { mSpeed = value; } }
		public bool applyRootMotion { get { return mApplyRootMotion; } set { mApplyRootMotion = value; } }

		// The feet sit on the model's origin.
		public float leftFeetBottomHeight { get { return 0.0f; } }
		public float rightFeetBottomHeight { get { return 0.0f; } }

		#region States

		// Takes effect at the animator's next update, as in Unity; the state carries on if it is already current.
		public void Play(string iStateName)
		{
			Play(iStateName, -1, float.NegativeInfinity);
		}

		public void Play(string iStateName, int iLayer, float iNormalizedTime)
		{
			mPending = Resolve(iStateName);
			mPendingTime = iNormalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int iLayerIndex)
		{
			if (iLayerIndex != 0)
			{
				return new AnimatorStateInfo();
			}
			string aState = CurrentState();
			return new AnimatorStateInfo(LAYER_NAME, aState, TagOf(aState), mNormalizedTime);
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int iLayerIndex)
		{
			return new AnimatorStateInfo();
		}

		public bool IsInTransition(int iLayerIndex)
		{
			return false;
		}

		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int iLayerIndex)
		{
			return new AnimatorTransitionInfo();
		}

		#endregion

		#region Parameters

		public void SetTrigger(string iName) { mTriggers.Add(iName); }
		public void SetBool(string iName, bool iValue) { mBools[iName] = iValue; }
		public void SetFloat(string iName, float iValue) { mFloats[iName] = iValue; }
		// Transitions test only bools and triggers, and nothing reads integers back: stored nowhere.
		public void SetInteger(string iName, int iValue) { }

		public bool GetBool(string iName)
		{
			bool aValue;
			return mBools.TryGetValue(iName, out aValue) ? aValue : mTriggers.Contains(iName);
		}

		public float GetFloat(string iName)
		{
			float aValue;
			return mFloats.TryGetValue(iName, out aValue) ? aValue : 0.0f;
		}

		#endregion

		#region Bones and IK

		// The child object named after the bone (e.g. "Hips", "LeftHand") anywhere below the animator.
		public Transform GetBoneTransform(HumanBodyBones iBone)
		{
			return FindChild(transform, iBone.ToString());
		}

		public Vector3 GetIKPosition(AvatarIKGoal iGoal)
		{
			Vector3 aPosition;
			if (mIKPositions.TryGetValue(iGoal, out aPosition))
			{
				return aPosition;
			}
			Transform aBone = FindChild(transform, iGoal.ToString());
			return aBone != null ? aBone.position : transform.position;
		}

		public Quaternion GetIKRotation(AvatarIKGoal iGoal)
		{
			Quaternion aRotation;
			if (mIKRotations.TryGetValue(iGoal, out aRotation))
			{
				return aRotation;
			}
			Transform aBone = FindChild(transform, iGoal.ToString());
			return aBone != null ? aBone.rotation : transform.rotation;
		}

		public void SetIKPosition(AvatarIKGoal iGoal, Vector3 iPosition) { mIKPositions[iGoal] = iPosition; }
		// No poses are solved, so the weights have no effect.
		public void SetIKPositionWeight(AvatarIKGoal iGoal, float iValue) { }
		public void SetIKRotation(AvatarIKGoal iGoal, Quaternion iRotation) { mIKRotations[iGoal] = iRotation; }
		public void SetIKRotationWeight(AvatarIKGoal iGoal, float iValue) { }

		private static Transform FindChild(Transform iParent, string iName)
		{
			for (int i = 0; i < iParent.childCount; ++i)
			{
				Transform aChild = iParent.GetChild(i);
				if (aChild.name == iName)
				{
					return aChild;
				}
				Transform aFound = FindChild(aChild, iName);
				if (aFound != null)
				{
					return aFound;
				}
			}
			return null;
		}

		#endregion

		#region Update

		// One animator update: a pending Play or the first matching transition changes the state, then time runs on.
		internal override void EngineTick(float iDelta)
		{
			if (!enabled)
			{
				return;
			}
			string aState = CurrentState();
			if (mPending != null)
			{
				if (mPending != aState || !float.IsNegativeInfinity(mPendingTime))
				{
					Enter(mPending, float.IsNegativeInfinity(mPendingTime) ? 0.0f : mPendingTime);
				}
				mPending = null;
			}
			else if (Transitions != null)
			{
				foreach (AnimatorTransition aTransition in Transitions)
				{
					if (aTransition == null || string.IsNullOrEmpty(aTransition.To))
					{
						continue;
					}
					bool aFromAny = string.IsNullOrEmpty(aTransition.From);
					// From any state a trigger may re-enter the current state (Unity's "can transition to self"); a bool may not.
					if (aFromAny ? aTransition.To == aState && !mTriggers.Contains(aTransition.Parameter) : aTransition.From != aState)
					{
						continue;
					}
					if (IsMet(aTransition))
					{
						Enter(aTransition.To, 0.0f);
						break;
					}
				}
			}
			mNormalizedTime += iDelta * mSpeed;
		}

		private bool IsMet(AnimatorTransition iTransition)
		{
			if (string.IsNullOrEmpty(iTransition.Parameter))
			{
				return mNormalizedTime >= 1.0f;
			}
			if (mTriggers.Remove(iTransition.Parameter))
			{
				return true;
			}
			bool aValue;
			return mBools.TryGetValue(iTransition.Parameter, out aValue) && aValue == iTransition.Value;
		}

		private void Enter(string iState, float iNormalizedTime)
		{
			mState = iState;
			mNormalizedTime = iNormalizedTime;
		}

		private string CurrentState()
		{
			if (mState == null)
			{
				mState = DefaultState != null ? Resolve(DefaultState) : "";
			}
			return mState;
		}

		// "Base Layer.X" is X; a short name stands for the one table state whose path ends with it.
		private string Resolve(string iName)
		{
			if (iName.StartsWith(LAYER_NAME + "."))
			{
				iName = iName.Substring(LAYER_NAME.Length + 1);
			}
			string aMatch = null;
			foreach (string aKnown in KnownStates())
			{
				if (aKnown == iName)
				{
					return iName;
				}
				if (aKnown.EndsWith("." + iName))
				{
					aMatch = (aMatch == null || aMatch == aKnown) ? aKnown : iName;
				}
			}
			return aMatch ?? iName;
		}

		private IEnumerable<string> KnownStates()
		{
			if (!string.IsNullOrEmpty(DefaultState)) { yield return DefaultState; }
			if (Transitions != null)
			{
				foreach (AnimatorTransition aTransition in Transitions)
				{
					if (aTransition == null) { continue; }
					if (!string.IsNullOrEmpty(aTransition.From)) { yield return aTransition.From; }
					if (!string.IsNullOrEmpty(aTransition.To)) { yield return aTransition.To; }
				}
			}
			if (StateTags != null)
			{
				foreach (string aItem in StateTags)
				{
					int aColon = aItem.IndexOf(':');
					if (aColon > 0) { yield return aItem.Substring(0, aColon); }
				}
			}
		}

		private string TagOf(string iState)
		{
			if (StateTags != null)
			{
				foreach (string aItem in StateTags)
				{
					int aColon = aItem.IndexOf(':');
					if (aColon > 0 && aItem.Substring(0, aColon) == iState)
					{
						return aItem.Substring(aColon + 1);
					}
				}
			}
			return "";
		}

		#endregion
	}
}
