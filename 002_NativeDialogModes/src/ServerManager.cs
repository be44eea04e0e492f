using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// サーバー情報のやり取りを実施するマネージャー.
/// </summary>
public class ServerManager : APIManager< ServerManager >
{
	/// <summary>
	/// 接続中ファイル.
	/// </summary>
	public string ConnectingPath;

	/// <summary>
	/// 接続中サイズ.
	/// </summary>
	public Vector2 ConnectingSize;

	/// <summary>
	/// ヘッダーリスト.
	/// </summary>
	Dictionary< string, string > mHeaders;

	/// <summary>
	/// ロケーター.
	/// </summary>
	Transform mLocator;

	/// <summary>
	/// 接続中アイコン.
	/// </summary>
	Transform mConnecting;


	/// <summary>
	/// ヘッダーを取得する.
	/// </summary>
	public Dictionary< string, string > GetHeaders() { return mHeaders; }


	/// <summary>
	/// レスポンスヘッダーを受け取る.
	/// </summary>
	/// <param name="iHeaders">ヘッダー.</param>
	public void ReceiveResponseHeaders( Dictionary< string, string > iHeaders )
	{
		// Incoming headers are ignored; this only removes the connecting icon, and the locator is
		// kept for later icons.
		ST_Unity.DestroyGameObject( ref mConnecting );
	}

	/// <summary>
	/// アップデート.
	/// </summary>
	void Update()
	{
		ST_SceneManager aSceneManager = ST_Singleton< ST_SceneManager >.GetInstance();

		// シーン遷移中はなにもしない.
		if ( aSceneManager.IsChangeScene() || aSceneManager.IsCurrentScene( Scene.CLIMB_DOWN ) )
		{
			// During a scene change or in CLIMB_DOWN, the icon is removed every frame and never
			// created.
			ST_Unity.DestroyGameObject( ref mConnecting );
			return;
		}

		ServerAPI aAPI = GetCurrent< ServerAPI >();

		// 通信中で、接続中表示ONの場合はインジケーターを点けて、通信がなかったら消す.
		if ( IsRunning() && aAPI != null && aAPI.IsShowConnecting() )
		{
		    if ( mConnecting == null )
			{
				// The icon is created once and kept while the current request runs with the icon
				// enabled, then destroyed as soon as that stops.
				mConnecting = ST_Singleton< ST_UIManager >.GetInstance().Create< Transform >( ConnectingPath, mLocator );
			}
		}
		else
		{
			ST_Unity.DestroyGameObject( ref mConnecting );
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();


		//
		// ヘッダー.
		//
		mHeaders = new Dictionary<string, string>();

		// POSTはContent-TypeもJSONにしちゃう.
		mHeaders[ "Content-Type" ] = "application/json";

		// ロケーターのオフセット.
		Vector3 aOffset = Vector3.back * 410.0f;
		// The anchor offset works out to (240, -400, -410) local to the UI root.
		aOffset += Vector3.right * 240.0f;
		aOffset += Vector3.up * -400.0f;

		// 接続中ロケータ.
		mLocator = null;
		mConnecting = null;

		// 親.
		ST_UIManager aUIManager = ST_Singleton< ST_UIManager > .GetInstance();

		// アンカー.
		Transform aAnchor = new GameObject( "ConnectingAnchor" ).transform;

		// メニューのルートに追加しておく.
		// こうすることで描画順序をメニューに合わせることができる.
		aAnchor.parent			= aUIManager.transform;
		aAnchor.localPosition	= aOffset;
		aAnchor.localRotation	= Quaternion.identity;
		aAnchor.localScale		= Vector3.one;
		
		// ロケータ.
		mLocator = new GameObject( "ConnectingLocator" ).transform;
		
		// 解像度調整コンポーネント追加.
		mLocator.gameObject.AddComponent< STEZ_ResolutionAdjustment >();
		
		mLocator.parent				= aAnchor;
		// For example, a size of 64x32 shifts the locator by (-32, 16) so the icon is centred on
		// the anchor.
		mLocator.localPosition		= new Vector3( - ConnectingSize.x * 0.5f, ConnectingSize.y * 0.5f, 0.0f );
		mLocator.localRotation		= Quaternion.identity;
		mLocator.localScale			= Vector3.one;
	}
}
