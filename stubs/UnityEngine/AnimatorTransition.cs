// Stand-in extra for the Animator: one row of the prefab's transition table, the plainest form of a controller asset.
namespace UnityEngine
{
	[System.Serializable]
	public class AnimatorTransition
	{
		public string From;			// state it leaves; empty = any state
		public string Parameter;	// trigger or bool; empty = when the state has played once (normalizedTime 1)
		public bool Value = true;	// the bool value that fires it (a trigger always fires)
		public string To;			// state it reaches
	}
}
