// Stand-in for UnityEngine.TransparencySortMode: how a camera sorts transparent objects.
namespace UnityEngine
{
	public enum TransparencySortMode
	{
		Orthographic = 2
	}
}
