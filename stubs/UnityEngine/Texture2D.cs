// Stand-in for UnityEngine.Texture2D: a texture whose pixels are kept in memory.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private Color[] mPixels;

		public Texture2D(int iWidth, int iHeight, TextureFormat iFormat, bool iMipmap)
		{
			mWidth = iWidth;
			mHeight = iHeight;
			mPixels = new Color[iWidth * iHeight];
		}

		public void SetPixel(int iX, int iY, Color iColor)
		{
			if(iX < 0 || iY < 0 || iX >= mWidth || iY >= mHeight) { return; }
			mPixels[iY * mWidth + iX] = iColor;
		}

		/// <summary>Uploads to the GPU in the engine; nothing to do headless.</summary>
		public void Apply() { }
	}
}
