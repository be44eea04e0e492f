// Stand-in for UnityEngine.LayerMask: a bit mask of layers, convertible to and from int.
namespace UnityEngine
{
	public struct LayerMask
	{
		// The engine's built-in layer names; the project's own layers are used by number.
		private static readonly string[] sLayerNames = new string[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		private int mMask;

		public int value { get { return mMask; } set { mMask = value; } }

		public static implicit operator int(LayerMask iMask) { return iMask.mMask; }

		public static implicit operator LayerMask(int iIntVal)
		{
			LayerMask aMask;
			aMask.mMask = iIntVal;
			return aMask;
		}

		public static string LayerToName(int iLayer) { return (iLayer >= 0 && iLayer < sLayerNames.Length) ? sLayerNames[iLayer] : ""; }

		public static int NameToLayer(string iLayerName)
		{
			if(string.IsNullOrEmpty(iLayerName)) { return -1; }
			return System.Array.IndexOf(sLayerNames, iLayerName);
		}

		public static int GetMask(params string[] iLayerNames)
		{
			int aMask = 0;
			foreach(string aName in iLayerNames) {
				int aLayer = NameToLayer(aName);
				if(aLayer != -1) { aMask |= 1 << aLayer; }
			}
			return aMask;
		}
	}
}
