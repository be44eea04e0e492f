// Stand-in for UnityEngine.Collision: what OnCollisionEnter/Stay/Exit receive about the other collider.
namespace UnityEngine
{
	public class Collision
	{
		internal Collider mCollider;
		internal Vector3 mRelativeVelocity;
		internal ContactPoint[] mContacts;

		public Collider collider { get { return mCollider; } }
		public Rigidbody rigidbody { get { return mCollider != null ? mCollider.attachedRigidbody : null; } }

		// The other body's object, or the other collider's when it has no Rigidbody.
		public GameObject gameObject
		{
			get
			{
				Rigidbody aBody = rigidbody;
				return aBody != null ? aBody.gameObject : (mCollider != null ? mCollider.gameObject : null);
			}
		}

		public Transform transform
		{
			get
			{
				GameObject aObject = gameObject;
				return aObject != null ? aObject.transform : null;
			}
		}

		public Vector3 relativeVelocity { get { return mRelativeVelocity; } }
		public ContactPoint[] contacts { get { return mContacts; } }
	}
}
