// Stand-in for UnityEngine.AnimationClip: a name and a length in seconds (1 s unless the prefab gives one); no curves.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		private float mLength = 1.0f;

		public float length
		{
			get { return mLength; }
			set { mLength = value; }
		}
	}
}
