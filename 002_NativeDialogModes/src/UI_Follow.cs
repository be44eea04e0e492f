/*
 * Keeps a UI object over the player on screen. Start hides its renderers and waits for
 * ClimbDownManager and its player. Each LateUpdate then maps the player's position plus Offset to
 * the screen through the game camera and back to world space through the UI camera, and shows the
 * renderers once placed.
 */
using UnityEngine;
using System.Collections;

public class UI_Follow : MonoBehaviour
{
	public Vector3 Offset; // 位置調整
	private PlayerController mTarget; // 追跡対象プレイヤー
	
	
	#region Value
	
    // UIレイヤーの位置調整
	private void UpdatePosition()
	{
		if ( mTarget == null )
		{
			return;
		}
		
		Camera aCamera = ST_Singleton<CameraController>.GetInstance().GetCamera();
		Camera aUICamera = ST_Singleton<ST_UIManager>.GetInstance().GetCamera();
		
		Vector3 aWorldPosition = mTarget.transform.position + Offset;
		
		// これはカメラに対してのスクリーン上の座標
		Vector3 aScreenPoint = aCamera.WorldToScreenPoint (aWorldPosition);
		
		// 得られたスクリーン座標からUIカメラを使って、UIレイヤーにおけるワールド座標を得る
		aWorldPosition = aUICamera.ScreenToWorldPoint (aScreenPoint);
		
		//UIオブジェクトの配置
		transform.position = aWorldPosition;
		// Zeroing local z keeps the object on its parent's plane whatever depth the UI camera
		// projection gave.
		aWorldPosition = transform.localPosition;
		aWorldPosition.z = 0.0f;
		transform.localPosition = aWorldPosition;
		foreach( Renderer aRenderer in GetComponentsInChildren<Renderer>() )
		{
			aRenderer.enabled = true;
		}
	}
    
    #endregion
	
	#region Unity events
    
    // カメラを参照した位置調整
	private void LateUpdate()
	{
		UpdatePosition ();
	}
	
    // ターゲットの解決
	private IEnumerator Start()
	{
		foreach( Renderer aRenderer in GetComponentsInChildren<Renderer>() )
		{
			aRenderer.enabled = false;
		}
		while ( ST_Singleton<ClimbDownManager>.GetInstance() == null )
		{
			yield return null;
		}
		while ( ST_Singleton<ClimbDownManager>.GetInstance().player == null )
		{
			yield return null;
		}
		mTarget = ST_Singleton<ClimbDownManager>.GetInstance().player;
	}
	#endregion
}
