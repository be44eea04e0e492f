// Stand-in for UnityEngine.Transform: the hierarchy and its position, rotation and scale (TRS).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal List<Transform> mChildren = new List<Transform>();
		private Vector3 mLocalPosition = Vector3.zero;
		private Quaternion mLocalRotation = Quaternion.identity;
		private Vector3 mLocalScale = Vector3.one;

		#region Hierarchy
		public Transform parent
		{
			get { return mParent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform iParent, bool iWorldPositionStays)
		{
			if (iParent == null) { iParent = null; }
			if (ReferenceEquals(iParent, mParent)) { return; }
			for (Transform aCheck = iParent; aCheck != null; aCheck = aCheck.mParent)
			{
				if (aCheck == this) { return; }
			}
			Vector3 aPosition = position;
			Quaternion aRotation = rotation;
			Vector3 aScale = lossyScale;
			EngineLoop.ChangeHierarchy(gameObject, () =>
			{
				if (mParent != null) { mParent.mChildren.Remove(this); }
				mParent = iParent;
				if (iParent != null) { iParent.mChildren.Add(this); }
			});
			if (iWorldPositionStays)
			{
				rotation = aRotation;
				position = aPosition;
				Vector3 aParentScale = mParent != null ? mParent.lossyScale : Vector3.one;
				mLocalScale = new Vector3(Div(aScale.x, aParentScale.x), Div(aScale.y, aParentScale.y), Div(aScale.z, aParentScale.z));
			}
		}

		public Transform root
		{
			get
			{
				Transform aRoot = this;
				while (aRoot.mParent != null) { aRoot = aRoot.mParent; }
				return aRoot;
			}
		}

		public int childCount { get { return mChildren.Count; } }

		/// <summary>
		/// An index outside 0 to childCount - 1 throws the list's ArgumentOutOfRangeException in
		/// this stub, where Unity throws a UnityException reporting the child out of bounds.
		/// </summary>
		public Transform GetChild(int iIndex) { return mChildren[iIndex]; }

		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }

		public Transform Find(string iName)
		{
			Transform aCurrent = this;
			foreach (string aPart in iName.Split('/'))
			{
				Transform aNext = null;
				if (aPart == "..") { aNext = aCurrent.mParent; }
				else if (aPart == "." || aPart == "") { aNext = aCurrent; }
				else
				{
					foreach (Transform aChild in aCurrent.mChildren)
					{
						if (aChild.gameObject.name == aPart) { aNext = aChild; break; }
					}
				}
				if (aNext == null) { return null; }
				aCurrent = aNext;
			}
			return aCurrent;
		}
		#endregion

		#region Local TRS
		public Vector3 localPosition
		{
			get { return mLocalPosition; }
			set { mLocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return mLocalRotation; }
			set { mLocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return mLocalScale; }
			set { mLocalScale = value; }
		}
		#endregion

		#region World TRS
		public Vector3 position
		{
			get { return mParent != null ? mParent.TransformPoint(mLocalPosition) : mLocalPosition; }
			set { mLocalPosition = mParent != null ? mParent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return mParent != null ? mParent.rotation * mLocalRotation : mLocalRotation; }
			set { mLocalRotation = mParent != null ? Quaternion.Inverse(mParent.rotation) * value : value; }
		}

		// Product of the scales up the hierarchy (rotation skew ignored).
		public Vector3 lossyScale
		{
			get { return mParent != null ? Vector3.Scale(mParent.lossyScale, mLocalScale) : mLocalScale; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 aLocal = Matrix4x4.TRS(mLocalPosition, mLocalRotation, mLocalScale);
				return mParent != null ? mParent.localToWorldMatrix * aLocal : aLocal;
			}
		}
		#endregion

		#region Conversions
		public Vector3 TransformPoint(Vector3 iPosition)
		{
			Vector3 aLocal = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, iPosition);
			return mParent != null ? mParent.TransformPoint(aLocal) : aLocal;
		}

		public Vector3 InverseTransformPoint(Vector3 iPosition)
		{
			Vector3 aLocal = mParent != null ? mParent.InverseTransformPoint(iPosition) : iPosition;
			Vector3 aUnrotated = Quaternion.Inverse(mLocalRotation) * (aLocal - mLocalPosition);
			return new Vector3(Div(aUnrotated.x, mLocalScale.x), Div(aUnrotated.y, mLocalScale.y), Div(aUnrotated.z, mLocalScale.z));
		}

		private static float Div(float iA, float iB) { return iB != 0f ? iA / iB : 0f; }
		#endregion

		#region Movement
		// Turns by these Euler angles in its own frame.
		public void Rotate(float iX, float iY, float iZ) { mLocalRotation = mLocalRotation * Quaternion.Euler(new Vector3(iX, iY, iZ)); }
		#endregion
	}
}
