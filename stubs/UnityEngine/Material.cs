// Stand-in for UnityEngine.Material: keeps its colour and texture offset; no shader runs.
namespace UnityEngine
{
	public class Material : Object
	{
		[SerializeField] private Color mColor = Color.white;

		public Vector2 mainTextureOffset { get; set; }

		public Material()
		{
		}

		public Material(Material iSource)
		{
			if (iSource != null)
			{
				mColor = iSource.mColor;
				mainTextureOffset = iSource.mainTextureOffset;
				name = iSource.name;
			}
		}

		public Color color
		{
			get { return mColor; }
			set { mColor = value; }
		}
	}
}
