// Stand-in for UnityEngine.GUI: immediate-mode GUI state; nothing is drawn headless.
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawTexture(Rect iPosition, Texture iImage) { }
	}
}
