// Stand-in for UnityEngine.Rigidbody: moved by velocity, forces and gravity each fixed step; no collision response.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		[SerializeField] private bool mIsKinematic = false;
		[SerializeField] private bool mUseGravity = true;
		[SerializeField] private float mMass = 1.0f;
		[SerializeField] private RigidbodyConstraints mConstraints;

		private Vector3 mVelocity;
		private Vector3 mAcceleration;		// Force / Acceleration, applied over the next step
		private Vector3 mVelocityChange;	// Impulse / VelocityChange, applied at the next step

		public Vector3 velocity
		{
			get { return mVelocity; }
			set { mVelocity = value; }
		}

		public bool isKinematic
		{
			get { return mIsKinematic; }
			set { mIsKinematic = value; }
		}

		public bool useGravity
		{
			get { return mUseGravity; }
			set { mUseGravity = value; }
		}

		public float mass
		{
			get { return mMass; }
			set { mMass = value; }
		}

		public RigidbodyConstraints constraints
		{
			get { return mConstraints; }
			set { mConstraints = value; }
		}

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public void AddForce(Vector3 iForce)
		{
			AddForce(iForce, ForceMode.Force);
		}

		public void AddForce(Vector3 iForce, ForceMode iMode)
		{
			float aMass = mMass > 0.0f ? mMass : 1.0f;
			switch (iMode)
			{
			case ForceMode.Force:			mAcceleration += iForce * (1.0f / aMass); break;
			case ForceMode.Acceleration:	mAcceleration += iForce; break;
			case ForceMode.Impulse:			mVelocityChange += iForce * (1.0f / aMass); break;
			case ForceMode.VelocityChange:	mVelocityChange += iForce; break;
			}
		}

		public void MovePosition(Vector3 iPosition)
		{
			// Moves the transform at once, while Unity applies MovePosition during the next
			// physics step.
			transform.position = iPosition;
		}

		public void MoveRotation(Quaternion iRotation)
		{
			// Turns the transform at once, while Unity applies MoveRotation at the next physics
			// step.
			transform.rotation = iRotation;
		}

		// One fixed step of motion (called by Physics.Simulate).
		internal void Integrate(float iStep)
		{
			Vector3 aAcceleration = mAcceleration;
			Vector3 aVelocityChange = mVelocityChange;
			mAcceleration = Vector3.zero;
			mVelocityChange = Vector3.zero;
			if (mIsKinematic)
			{
				return;
			}
			if (mUseGravity)
			{
				aAcceleration += Physics.gravity;
			}
			mVelocity += aVelocityChange + aAcceleration * iStep;
			// FreezePositionX/Y/Z are bits 2, 4 and 8.
			int aFlags = (int)mConstraints;
			if ((aFlags & 2) != 0) { mVelocity.x = 0.0f; }
			if ((aFlags & 4) != 0) { mVelocity.y = 0.0f; }
			if ((aFlags & 8) != 0) { mVelocity.z = 0.0f; }
			if (mVelocity != Vector3.zero)
			{
				transform.position = transform.position + mVelocity * iStep;
			}
		}
	}
}
