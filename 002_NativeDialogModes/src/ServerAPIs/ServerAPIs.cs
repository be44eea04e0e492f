/*
 * Defines the concrete server requests built on ServerAPI. Each class stores its inputs in the
 * constructor, supplies a path and a parameter string through GetPath and GetParameters, and, when
 * it needs data back, copies the parsed JSON into fields in OnReceive. GET requests build a
 * URL-escaped query with MakeParameters, which ServerAPI appends to the URL after a question mark.
 * POST requests serialize a dictionary with MiniJSON and send it as the request body. Result
 * fields keep their constructor defaults until OnReceive fills them, so the getters are meaningful
 * only after a response has been received.
 */
using System.Collections.Generic;
using MiniJSON;

namespace ServerAPIs
{
	/// <summary>
	/// ユーザー割り当て.
	/// </summary>
	[System.Serializable]
	public class AssignUser : ServerAPI
	{
		/// <summary>
		/// Success flag; it stays false unless a response carries success set to true.
		/// </summary>
		bool mIsSucess;
		string mUUID;
		string mAccessToken;
		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public AssignUser() : base( "ServerAPI.AssignUser",  Method.GET )
		{
			// Only the flag is set here, so GetUUID and GetAccessToken return null until a
			// successful response fills them.
			mIsSucess		=  false;
		}
		
		/// <summary>
		/// 成功の取得.
		/// </summary>
		public bool IsSucess(){ return mIsSucess; }
		
		/// <summary>
		/// UUIDを取得する.
		/// </summary>
		public string GetUUID(){ return mUUID; }
		
		/// <summary>
		/// アクセストークンを取得する.
		/// </summary>
		public string GetAccessToken(){ return mAccessToken; }

		// **************************************************
		// ServerAPIの実装
		// **************************************************
		
		/// <summary>
		/// パスを取得する.
		/// </summary>
		/// <returns>The path.</returns>
		protected override string GetPath(){ return "/users/pre_signup"; }
		
		/// <summary>
		/// パラメータを取得する.
		/// </summary>
		/// <returns>The parameters.</returns>
		protected override string GetParameters()
		{
			// Because this is a GET request, the escaped token goes into the query string as
			// verify_authen_token=….
			return MakeParameters( "verify_authen_token={0}", TOKEN );
		}
		
		/// <summary>
		/// レスポンスの受信.
		/// </summary>
		/// <param name="ParameterList">Parameter list.</param>
		protected override void OnReceive( ST_JSONParameters iParameters )
		{
		    // Nothing changes when the response lacks a success key, so the flag keeps its false
		    // default.
		    if ( iParameters.Is() && iParameters.Is( "success" ) )
		    {
				mIsSucess = iParameters.Is( "success" ) ? iParameters.GetBool( "success" ) : false;
		        if ( mIsSucess )
				{
					// The uuid arrives as a long and is stored as its decimal string, so 12345
					// becomes "12345". A missing uuid or access_token gives an empty string rather
					// than null.
					mUUID			= iParameters.Is( "uuid" ) ? iParameters.GetLong( "uuid" ).ToString() : string.Empty;
				    mAccessToken	= iParameters.Is( "access_token" ) ? iParameters.GetString( "access_token" ) : string.Empty;
				}
		    }
		}
	}

	/// <summary>
	/// ユーザー登録.
	/// </summary>
	[System.Serializable]
	public class RegisterUser : ServerAPI
	{
		bool mIsSucess;
		string mUUID;
		string mAccessToken;
		string mAccountType;
		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public RegisterUser( string iUUID, string iAccessToken ) : base( "ServerAPI.RegisterUser",  Method.POST )
		{
			mUUID			=  iUUID;
			mAccessToken	=  iAccessToken;
			// The account type is fixed to google for every instance.
			mAccountType	=  "google";
			mIsSucess		=  false;
		}
		
		/// <summary>
		/// 成功の取得.
		/// </summary>
		public bool IsSucess(){ return mIsSucess; }

		// **************************************************
		// ServerAPIの実装
		// **************************************************
		
		/// <summary>
		/// パスを取得する.
		/// </summary>
		/// <returns>The path.</returns>
		protected override string GetPath(){ return "/users"; }
		
