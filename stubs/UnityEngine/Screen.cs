// Stand-in for UnityEngine.Screen: a portrait 480x800 screen unless the host or a test sets another size.
namespace UnityEngine
{
	public static class Screen
	{
		private static int sWidth = 480;
		private static int sHeight = 800;

		public static int width { get { return sWidth; } }
		public static int height { get { return sHeight; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
	}
}
