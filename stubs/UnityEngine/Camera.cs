// Stand-in for UnityEngine.Camera: pinhole or orthographic projection math from its transform and the screen size; nothing is drawn.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] private float mFieldOfView = 60.0f;
		[SerializeField] private bool mOrthographic = false;
		[SerializeField] private float mOrthographicSize = 5.0f;
		[SerializeField] private float mNearClipPlane = 0.3f;
		[SerializeField] private float mFarClipPlane = 1000.0f;
		[SerializeField] private float mDepth = 0.0f;
		[SerializeField] private CameraClearFlags mClearFlags = (CameraClearFlags)1;	// Skybox
		/// <summary>
		/// No rect property exists here, so the viewport rectangle keeps its serialized value;
		/// Unity lets scripts set camera.rect.
		/// </summary>
		[SerializeField] private Rect mRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
		[SerializeField] private TransparencySortMode mTransparencySortMode = default(TransparencySortMode);

		/// <summary>
		/// Unity keeps a set aspect until ResetAspect, which this stub lacks; here any value of
		/// zero or less makes the aspect follow the screen again.
		/// </summary>
		private float mAspect = -1.0f;	// set aspect; negative follows the screen

		public float fieldOfView { get { return mFieldOfView; } set { mFieldOfView = value; } }
		public bool orthographic { get { return mOrthographic; } set { mOrthographic = value; } }
		public float orthographicSize { get { return mOrthographicSize; } set { mOrthographicSize = value; } }
		public float nearClipPlane { get { return mNearClipPlane; } set { mNearClipPlane = value; } }
		public float farClipPlane { get { return mFarClipPlane; } set { mFarClipPlane = value; } }
		public float depth { get { return mDepth; } set { mDepth = value; } }
		public CameraClearFlags clearFlags { get { return mClearFlags; } set { mClearFlags = value; } }
		public TransparencySortMode transparencySortMode { get { return mTransparencySortMode; } set { mTransparencySortMode = value; } }

		public float aspect
		{
			get
			{
				if (mAspect > 0.0f)
				{
					return mAspect;
				}
				float aHeight = Screen.height * mRect.height;
				return aHeight > 0.0f ? Screen.width * mRect.width / aHeight : 1.0f;
			}
			set { mAspect = value; }
		}

		public Rect pixelRect
		{
			get { return new Rect(mRect.x * Screen.width, mRect.y * Screen.height, mRect.width * Screen.width, mRect.height * Screen.height); }
		}

		#region Projection

		/// <summary>
		/// Unity's projectionMatrix and worldToCameraMatrix are absent; points are projected here
		/// straight from the transform's axes and the vertical field of view.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 iPosition)
		{
			Vector3 aRight, aUp, aForward;
			GetAxes(out aRight, out aUp, out aForward);
			Vector3 aDelta = iPosition - transform.position;
			float aX = Dot(aDelta, aRight);
			float aY = Dot(aDelta, aUp);
			float aZ = Dot(aDelta, aForward);
			float aHalfHeight = HalfHeightAt(aZ);
			if (aHalfHeight == 0.0f)
			{
				return new Vector3(0.5f, 0.5f, aZ);
			}
			return new Vector3(0.5f + aX / (aHalfHeight * aspect) * 0.5f, 0.5f + aY / aHalfHeight * 0.5f, aZ);
		}

		public Vector3 ViewportToWorldPoint(Vector3 iPosition)
		{
			Vector3 aRight, aUp, aForward;
			GetAxes(out aRight, out aUp, out aForward);
			float aHalfHeight = HalfHeightAt(iPosition.z);
			float aX = (iPosition.x - 0.5f) * 2.0f * aHalfHeight * aspect;
			float aY = (iPosition.y - 0.5f) * 2.0f * aHalfHeight;
			return transform.position + aRight * aX + aUp * aY + aForward * iPosition.z;
		}

		public Vector3 WorldToScreenPoint(Vector3 iPosition)
		{
			Vector3 aViewport = WorldToViewportPoint(iPosition);
			Rect aPixels = pixelRect;
			return new Vector3(aPixels.x + aViewport.x * aPixels.width, aPixels.y + aViewport.y * aPixels.height, aViewport.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 iPosition)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(iPosition));
		}

		public Vector3 ScreenToViewportPoint(Vector3 iPosition)
		{
			Rect aPixels = pixelRect;
			return new Vector3(
				aPixels.width != 0.0f ? (iPosition.x - aPixels.x) / aPixels.width : 0.0f,
				aPixels.height != 0.0f ? (iPosition.y - aPixels.y) / aPixels.height : 0.0f,
				iPosition.z);
		}

		// From the near plane through the screen point: away from the eye, or along the view for orthographic.
		public Ray ScreenPointToRay(Vector3 iPosition)
		{
			Vector3 aViewport = ScreenToViewportPoint(iPosition);
			Vector3 aOrigin = ViewportToWorldPoint(new Vector3(aViewport.x, aViewport.y, mNearClipPlane));
			Vector3 aRight, aUp, aForward;
			GetAxes(out aRight, out aUp, out aForward);
			Vector3 aDirection = mOrthographic ? aForward : (aOrigin - transform.position);
			return new Ray(aOrigin, aDirection.normalized);
		}

		private float HalfHeightAt(float iDistance)
		{
			if (mOrthographic)
			{
				return mOrthographicSize;
			}
			return iDistance * (float)System.Math.Tan(mFieldOfView * 0.5 * System.Math.PI / 180.0);
		}

		private void GetAxes(out Vector3 oRight, out Vector3 oUp, out Vector3 oForward)
		{
			Quaternion aRotation = transform.rotation;
			oRight = aRotation * Vector3.right;
			oUp = aRotation * Vector3.up;
			oForward = aRotation * Vector3.forward;
		}

		private static float Dot(Vector3 iA, Vector3 iB)
		{
			return iA.x * iB.x + iA.y * iB.y + iA.z * iB.z;
		}

		#endregion
	}
}