		/// <summary>
		/// パラメータを取得する.
		/// </summary>
		/// <returns>The parameters.</returns>
		protected override string GetParameters()
		{
			Dictionary< string, object > aParameters = new Dictionary< string, object >();

			aParameters.Add( "verify_authen_token",	TOKEN );
			aParameters.Add( "uuid",				mUUID );
			aParameters.Add( "access_token" ,		mAccessToken );
			// name and platform_user_id both reuse the UUID, so the body carries the UUID three
			// times.
			aParameters.Add( "name" ,				mUUID );
			aParameters.Add( "account_type" ,		mAccountType );
			aParameters.Add( "platform_user_id" ,	mUUID );

			// ServerAPI sends a POST parameter string as UTF-8 body bytes, and ServerManager's
			// headers declare its Content-Type as application/json.
			return Json.Serialize( aParameters );
		}
		
		/// <summary>
		/// レスポンスの受信.
		/// </summary>
		/// <param name="ParameterList">Parameter list.</param>
		protected override void OnReceive( ST_JSONParameters iParameters )
		{
		    if ( iParameters.Is() && iParameters.Is( "success" ) )
		    {
				// Only the success flag is kept; the rest of the response is ignored here.
				mIsSucess = iParameters.Is( "success" ) ? iParameters.GetBool( "success" ) : false;
		    }
		}        
	}

	/// <summary>
	/// ステージ情報アップロード.
	/// </summary>
	[System.Serializable]
	public class UploadStageInfo : ServerAPI
	{
		/// <summary>
		/// There is no OnReceive override, so no result is kept. ServerAPI still records status and
		/// message when the response reports failure.
		/// </summary>
		string		mUUID;
		string		mAccessToken;
		int			mStage;
		int			mSucceed;
		int			mFailure;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public UploadStageInfo( string iUUID, string iAccessToken, int iStage, int iSucceed, int iFailure ) : base( "ServerAPI.UploadStageInfo",  Method.POST )
		{
			mUUID			=  iUUID;
			mAccessToken	=  iAccessToken;
			mStage			=  iStage;
			mSucceed		=  iSucceed;
			// Stage, succeed and failure counts are stored as given; no range check is made here.
			mFailure		=  iFailure;

			// 接続中を表示しない.
			SetShowConnecting( false );
		}
		
		// **************************************************
		// ServerAPIの実装
		// **************************************************
		
		/// <summary>
		/// パスを取得する.
		/// </summary>
		/// <returns>The path.</returns>
		protected override string GetPath(){ return string.Format( "/stages/{0}/update", mStage ); }
		
		/// <summary>
		/// パラメータを取得する.
		/// </summary>
		/// <returns>The parameters.</returns>
		protected override string GetParameters()
		{
			// The stage number goes in the path (stage 12 gives /stages/12/update) rather than in
			// the body. succeed and failure are serialized as JSON numbers.
			Dictionary< string, object > aParameters = new Dictionary< string, object >();
			
			aParameters.Add( "uuid" ,			mUUID );
			aParameters.Add( "access_token",	mAccessToken );
			aParameters.Add( "succeed",			mSucceed );
			aParameters.Add( "failure",			mFailure );

			return Json.Serialize( aParameters );
		}
	}

	/// <summary>
	/// ステージ情報収得.
	/// </summary>
	[System.Serializable]
	public class GetStageInfo : ServerAPI
	{
		string mUUID;
		string mAccessToken;
		int mStage;
	    StageInfo mStageInfo;
		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public GetStageInfo( string iUUID, string iAccessToken, int iStage ) : base( "ServerAPI.GetStageInfo",  Method.GET )
		{
			mUUID			= iUUID;
			mAccessToken	= iAccessToken;
			mStage			= iStage;
			// null marks "no result": it stays null unless a response arrives with success set to
			// true.
			mStageInfo		= null;
		}
		
		/// <summary>
		/// 情報の取得.
		/// </summary>
		public StageInfo GetInfo(){ return mStageInfo; }

		// **************************************************
		// ServerAPIの実装
		// **************************************************
		
		/// <summary>
		/// パスを取得する.
		/// </summary>
		/// <returns>The path.</returns>
		protected override string GetPath(){ return string.Format( "/stages/{0}", mStage ); }
		
		/// <summary>
		/// パラメータを取得する.
		/// </summary>
		/// <returns>The parameters.</returns>
		protected override string GetParameters()
		{
			// MakeParameters URL-escapes uuid and access_token before formatting, and ServerAPI
			// appends the result to /stages/{stage} as a query.
			return MakeParameters
			(
				"uuid={0}&access_token={1}",
				mUUID,
				mAccessToken
			);
		}
		
