// Stand-in for UnityEngine.Collider: a shape whose world bounding box is all the physics stand-in tests.
namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] private bool mEnabled = true;
		[SerializeField] private bool mIsTrigger = false;

		public bool enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; }
		}

		public bool isTrigger
		{
			get { return mIsTrigger; }
			set { mIsTrigger = value; }
		}

		// The Rigidbody on this object or the nearest ancestor, as Unity attaches compound colliders.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform aTransform = transform; aTransform != null; aTransform = aTransform.parent)
				{
					Rigidbody aBody = aTransform.GetComponent<Rigidbody>();
					if (aBody != null)
					{
						return aBody;
					}
				}
				return null;
			}
		}

		// World axis-aligned box around the shape.
		public Bounds bounds
		{
			get { return GetWorldBounds(); }
		}

		internal virtual Bounds GetWorldBounds()
		{
			Vector3 aCenter;
			Vector3 aSize;
			GetLocalBox(out aCenter, out aSize);
			return TransformBox(transform, aCenter, aSize);
		}

		// Box in the collider's own space; the unit box unless a shape says otherwise.
		internal virtual void GetLocalBox(out Vector3 oCenter, out Vector3 oSize)
		{
			oCenter = Vector3.zero;
			oSize = Vector3.one;
		}

		internal bool IsLive()
		{
			return this != null && mEnabled && gameObject.activeInHierarchy;
		}

		internal static Bounds TransformBox(Transform iTransform, Vector3 iCenter, Vector3 iSize)
		{
			Vector3 aHalf = iSize * 0.5f;
			Vector3 aMin = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
			Vector3 aMax = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
			for (int i = 0; i < 8; ++i)
			{
				Vector3 aCorner = new Vector3(
					iCenter.x + ((i & 1) == 0 ? -aHalf.x : aHalf.x),
					iCenter.y + ((i & 2) == 0 ? -aHalf.y : aHalf.y),
					iCenter.z + ((i & 4) == 0 ? -aHalf.z : aHalf.z));
				Vector3 aWorld = iTransform.TransformPoint(aCorner);
				aMin = new Vector3(System.Math.Min(aMin.x, aWorld.x), System.Math.Min(aMin.y, aWorld.y), System.Math.Min(aMin.z, aWorld.z));
				aMax = new Vector3(System.Math.Max(aMax.x, aWorld.x), System.Math.Max(aMax.y, aWorld.y), System.Math.Max(aMax.z, aWorld.z));
			}
			return new Bounds((aMin + aMax) * 0.5f, aMax - aMin);
		}
	}
}
