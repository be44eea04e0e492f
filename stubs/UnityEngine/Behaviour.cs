// Stand-in for UnityEngine.Behaviour: a component that can be enabled or disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool mBehaviourEnabled = true;

		public bool enabled
		{
			get { return mBehaviourEnabled; }
			set
			{
				if (mBehaviourEnabled == value) { return; }
				mBehaviourEnabled = value;
				EngineLoop.EnabledChanged(this);
			}
		}
	}
}
