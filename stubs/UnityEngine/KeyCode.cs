// Stand-in for UnityEngine.KeyCode: keys and mouse buttons (the engine's values, the common subset).
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}
}
