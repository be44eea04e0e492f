using UnityEngine;

/// <summary>
/// Facebookとのやり取りを実施するマネージャー.
/// </summary>
public class FacebookManager : APIManager< FacebookManager >
{
	/// <summary>
	/// ログイン時に要求するパーミッション.
	/// </summary>
	public string[] Permissions;

	/// <summary>
	/// Facebookが使えるかどうか（初期化済み）.
	/// </summary>
	bool mIsAvailable;

	/// <summary>
	/// 接続中（ログイン済み）かどうか.
	/// </summary>
	bool mIsConnected;


	/// <summary>
	/// Facebookが使えるかどうかを確認する.
	/// </summary>
	public bool Is(){ return mIsAvailable; }


	/// <summary>
	/// 接続中かどうかを確認する.
	/// </summary>
	public bool IsConnected(){ return mIsConnected; }


	/// <summary>
	/// 接続中かどうかを設定する.
	/// </summary>
	public void SetConnected( bool iIs ){ mIsConnected = iIs; }


	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();

		mIsAvailable	= false;
		mIsConnected	= false;

		// SDKの初期化.
		FB.Init( OnInitComplete );
	}


	/// <summary>
	/// SDKの初期化完了.
	/// </summary>
	void OnInitComplete()
	{
		// A session the SDK kept from an earlier run counts as connected.
		mIsAvailable	= FB.IsInitialized;
		mIsConnected	= FB.IsLoggedIn;
	}
}
