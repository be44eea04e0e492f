using UnityEngine;

/// <summary>
/// The rope's physical end: a collider with a rigidbody that keeps to its rope locator. While
/// kinematic it is moved onto the locator; otherwise it is pulled toward it like a hanging end.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class RopeCollision : MonoBehaviour
{
	#region メンバ変数

	public float	Stiffness		= 0.5f;		// 非キネマティック時の追従の強さ（0..1）

	Transform		mTarget;

	#endregion

	#region パブリック

	/// <summary>
	/// 追従するロケータを設定する
	/// </summary>
	public void SetUp( Transform iTarget )
	{
		mTarget = iTarget;
		if ( mTarget != null ) rigidbody.position = mTarget.position;
	}

	/// <summary>
	/// 当たり判定を返す
	/// </summary>
	public Collider GetCollider()
	{
		return collider;
	}

	#endregion

	void FixedUpdate()
	{
		if ( mTarget == null ) return;

		if ( rigidbody.isKinematic )
		{
			rigidbody.MovePosition( mTarget.position );
		}
		else
		{
			// A free end closes Stiffness of the gap each physics step, e.g. 0.5 halves it.
			float aStep = ST_Singleton<ST_Time>.GetInstance().GetFixedDeltaTime();
			if ( aStep > 0f ) rigidbody.velocity = ( mTarget.position - rigidbody.position ) * Stiffness / aStep;
		}
	}
}
