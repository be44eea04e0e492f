// Stand-in for UnityEngine.Texture: the base of textures; only its size.
namespace UnityEngine
{
	public class Texture : Object
	{
		protected int mWidth;
		protected int mHeight;
	}
}
