// Stand-in for UnityEngine.HideFlags (editor visibility flags; kept, no effect headless).
using System;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		HideInHierarchy = 1,
		DontSave = 4,
		NotEditable = 8,
		HideAndDontSave = 13
	}
}
