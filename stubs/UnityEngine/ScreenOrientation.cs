// Stand-in for UnityEngine.ScreenOrientation: the screen's orientation.
namespace UnityEngine
{
	public enum ScreenOrientation
	{
		Portrait = 1,
		AutoRotation = 5
	}
}
