// Stand-in for UnityEngine.TextureFormat: pixel formats of textures.
namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32 = 5
	}
}
