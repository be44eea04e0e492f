namespace FacebookAPIs
{
	/// <summary>
	/// ログイン.
	/// </summary>
	[System.Serializable]
	public class Login : FacebookAPI
	{
		string[] mPermissions;
		bool mIsLoggedIn;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public Login( string[] iPermissions, ST_Event< FacebookAPI > iCallback ) : base( "FacebookAPI.Login", iCallback )
		{
			mPermissions	= iPermissions;
			mIsLoggedIn		= false;
		}

		/// <summary>
		/// ログインできたかどうか.
		/// </summary>
		public bool IsLoggedIn(){ return mIsLoggedIn; }

		// **************************************************
		// FacebookAPIの実装
		// **************************************************

		/// <summary>
		/// SDKを呼び出す.
		/// </summary>
		protected override void Call( FacebookDelegate iCallback )
		{
			// The SDK takes the permissions as one comma separated scope.
			FB.Login( ( mPermissions != null ) ? string.Join( ",", mPermissions ) : string.Empty, iCallback );
		}

		/// <summary>
		/// 応答の受信.
		/// </summary>
		protected override void OnReceive( FBResult iResult )
		{
			// A cancelled login answers without an error but leaves the SDK logged out.
			mIsLoggedIn = ! IsError() && FB.IsLoggedIn;
		}
	}
}
