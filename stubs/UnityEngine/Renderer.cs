// Stand-in for UnityEngine.Renderer: holds its switches and materials; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] private bool mEnabled = true;
		[SerializeField] private bool mCastShadows = true;
		[SerializeField] private bool mReceiveShadows = true;
		[SerializeField] private bool mUseLightProbes = false;
		[SerializeField] private Material mSharedMaterial;

		private Material mInstance;	// the renderer's own copy made by `material`

		public bool enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; }
		}

		public bool castShadows
		{
			get { return mCastShadows; }
			set { mCastShadows = value; }
		}

		public bool receiveShadows
		{
			get { return mReceiveShadows; }
			set { mReceiveShadows = value; }
		}

		public bool useLightProbes
		{
			get { return mUseLightProbes; }
			set { mUseLightProbes = value; }
		}

		public Material sharedMaterial
		{
			get { return mSharedMaterial; }
			set
			{
				mSharedMaterial = value;
				mInstance = null;
			}
		}

		// As Unity: the first read copies the shared material, so changes stay on this renderer.
		public Material material
		{
			get
			{
				if (mInstance == null || mInstance != mSharedMaterial)
				{
					mInstance = mSharedMaterial != null ? new Material(mSharedMaterial) : new Material();
					mSharedMaterial = mInstance;
				}
				return mInstance;
			}
			set { sharedMaterial = value; }
		}
	}
}
