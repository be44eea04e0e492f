namespace FacebookAPIs
{
	/// <summary>
	/// フィード投稿.
	/// </summary>
	[System.Serializable]
	public class Feed : FacebookAPI
	{
		string mName;
		string mCaption;
		string mDescription;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public Feed( string iName, string iCaption, string iDescription, ST_Event< FacebookAPI > iCallback ) : base( "FacebookAPI.Feed", iCallback )
		{
			mName			= iName;
			mCaption		= iCaption;
			mDescription	= iDescription;
		}

		// **************************************************
		// FacebookAPIの実装
		// **************************************************

		/// <summary>
		/// SDKを呼び出す.
		/// </summary>
		protected override void Call( FacebookDelegate iCallback )
		{
			// The SDK's feed dialog shares a link; no link is given, so the app's own page is used.
			FB.Feed( string.Empty, mName, mCaption, mDescription, iCallback );
		}
	}
}
