using UnityEngine;
using System.Collections;

/// <summary>
/// The rope from the anchor on the cliff top to the player's rope locators: the upper line runs
/// from the anchor to the start locator, the lower line from the start to the end locator, and a
/// collision body keeps to the end locator. Its wear and break are PlayerController's.
/// </summary>
public class RopeController : MonoBehaviour
{
	#region メンバ変数

	public Transform		UpperLine;					// アンカー〜始点の描画（任意）
	public Transform		LowerLine;					// 始点〜終点の描画（任意）
	public float			CollisionRadius	= 0.1f;		// 終端の当たり判定の半径
	public float			AnchorSpeed		= 5f;		// アンカー移動の補間速度

	Transform				mTop;						// ロープの始点ロケータ
	Transform				mBottom;					// ロープの終点ロケータ
	Vector3					mAnchorPoint;				// 現在のアンカー位置
	Vector3					mAnchorTarget;				// 目標のアンカー位置
	RopeCollision			mCollision;

	#endregion

	#region パブリック

	/// <summary>
	/// プレイヤーのロケータ間にロープを張る
	/// </summary>
	public void SetUp( Transform iTop, Transform iBottom )
	{
		mTop			= iTop;
		mBottom			= iBottom;
		// Until an anchor is given, the rope starts at its own start locator.
		mAnchorPoint	= mTop.position;
		mAnchorTarget	= mAnchorPoint;

		// 当たり判定（プレハブに無ければ作る）
		mCollision = GetComponentInChildren<RopeCollision>();
		if ( mCollision == null )
		{
			GameObject aObject = new GameObject( "RopeCollision" );
			aObject.layer = (int)Layer.ROPE;
			aObject.transform.parent = transform;
			aObject.AddComponent<SphereCollider>().radius = CollisionRadius;
			aObject.AddComponent<Rigidbody>().useGravity = false;
			mCollision = aObject.AddComponent<RopeCollision>();
		}
		mCollision.SetUp( mBottom );

		SetVisible( true );
		UpdateLines();
	}

	/// <summary>
	/// アンカー位置を更新する
	/// iIsSmooth: true eases the anchor there over time, false puts it there at once.
	/// </summary>
	public void UpdateAnchorPoint( Vector3 iPosition, bool iIsSmooth )
	{
		mAnchorTarget = iPosition;
		if ( !iIsSmooth )
			mAnchorPoint = iPosition;
		UpdateLines();
	}

	/// <summary>
	/// 当たり判定を返す
	/// </summary>
	public RopeCollision GetCollision()
	{
		return mCollision;
	}

	/// <summary>
	/// 表示切替
	/// </summary>
	public void SetVisible( bool iVisible )
	{
		// As with the player, visibility swaps the rope layer for the invisible one.
		int aLayer = iVisible ? (int)Layer.ROPE : (int)Layer.INVISIBLE;
		foreach ( Renderer aRenderer in GetComponentsInChildren<Renderer>() )
			aRenderer.gameObject.layer = aLayer;
	}

	/// <summary>
	/// ロープを指定位置へ移す（ワープなど）
	/// The collision end jumps to its locator at once instead of being dragged there.
	/// </summary>
	public void MovePosition( Vector3 iPosition )
	{
		transform.position = iPosition;
		if ( mCollision != null )
		{
			Vector3 aEnd = mBottom != null ? mBottom.position : iPosition;
			mCollision.transform.position = aEnd;
			mCollision.rigidbody.position = aEnd;
			if ( !mCollision.rigidbody.isKinematic ) mCollision.rigidbody.velocity = Vector3.zero;
		}
		UpdateLines();
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public Coroutine Terminate()
	{
		return StartCoroutine( TerminateProcess() );
	}

	#endregion

	IEnumerator TerminateProcess()
	{
		SetVisible( false );
		mTop	= null;
		mBottom	= null;
		if ( mCollision != null )
		{
			Destroy( mCollision.gameObject );
			mCollision = null;
		}
		// One frame passes so the collision body is really gone.
		yield return null;
	}

	void UpdateLines()
	{
		if ( mTop == null ) return;
		Stretch( UpperLine, mAnchorPoint, mTop.position );
		if ( mBottom != null ) Stretch( LowerLine, mTop.position, mBottom.position );
	}

	/// <summary>
	/// A line model is one unit long on its local Z; it is put midway and stretched to the length.
	/// </summary>
	static void Stretch( Transform iLine, Vector3 iFrom, Vector3 iTo )
	{
		if ( iLine == null ) return;
		Vector3 aDirection = iTo - iFrom;
		iLine.position = ( iFrom + iTo ) * 0.5f;
		if ( aDirection.sqrMagnitude > 0f ) iLine.rotation = Quaternion.LookRotation( aDirection );
		Vector3 aScale = iLine.localScale;
		aScale.z = aDirection.magnitude;
		iLine.localScale = aScale;
	}

	void LateUpdate()
	{
		// アンカーの補間
		mAnchorPoint = Vector3.Lerp( mAnchorPoint, mAnchorTarget, AnchorSpeed * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime() );
		UpdateLines();
	}
}
