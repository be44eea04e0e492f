// Stand-in for UnityEngine.WrapMode: what an animation does at the end of its clip.
namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1
	}
}
