/*
 * Shows a 3D character preview on a button. SetUp spawns the skin's model under ModelLocator at y
 * 10000 under the scene root and films it with its own depth-only camera. It then slides the
 * button along x to where the model appears on screen. Renderers stay off until the Animator
 * reaches Menu_Idle. Update allows flick rotation only for touches inside Area. The enable,
 * disable and destroy handlers look after the objects moved out of this hierarchy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// キャラクター表示ボタン
public class UI_Character : STEZ_ButtonGroupButton
{
	public ST_FlickRotation ModelLocator; // 回転オブジェクト
	public STEZ_Area Area;                // 操作可能エリア

	
	private Transform mModel;       // キャラクターオブジェクト
	private Transform mModelCamera; // キャラクタースクリーンショット用
		
	#region Public methods
	
	// 初期化（モデルの再生成含む）
	public void SetUp( Player.Skin iSkin, bool iIsReplaceForce )
	{
		base.SetUp();
		
		// 前回と同じならば再生成しない
		Player.Skin aLastSkin = base.GetParameter<Player.Skin>();
		// Rebuilding is skipped when not forced and both the player ID and the skin ID match the
		// stored skin. The first call has no stored skin, so it always builds.
		if ( !iIsReplaceForce && aLastSkin != null && aLastSkin.GetPlayerID() == iSkin.GetPlayerID() && aLastSkin.ID == iSkin.ID ) 
		{
			return;
		}
		
		base.SetParameter( iSkin );

		ST_Resources aResources = ST_Singleton<ST_Resources>.GetInstance();
		ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();

		// モデルスクリーンショットの設定
		if ( mModelCamera == null )
		{
			// Created once and reused on later SetUp calls. Depth -1 with depth-only clearing
			// layers it under cameras of higher depth.
			Camera aCharacterCamera = new GameObject().AddComponent<Camera>();
			aCharacterCamera.clearFlags = CameraClearFlags.Depth;
			aCharacterCamera.depth = -1f;
			mModelCamera = aCharacterCamera.transform;
			mModelCamera.parent = aSceneManager.GetSceneRoot();
			
			float aOffsetX = ( aSceneManager.IsCurrentScene( Scene.HOME ) ) ? 0.38f : 0f; // offset確定しています
			// Places the camera 0.75 above and 3 units in front of the locator at y 10000, shifted
			// 0.38 in x on the HOME scene.
			mModelCamera.localPosition = new Vector3( aOffsetX, 10000f + 0.75f, -3.0f );  // 手動調整が必要
		}
		
		// 古いモデルがあれば削除
		if ( mModel != null )
		{
			Destroy( mModel.gameObject );
		}
		
		// Reparenting to the scene root takes the locator out of this button's hierarchy, which is
		// why OnDestroy destroys it separately.
		ModelLocator.transform.parent = aSceneManager.GetSceneRoot();
		ModelLocator.transform.localPosition = new Vector3( 0f, 10000f, 0f );
		ModelLocator.transform.localRotation = Quaternion.Euler( Vector3.up * 180f );
		ModelLocator.transform.localScale = Vector3.one;

		Transform aPrefab = aResources.Get<Transform>( iSkin.GetResourcePath() );
		mModel = aSceneManager.Instantiate<Transform>( aPrefab, ModelLocator.transform.position, Quaternion.identity );
		mModel.parent = ModelLocator.transform;
		mModel.localRotation = Quaternion.identity;
		mModel.localScale = Vector3.one;
		mModel.GetComponent<Animator>().applyRootMotion = false; // Root位置を使わないように
			
		// ModelLocator.transformの位置を配置場所に合わせる
		Camera aCamera = ST_Singleton<ST_UIManager>.GetInstance().GetCamera();
		Vector3 aWorld  = ModelLocator.transform.position;          // ワールド座標
		// Projects the locator to the screen with the model camera, then back into the UI camera's
		// world. Only x is kept, so the button lines up with the model horizontally.
		Vector3 aScreen = mModelCamera.GetComponent<Camera>().WorldToScreenPoint (aWorld); // スクリーン上での座標
		Vector3 aNewWorld = aCamera.ScreenToWorldPoint (aScreen);  // UICamerを使ったワールド座標
		aNewWorld.y = base.transform.position.y;
		aNewWorld.z = base.transform.position.z;
		base.transform.position = aNewWorld;
		base.StartCoroutine( DelayVisible() );
		aPrefab = null;
	}

	private IEnumerator DelayVisible()
	{
		foreach ( Renderer aRenderer in mModel.GetComponentsInChildren<Renderer>() )
		{
			aRenderer.enabled = false;
		}

		yield return null;
		yield return null;
		yield return null;

		// キャラクターの待機ポーズに合わせて表示
		mModel.GetComponent<Animator>().Play( "Menu_Idle" );
		yield return null;
		// Waits until the Animator reports Menu_Idle so the model never shows mid-transition. If
		// that state is never reached, the model stays hidden.
		while ( !mModel.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName( "Base Layer.Menu_Idle" ) )
		{
			yield return null;
		}

		foreach ( Renderer aRenderer in mModel.GetComponentsInChildren<Renderer>() )
		{
			aRenderer.enabled = true;
		}
	}

	#endregion

	#region Unity events

	protected override void Update ()
	{
		base.Update();
		if ( Area != null )
		{
			ST_InputManager aInput = ST_Singleton<ST_InputManager>.GetInstance();
			ST_InputManager.Touch aTouch;
			if ( aInput.GetTouch( out aTouch ) && !ST_Singleton<ST_UIManager>.GetInstance().IsBetween( aTouch.Position ) )
			{
				ModelLocator.Enable = Area.IsScreenArea( aTouch.Position );
			}
			else
			{
				ModelLocator.Enable = false;
			}
		}
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy();
		if ( ModelLocator != null )
		{
			Destroy( ModelLocator.gameObject );
		}
		if ( mModelCamera != null )
		{
			Destroy( mModelCamera.gameObject );
		}
	}
	
	private void OnDisable()
	{
		if ( mModel != null )
		{
			mModel.gameObject.SetActive( false );
		}
	}
	
	private void OnEnable()
	{
		if ( mModel != null )
		{
			mModel.gameObject.SetActive( true );
		}
	}
	
	#endregion
}
