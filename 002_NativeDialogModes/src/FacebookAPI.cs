using UnityEngine;
using System.Collections;

/// <summary>
/// FacebookAPI.
/// </summary>
[System.Serializable]
public abstract class FacebookAPI : AsyncAPI< FacebookManager >
{
	/// <summary>
	/// SDKからの応答.
	/// </summary>
	FBResult mResult;


	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public FacebookAPI( string iName, ST_Event< FacebookAPI > iCallback ) : base( iName, Connect( iCallback ) )
	{
		mResult = null;
	}


	// **************************************************
	// AsyncAPIの実装
	// **************************************************

	/// <summary>
	/// 処理.
	/// </summary>
	protected override IEnumerator Process()
	{
		mResult = null;

		// SDKを呼び出す.
		Call( OnResult );

		// 応答待ち.
		while ( mResult == null ) yield return null;

		// An error string from the SDK fails the API; a cancelled dialog is not an error.
		if ( ! string.IsNullOrEmpty( mResult.Error ) )
		{
			Log( "Error = " + mResult.Error );
			SetError( true );
		}

		OnReceive( mResult );
	}


	// **************************************************
	// 継承先に実装させたい.
	// **************************************************

	/// <summary>
	/// SDKを呼び出す.
	/// </summary>
	protected abstract void Call( FacebookDelegate iCallback );

	/// <summary>
	/// 応答の受信.
	/// </summary>
	protected virtual void OnReceive( FBResult iResult ){}


	/// <summary>
	/// 応答.
	/// </summary>
	void OnResult( FBResult iResult )
	{
		mResult = iResult;
	}
}
