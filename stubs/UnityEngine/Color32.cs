// Stand-in for UnityEngine.Color32: an RGBA colour of bytes (0..255).
namespace UnityEngine
{
	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte iR, byte iG, byte iB, byte iA) { r = iR; g = iG; b = iB; a = iA; }

		public static implicit operator Color(Color32 iC) { return new Color(iC.r / 255f, iC.g / 255f, iC.b / 255f, iC.a / 255f); }

		public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
	}
}