		/// <summary>
		/// レスポンスの受信.
		/// </summary>
		/// <param name="ParameterList">Parameter list.</param>
		protected override void OnReceive( ST_JSONParameters iParameters )
		{
		    // GetBool is read only after both Is checks pass. A failed or incomplete response
		    // leaves mStageInfo null.
		    if ( iParameters.Is() && iParameters.Is( "success" ) && iParameters.GetBool( "success" ) )
		    {
		        mStageInfo = new StageInfo();
	            // Each count whose key is missing defaults to 0. total_succeed and total_failure
	            // fill the World counts.
	            mStageInfo.ID			= iParameters.Is( "stage_id" )		? iParameters.GetInt( "stage_id" ) : 0;
	            mStageInfo.SucceedCount	= iParameters.Is( "succeed" )		? iParameters.GetInt( "succeed" ) : 0;
	            mStageInfo.FailureCount	= iParameters.Is( "failure" )		? iParameters.GetInt( "failure" ) : 0;
	            mStageInfo.WorldSucceedCount = iParameters.Is( "total_succeed" )		? iParameters.GetInt( "total_succeed" ) : 0;
	            mStageInfo.WorldFailureCount = iParameters.Is( "total_failure" )		? iParameters.GetInt( "total_failure" ) : 0;
		    }
		}
	}

	/// <summary>
	/// アイテム一覧.
	/// </summary>
	[System.Serializable]
	public class ListItems : ServerAPI
	{
		/// <summary>
		/// A value type, so array elements are written in place by index below.
		/// </summary>
		public struct Item
		{
			public int ID;
			public ST_LocalizeString	Name;
		}

		int mUserID;
		Item[] mItems;
		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ListItems( int iUserID ) : base( "ServerAPI.ListItems",  Method.GET )
		{
			mUserID	= iUserID;
			mItems	= null;
		}

		/// <summary>
		/// アイテム一覧の取得.
		/// </summary>
		public Item[] GetItems(){ return mItems; }
		
		// **************************************************
		// ServerAPIの実装
		// **************************************************
		
		/// <summary>
		/// パスを取得する.
		/// </summary>
		/// <returns>The path.</returns>
		protected override string GetPath(){ return "/item/list"; }
		
		/// <summary>
		/// パラメータを取得する.
		/// </summary>
		/// <returns>The parameters.</returns>
		protected override string GetParameters()
		{
			// The user ID is turned into a string and escaped, so 42 gives uid=42.
			return MakeParameters
			(
				"uid={0}",
				mUserID
			);
		}
		
		/// <summary>
		/// レスポンスの受信.
		/// </summary>
		/// <param name="ParameterList">Parameter list.</param>
		protected override void OnReceive( ST_JSONParameters iParameters )
		{
		    // Parsed only when content exists and is not null; otherwise mItems stays null. An
		    // empty list gives a zero-length array.
		    if ( iParameters.Is( "content" ) && iParameters.Get( "content" ) != null )
		    {
				// Content
				ST_JSONList aList_0 = iParameters.GetList( "content" );

				int aCount = aList_0.GetCount();
				mItems = new Item[ aCount ];

				for ( int aI = 0; aI < aCount; aI ++ )
				{
			        ST_JSONMap aMap_1 = aList_0.GetMap( aI );

			        // Item is a struct, so the fields are assigned through the array element
			        // itself; assigning to a copy would leave mItems unchanged. A missing id gives
			        // 0.
			        mItems[ aI ].ID	= aMap_1.Is( "id" ) ? aMap_1.GetInt( "id" ) : 0;
			        
			        // Name
			        if ( aMap_1.Is( "name" ) )
			        {
				        ST_JSONMap aMap_2 = aMap_1.GetMap( "name" );

				        // Name keeps its default when an entry has no name map. A missing language
				        // key becomes null.
				        mItems[ aI ].Name					= new ST_LocalizeString();
				        mItems[ aI ].Name.English			= aMap_2.Is( "English" ) ? aMap_2.GetString( "English" ) : null;
				        mItems[ aI ].Name.Japanese			= aMap_2.Is( "Japanese" ) ? aMap_2.GetString( "Japanese" ) : null;
				        mItems[ aI ].Name.Korean			= aMap_2.Is( "Korean" ) ? aMap_2.GetString( "Korean" ) : null;
			        }
				}
		    }
		}
	}

	/// <summary>
	/// プレゼント一覧.
	/// </summary>
	[System.Serializable]
	public class ListPresents : ServerAPI
	{
		public struct Present
		{
			public int ID;
			public int Amount;
			public ST_LocalizeString	Message;
		}

		int mUserID;
		Present[] mPresents;
		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ListPresents( int iUserID ) : base( "ServerAPI.ListPresents",  Method.GET )
		{
			mUserID		= iUserID;
			mPresents	= null;
		}
		
		/// <summary>
		/// 一覧の取得.
		/// </summary>
		public Present[] GetPresents(){ return mPresents; }
		
