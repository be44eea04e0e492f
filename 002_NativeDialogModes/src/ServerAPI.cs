using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// サーバーAPI.
/// </summary>
[System.Serializable]
public abstract class ServerAPI : AsyncAPI< ServerManager >
{
	/// <summary>
	/// メソッド.
	/// </summary>
	public enum Method
	{
		/// <summary>
		/// 取得.
		/// </summary>
		GET,

		/// <summary>
		/// 登録（アップ）
		/// </summary>
		POST,

		/// <summary>
		/// アップ（更新）
		/// </summary>
		PUT,

		/// <summary>
		/// 削除（ダウン）
		/// </summary>
		DELETE,
	}

	/// <summary>
	/// 認証（パスワードみたいなもの）.
	/// </summary>
	public const string TOKEN = "YOUR_VERIFY_TOKEN";

	/// <summary>
	/// エンドポイントのURL.
	/// </summary>
	private const string ENDPOINT_URL = "https://game-server.example/api/v1";

	/// <summary>
	/// The method decides how CreateWWW builds the request: only GET and POST are handled there.
	/// </summary>
	Method mMethod;

	/// <summary>
	/// ステータス.
	/// </summary>
	string mStatus;

	/// <summary>
	/// メッセージ.
	/// </summary>
	string mMessage;

	/// <summary>
	/// 接続中を表示するかどうか.
	/// </summary>
	bool mIsShowConnecting;


    // **************************************************
    // 型判定コンストラクタ引数のデフォルト値有効化対策.
    // **************************************************

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public ServerAPI( string iName, Method iMethod ) : this( iName, iMethod, null ){}


	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public ServerAPI( string iName, Method iMethod, ST_Event< ServerAPI > iCallback ) : base( iName, Connect( iCallback ) )
	{
	    // The status starts empty and the message starts null, the same values OnError resets them
	    // to.
	    mMethod = iMethod;
		mStatus		= string.Empty;
		mMessage	= null;
		mIsShowConnecting = true;
	}


	/// <summary>
	/// ステータスの取得.
	/// </summary>
	public string GetStatus(){ return mStatus; }


	/// <summary>
	/// メッセージの取得.
	/// </summary>
	public string GetMessage(){ return mMessage; }


	/// <summary>
	/// 接続中を表示するかどうかを設定する.
	/// </summary>
	public void SetShowConnecting( bool iIs ){ mIsShowConnecting = iIs; }


	/// <summary>
	/// 接続中を表示するかどうかを確認する.
	/// </summary>
	public bool IsShowConnecting(){ return mIsShowConnecting; }


	// **************************************************
	// AsyncAPIの実装
	// **************************************************

	/// <summary>
	/// 処理
	/// </summary>
	protected override IEnumerator Process()
	{
		// The WWW is disposed when the block exits, so results must be read inside the block.
		using ( WWW aWWW = CreateWWW() )
		{
			// Because CreateWWW never returns null in the shown code, this check never triggers.
			if ( aWWW == null ) yield break;

			yield return aWWW;

			// Any transport error goes to OnError; a server reply with success false still passes
			// through OnResponse.
			if ( aWWW.isDone && aWWW.error == null )
			{
				OnResponse( aWWW.text );
			}
			else
			{
				OnError( aWWW.error );
			}
		}
	}


	// **************************************************
	// 継承先に実装させたい.
	// **************************************************

	/// <summary>
	/// パスを取得する.
	/// </summary>
	/// <returns>The path.</returns>
	protected abstract string GetPath();

	/// <summary>
	/// パラメータを取得する.
	/// </summary>
	/// <returns>The parameters.</returns>
	protected virtual string GetParameters(){ return null; }

	/// <summary>
	/// レスポンスの受信.
	/// </summary>
	/// <param name="ParameterList">Parameter list.</param>
	protected virtual void OnReceive( ST_JSONParameters iParameterst ){}


	// **************************************************
	// 内部処理.
	// **************************************************

    /// <summary>
    /// クエリの文字列を生成.
    /// </summary>
    protected string MakeParameters( string iFormat, params object[] iParameters )
    {
		int aLength = iParameters.Length;
		string[] aParameters = new string[ aLength ];
		for ( int aI = 0; aI < aLength; aI ++ )
		{
			// Each argument is URL-escaped; a null argument stays null and formats as an empty
			// string.
			aParameters[ aI ] = ( iParameters[ aI ] != null ) ? WWW.EscapeURL( iParameters[ aI ].ToString() ) : null;
		}

    	// The format placeholders must not outnumber the parameters, or string.Format throws.
    	return string.Format( iFormat, aParameters );
    }


