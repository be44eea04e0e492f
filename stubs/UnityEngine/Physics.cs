// Stand-in for UnityEngine.Physics: queries and contacts by the colliders' world bounding boxes only, no physics engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		private static Vector3 sGravity = new Vector3(0.0f, -9.81f, 0.0f);

		// Overlapping pairs of the last step, with whether they touch as triggers.
		private static Dictionary<ColliderPair, bool> sPairs = new Dictionary<ColliderPair, bool>();

		public static Vector3 gravity
		{
			get { return sGravity; }
			set { sGravity = value; }
		}

		#region Queries

		public static bool Raycast(Ray iRay, out RaycastHit oHitInfo, float iMaxDistance, int iLayerMask)
		{
			return Raycast(iRay.origin, iRay.direction, out oHitInfo, iMaxDistance, iLayerMask);
		}

		public static bool Raycast(Vector3 iOrigin, Vector3 iDirection, out RaycastHit oHitInfo, float iMaxDistance)
		{
			return Raycast(iOrigin, iDirection, out oHitInfo, iMaxDistance, DefaultRaycastLayers);
		}

		// The nearest hit along the ray.
		public static bool Raycast(Vector3 iOrigin, Vector3 iDirection, out RaycastHit oHitInfo, float iMaxDistance, int iLayerMask)
		{
			oHitInfo = new RaycastHit();
			bool aFound = false;
			Ray aRay = new Ray(iOrigin, iDirection);
			foreach (Collider aCollider in LiveColliders(iLayerMask))
			{
				RaycastHit aHit;
				if (RaycastCollider(aCollider, aRay, iMaxDistance, out aHit) && (!aFound || aHit.distance < oHitInfo.distance))
				{
					oHitInfo = aHit;
					aFound = true;
				}
			}
			return aFound;
		}

		public static RaycastHit[] RaycastAll(Ray iRay, float iMaxDistance, int iLayerMask)
		{
			List<RaycastHit> aHits = new List<RaycastHit>();
			foreach (Collider aCollider in LiveColliders(iLayerMask))
			{
				RaycastHit aHit;
				if (RaycastCollider(aCollider, iRay, iMaxDistance, out aHit))
				{
					aHits.Add(aHit);
				}
			}
			// Hits come sorted nearest first here, while Unity leaves the order of RaycastAll
			// results undefined.
			aHits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return aHits.ToArray();
		}

		public static bool CheckSphere(Vector3 iPosition, float iRadius, int iLayerMask)
		{
			return OverlapSphere(iPosition, iRadius, iLayerMask).Length > 0;
		}

		public static Collider[] OverlapSphere(Vector3 iPosition, float iRadius)
		{
			return OverlapSphere(iPosition, iRadius, AllLayers);
		}

		public static Collider[] OverlapSphere(Vector3 iPosition, float iRadius, int iLayerMask)
		{
			List<Collider> aResult = new List<Collider>();
			foreach (Collider aCollider in LiveColliders(iLayerMask))
			{
				if ((ClosestPoint(aCollider.bounds, iPosition) - iPosition).sqrMagnitude <= iRadius * iRadius)
				{
					aResult.Add(aCollider);
				}
			}
			return aResult.ToArray();
		}

		#endregion

		#region Simulation

		// One fixed step: bodies move, then overlapping bounds send the trigger and collision messages.
		public static void Simulate(float iStep)
		{
			foreach (Object aObject in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				Rigidbody aBody = (Rigidbody)aObject;
				if (aBody != null && aBody.gameObject.activeInHierarchy)
				{
					aBody.Integrate(iStep);
				}
			}

			List<Collider> aColliders = LiveColliders(AllLayers);
			Bounds[] aBounds = new Bounds[aColliders.Count];
			Rigidbody[] aAttached = new Rigidbody[aColliders.Count];
			for (int i = 0; i < aColliders.Count; ++i)
			{
				aBounds[i] = aColliders[i].bounds;
				aAttached[i] = aColliders[i].attachedRigidbody;
			}
			Dictionary<ColliderPair, bool> aPairs = new Dictionary<ColliderPair, bool>();
			List<ColliderPair> aOrder = new List<ColliderPair>();
			for (int i = 0; i < aColliders.Count; ++i)
			{
				for (int j = i + 1; j < aColliders.Count; ++j)
				{
					bool aIsTrigger;
					if (Interacts(aColliders[i], aAttached[i], aColliders[j], aAttached[j], out aIsTrigger) && Overlaps(aBounds[i], aBounds[j]))
					{
						ColliderPair aPair = new ColliderPair(aColliders[i], aColliders[j]);
						aPairs[aPair] = aIsTrigger;
						aOrder.Add(aPair);
					}
				}
			}

			Dictionary<ColliderPair, bool> aPrevious = sPairs;
			sPairs = aPairs;
			foreach (ColliderPair aPair in aOrder)
			{
				bool aWasTrigger;
				bool aStay = aPrevious.TryGetValue(aPair, out aWasTrigger) && aWasTrigger == aPairs[aPair];
				Notify(aPair, aPairs[aPair], aStay ? "Stay" : "Enter");
			}
			// Unity sends no Exit for a collider that was disabled, deactivated or destroyed.
			foreach (KeyValuePair<ColliderPair, bool> aEntry in aPrevious)
			{
				bool aIsTrigger;
				if (!aPairs.TryGetValue(aEntry.Key, out aIsTrigger) || aIsTrigger != aEntry.Value)
				{
					if (aEntry.Key.mA.IsLive() && aEntry.Key.mB.IsLive())
					{
						Notify(aEntry.Key, aEntry.Value, "Exit");
					}
				}
			}
		}

		// Unity reports a pair only when a Rigidbody is involved (a moving, non-kinematic one for collisions)
		// and the two colliders do not belong to the same body.
		private static bool Interacts(Collider iA, Rigidbody iBodyA, Collider iB, Rigidbody iBodyB, out bool oIsTrigger)
		{
			oIsTrigger = iA.isTrigger || iB.isTrigger;
			if (iBodyA == null && iBodyB == null)
			{
				return false;
			}
			if (iBodyA == iBodyB)
			{
				return false;
			}
			if (oIsTrigger)
			{
				return true;
			}
			return (iBodyA != null && !iBodyA.isKinematic) || (iBodyB != null && !iBodyB.isKinematic);
		}

		private static void Notify(ColliderPair iPair, bool iIsTrigger, string iPhase)
		{
			Send(iPair.mA, iPair.mB, iIsTrigger, iPhase);
			Send(iPair.mB, iPair.mA, iIsTrigger, iPhase);
		}

		// To the collider's object and, for a compound collider, to its body's object as well.
		private static void Send(Collider iThis, Collider iOther, bool iIsTrigger, string iPhase)
		{
			// A handler of the first message may have removed either collider.
			if (!iThis.IsLive() || !iOther.IsLive())
			{
				return;
			}
			string aMessage = (iIsTrigger ? "OnTrigger" : "OnCollision") + iPhase;
			object aArgument = iIsTrigger ? (object)iOther : MakeCollision(iOther);
			GameObject aObject = iThis.gameObject;
			Rigidbody aBody = iThis.attachedRigidbody;
			aObject.SendMessage(aMessage, aArgument, SendMessageOptions.DontRequireReceiver);
			if (aBody != null && aBody.gameObject != aObject && aBody.gameObject.activeInHierarchy)
			{
				aBody.gameObject.SendMessage(aMessage, aArgument, SendMessageOptions.DontRequireReceiver);
			}
		}

		// The game reads only who was hit: no contact points or relative velocity are worked out.
		private static Collision MakeCollision(Collider iOther)
		{
			Collision aCollision = new Collision();
			aCollision.mCollider = iOther;
			return aCollision;
		}

		#endregion

		#region Geometry

		private static List<Collider> LiveColliders(int iLayerMask)
		{
			List<Collider> aResult = new List<Collider>();
			foreach (Object aObject in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider aCollider = aObject as Collider;
				if (aCollider != null && aCollider.IsLive() && ((1 << aCollider.gameObject.layer) & iLayerMask) != 0)
				{
					aResult.Add(aCollider);
				}
			}
			return aResult;
		}

		// Slab test of the ray against the collider's world box; a ray starting inside finds nothing, as in Unity.
		private static bool RaycastCollider(Collider iCollider, Ray iRay, float iMaxDistance, out RaycastHit oHitInfo)
		{
			oHitInfo = new RaycastHit();
			Bounds aBounds = iCollider.bounds;
			Vector3 aMin = Min(aBounds);
			Vector3 aMax = Max(aBounds);
			Vector3 aOrigin = iRay.origin;
			Vector3 aDirection = iRay.direction.normalized;
			float aEnter = float.NegativeInfinity;
			float aExit = float.PositiveInfinity;
			int aAxis = -1;
			for (int i = 0; i < 3; ++i)
			{
				float aO = Get(aOrigin, i);
				float aD = Get(aDirection, i);
				float aLow = Get(aMin, i);
				float aHigh = Get(aMax, i);
				if (System.Math.Abs(aD) < 1e-8f)
				{
					if (aO < aLow || aO > aHigh)
					{
						return false;
					}
					continue;
				}
				float aT1 = (aLow - aO) / aD;
				float aT2 = (aHigh - aO) / aD;
				if (aT1 > aT2)
				{
					float aSwap = aT1;
					aT1 = aT2;
					aT2 = aSwap;
				}
				if (aT1 > aEnter)
				{
					aEnter = aT1;
					aAxis = i;
				}
				if (aT2 < aExit)
				{
					aExit = aT2;
				}
			}
			if (aAxis < 0 || aEnter > aExit || aEnter < 0.0f || aEnter > iMaxDistance)
			{
				return false;
			}
			// The normal is that of the entered face of the world box, so for a sphere, capsule or
			// mesh collider it differs from the surface normal Unity reports.
			float aSign = Get(aDirection, aAxis) > 0.0f ? -1.0f : 1.0f;
			oHitInfo.point = aOrigin + aDirection * aEnter;
			oHitInfo.normal = new Vector3(aAxis == 0 ? aSign : 0.0f, aAxis == 1 ? aSign : 0.0f, aAxis == 2 ? aSign : 0.0f);
			oHitInfo.distance = aEnter;
			oHitInfo.mCollider = iCollider;
			return true;
		}

		private static Vector3 ClosestPoint(Bounds iBounds, Vector3 iPosition)
		{
			Vector3 aMin = Min(iBounds);
			Vector3 aMax = Max(iBounds);
			return new Vector3(
				System.Math.Min(System.Math.Max(iPosition.x, aMin.x), aMax.x),
				System.Math.Min(System.Math.Max(iPosition.y, aMin.y), aMax.y),
				System.Math.Min(System.Math.Max(iPosition.z, aMin.z), aMax.z));
		}

		private static bool Overlaps(Bounds iA, Bounds iB)
		{
			Vector3 aMinA = Min(iA), aMaxA = Max(iA), aMinB = Min(iB), aMaxB = Max(iB);
			return aMinA.x <= aMaxB.x && aMinB.x <= aMaxA.x
				&& aMinA.y <= aMaxB.y && aMinB.y <= aMaxA.y
				&& aMinA.z <= aMaxB.z && aMinB.z <= aMaxA.z;
		}

		private static Vector3 Min(Bounds iBounds) { return iBounds.center - iBounds.size * 0.5f; }
		private static Vector3 Max(Bounds iBounds) { return iBounds.center + iBounds.size * 0.5f; }
		private static float Get(Vector3 iVector, int iAxis) { return iAxis == 0 ? iVector.x : (iAxis == 1 ? iVector.y : iVector.z); }

		#endregion

		// An unordered pair of colliders, compared by reference.
		private struct ColliderPair : System.IEquatable<ColliderPair>
		{
			public readonly Collider mA;
			public readonly Collider mB;

			public ColliderPair(Collider iA, Collider iB)
			{
				mA = iA;
				mB = iB;
			}

			public bool Equals(ColliderPair iOther)
			{
				return (ReferenceEquals(mA, iOther.mA) && ReferenceEquals(mB, iOther.mB))
					|| (ReferenceEquals(mA, iOther.mB) && ReferenceEquals(mB, iOther.mA));
			}

			public override int GetHashCode()
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(mA) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(mB);
			}
		}
	}
}
