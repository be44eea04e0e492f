// Stand-in for UnityEngine.AudioClip: a name and a length in seconds (1 s unless the prefab gives one); no audio data.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		private float mLength = 1.0f;

		public float length
		{
			get { return mLength; }
			set { mLength = value; }
		}
	}
}
