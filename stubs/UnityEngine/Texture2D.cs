// Stand-in for UnityEngine.Texture2D: a texture whose pixels are kept in memory.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private Color[] mPixels;

		public TextureFormat format { get; private set; }
		public int mipmapCount { get; private set; }

		public Texture2D(int iWidth, int iHeight, TextureFormat iFormat, bool iMipmap)
		{
			mWidth = iWidth;
			mHeight = iHeight;
			format = iFormat;
			mipmapCount = iMipmap ? 1 + (int)System.Math.Floor(System.Math.Log(System.Math.Max(1, System.Math.Max(iWidth, iHeight)), 2)) : 1;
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
