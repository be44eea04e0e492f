// Stand-in for UnityEngine.Space: the frame Transform.Translate/Rotate work in.
namespace UnityEngine
{
	public enum Space
	{
		Self = 1
	}
}
