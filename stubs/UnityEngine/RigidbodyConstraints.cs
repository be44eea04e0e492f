// Stand-in for UnityEngine.RigidbodyConstraints: frozen axes of a Rigidbody.
namespace UnityEngine
{
	[System.Flags]
	public enum RigidbodyConstraints
	{
		FreezeRotation = 112
	}
}
