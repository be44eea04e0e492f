// Stand-in for UnityEngine.LayerMask: a bit mask of layers, convertible to and from int.
namespace UnityEngine
{
	public struct LayerMask
	{
		private int mMask;

		public static implicit operator int(LayerMask iMask) { return iMask.mMask; }

		public static implicit operator LayerMask(int iIntVal)
		{
			LayerMask aMask;
			aMask.mMask = iIntVal;
			return aMask;
		}
	}
}
