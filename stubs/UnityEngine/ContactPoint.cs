// Stand-in for UnityEngine.ContactPoint: the game names the type, but no Collision hands contacts out here.
namespace UnityEngine
{
	public struct ContactPoint
	{
		public Collider thisCollider { get { return null; } }
	}
}