	/// <summary>
	/// Base64にエンコード.
	/// </summary>
	protected string EncodeBase64( string iString )
	{
		byte[] aBytes = System.Text.Encoding.UTF8.GetBytes( iString );
		return System.Convert.ToBase64String( aBytes );
	}


	/// <summary>
	/// Base64からデコード.
	/// </summary>
	protected string DecodeBase64( string iString )
	{
		// Throws FormatException when the input is not valid Base64.
		byte[] aBytes = System.Convert.FromBase64String( iString );
		return System.Text.Encoding.UTF8.GetString( aBytes );
	}

	/// <summary>
	/// WWWを生成する.
	/// </summary>
	/// <returns>The www.</returns>
	WWW CreateWWW()
	{
		// エンドポイント、
		string aURL = ENDPOINT_URL + GetPath();

		// パラメータ.
		string aParameter = GetParameters();

		Log( "ServerAPI::CreateWWW()" );
		Log( "Method = " + mMethod );
		Log( "URL = " + aURL );
		// Only the parameter length is logged, not its content, since the parameters can carry
		// tokens.
		Log( "aParameter length = " + ( ( aParameter != null ) ? aParameter.Length : 0 ) );

		byte[] aData = null;
		switch ( mMethod )
		{
			// GETはクエリにしちゃう.
			case Method.GET:
				// パラメータあり.
				if ( ! string.IsNullOrEmpty( aParameter ) && 0 < aParameter.Length )
				{
					// An empty parameter string adds no "?" to the URL.
					aURL += "?" + aParameter;
				}
				break;

			// POSTはデータにしちゃう.
			case Method.POST:
				// Posting non-null data makes WWW send a POST; any other method falls through with
				// no data and is sent as a GET.
				if ( aParameter != null ) aData = System.Text.Encoding.UTF8.GetBytes( aParameter );
				break;

			default:
				break;
		}

		// The shared headers carry Content-Type application/json, which matches the JSON body that
		// POST subclasses build.
		return new WWW( aURL, aData, GetManager< ServerManager >().GetHeaders() );
	}


	/// <summary>
	/// 応答.
	/// </summary>
	/// <param name="iText">I text.</param>
	void OnResponse( string iText )
	{
		Log( "ServerAPI::OnResponse(" + ( ( iText != null ) ? iText.Length : 0 ) + " chars)" );

		// Jsonパース.
		ST_JSONParameters aResult = new ST_JSONParameters( iText );

		// 失敗.
		if ( ! aResult.GetBool( "success" ) )
		{
			// ステータスの取得.
			mStatus = aResult.GetString( "status" );

			// メッセージの取得.
			try
			{
				// A validation failure returns the message as a map instead of a string; GetString
				// then throws InvalidCastException.
				mMessage = aResult.GetString( "message" );
			}
			// メッセージパラメータが文字列でない場合はValidationエラーなので辞書で解釈して文字列化する.
			catch ( System.InvalidCastException )
			{
				try
				{
					Dictionary< string, object > aMessageMap = aResult.GetMap( "message" ).GetDirect();
					mMessage = string.Empty;

					foreach ( KeyValuePair< string, object > aKeyValue in aMessageMap )
					{
						// For example, a map {name: taken} becomes "[name:taken]"; each entry is
						// appended in the map's enumeration order.
						mMessage += string.Format( "[{0}:{1}]", aKeyValue.Key, aKeyValue.Value );
					}
				}
				// 取得できないものも含んでおく.
				catch ( System.Exception ){ mMessage = null; }
			}
		}

		// 受信
		OnReceive( aResult );
	}


	/// <summary>
	/// エラー.
	/// </summary>
	/// <param name="iError">I error.</param>
	void OnError( string iError )
	{
		// The status and message are cleared so a failed transport never keeps values from an
		// earlier response.
		Log( "ServerAPI::OnError(" + iError + ")" );

		// ステータスの初期化.
		mStatus = string.Empty;

		// メッセージの初期化.
		mMessage = null;

		// エラー.
		SetError( true );
	}
}