		// **************************************************
		// ServerAPIの実装
		// **************************************************
		
		/// <summary>
		/// パスを取得する.
		/// </summary>
		/// <returns>The path.</returns>
		protected override string GetPath(){ return "/item/present"; }
		
		/// <summary>
		/// パラメータを取得する.
		/// </summary>
		/// <returns>The parameters.</returns>
		protected override string GetParameters()
		{
			return MakeParameters
			(
				"uid={0}",
				mUserID
			);
		}
		
		/// <summary>
		/// レスポンスの受信.
		/// </summary>
		/// <param name="ParameterList">Parameter list.</param>
		protected override void OnReceive( ST_JSONParameters iParameters )
		{
		    // Follows the same rules as ListItems: mPresents stays null without content, and an
		    // empty list yields a zero-length array.
		    if ( iParameters.Is( "content" ) && iParameters.Get( "content" ) != null )
		    {
				// Content
				ST_JSONList aList_0 = iParameters.GetList( "content" );

				int aCount = aList_0.GetCount();
				mPresents = new Present[ aCount ];

				for ( int aI = 0; aI < aCount; aI ++ )
				{
			        ST_JSONMap aMap_1 = aList_0.GetMap( aI );

			        mPresents[ aI ].ID			= aMap_1.Is( "id" ) ? aMap_1.GetInt( "id" ) : 0;
			        // A missing id or amount becomes 0.
			        mPresents[ aI ].Amount		= aMap_1.Is( "amount" ) ? aMap_1.GetInt( "amount" ) : 0;

			        // Message
			        if ( aMap_1.Is( "message" ) )
			        {
				        ST_JSONMap aMap_2 = aMap_1.GetMap( "message" );

				        // Message keeps its default when the entry has no message map; each
				        // missing language becomes null.
				        mPresents[ aI ].Message					= new ST_LocalizeString();
				        mPresents[ aI ].Message.English			= aMap_2.Is( "English" ) ? aMap_2.GetString( "English" ) : null;
				        mPresents[ aI ].Message.Japanese		= aMap_2.Is( "Japanese" ) ? aMap_2.GetString( "Japanese" ) : null;
				        mPresents[ aI ].Message.Korean			= aMap_2.Is( "Korean" ) ? aMap_2.GetString( "Korean" ) : null;
			        }
				}
		    }
		}
	}

	/// <summary>
	/// アカウント.
	/// </summary>
	[System.Serializable]
	public class ListBounds : ServerAPI
	{
		public struct Bound
		{
			public string Platform;
			public string UserID;
		}

		int mUserID;
		Bound[] mBounds;
		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ListBounds( int iUserID ) : base( "ServerAPI.ListBounds",  Method.GET )
		{
			mUserID	= iUserID;
			mBounds	= null;
		}
		
		/// <summary>
		/// バウンド一覧の取得.
		/// </summary>
		public Bound[] GetBounds(){ return mBounds; }
		
		// **************************************************
		// ServerAPIの実装
		// **************************************************
		
		/// <summary>
		/// パスを取得する.
		/// </summary>
		/// <returns>The path.</returns>
		protected override string GetPath(){ return "/user/bound"; }
		
		/// <summary>
		/// パラメータを取得する.
		/// </summary>
		/// <returns>The parameters.</returns>
		protected override string GetParameters()
		{
			// Sent as a uid query on /user/bound, like the other list requests.
			return MakeParameters
			(
				"uid={0}",
				mUserID
			);
		}
		
		/// <summary>
		/// レスポンスの受信.
		/// </summary>
		/// <param name="ParameterList">Parameter list.</param>
		protected override void OnReceive( ST_JSONParameters iParameters )
		{
		    // mBounds stays null when content is missing or null.
		    if ( iParameters.Is( "content" ) && iParameters.Get( "content" ) != null )
		    {
				// Content
				ST_JSONList aList_0 = iParameters.GetList( "content" );

				int aCount = aList_0.GetCount();
				mBounds = new Bound[ aCount ];

				for ( int aI = 0; aI < aCount; aI ++ )
				{
			        ST_JSONMap aMap_1 = aList_0.GetMap( aI );
			        // platform and pid are read as strings, and pid is stored as UserID. A missing
			        // key gives null.
			        mBounds[ aI ].Platform = aMap_1.Is( "platform" ) ? aMap_1.GetString( "platform" ) : null;
			        mBounds[ aI ].UserID = aMap_1.Is( "pid" ) ? aMap_1.GetString( "pid" ) : null;
				}
		    }
		}
	}
}
