namespace FacebookAPIs
{
	/// <summary>
	/// ログアウト.
	/// </summary>
	[System.Serializable]
	public class Logout : FacebookAPI
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public Logout( ST_Event< FacebookAPI > iCallback ) : base( "FacebookAPI.Logout", iCallback )
		{
		}

		// **************************************************
		// FacebookAPIの実装
		// **************************************************

		/// <summary>
		/// SDKを呼び出す.
		/// </summary>
		protected override void Call( FacebookDelegate iCallback )
		{
			// The SDK logs out at once and has no callback, so the answer is made here.
			FB.Logout();
			iCallback( new FBResult( string.Empty, FB.IsLoggedIn ? "Logout failed" : null ) );
		}
	}
}
