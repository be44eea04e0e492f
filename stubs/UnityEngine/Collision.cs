// Stand-in for UnityEngine.Collision: what OnCollisionEnter/Stay/Exit receive about the other collider.
namespace UnityEngine
{
	public class Collision
	{
		internal Collider mCollider;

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
	}
}
