/*
 * Bridges the game to its Android activity through raw JNI. Initialize finds the activity class,
 * takes a global reference to its static sInstance and caches method IDs, and the public methods
 * then invoke those IDs on that reference. Full-screen ads are tracked with a flag, and Game is
 * told through UpdateAds whenever the flag changes. Private callbacks re-run Initialize, clear
 * readiness or end the ad.
 */
using UnityEngine;

// ----------------------------------------------------
// ネイティブ処理
// ----------------------------------------------------
public class Native : ST_Singleton<Native>
{
#region Private
	
	// プロジェクト個別
    private const string ACTIVITY_PACKAGE			= "com/summer/time/studio/VerticalCliff";
    /// <summary>
    /// Slash-separated because FindClass takes JNI class names; CombinePackage joins it with the
    /// class name.
    /// </summary>
    private const string ACTIVITY_CLASS_NAME		= "MainActivity";
    
    private static readonly jvalue[]	NO_PARAMS									= { new jvalue() };
    
	/// <summary>
	/// True only after Initialize has found the class and cached every ID; OnDestroyActivity clears
	/// it.
	/// </summary>
	private bool		mIsInitialize;
	/// <summary>
	/// Set when an ad starts and cleared by OnFinishFullScreenAds.
	/// </summary>
	private bool		mIsFullScreenAds;
	private string		mApplicationURL;
    
	/// <summary>
	/// A global reference keeps the activity object usable across later JNI calls, unlike the local
	/// reference that GetStaticObjectField returns.
	/// </summary>
	private System.IntPtr		mReference_Activity;
	/// <summary>
	/// Method IDs stay IntPtr.Zero until Initialize looks them up.
	/// </summary>
	private System.IntPtr		mFunction_OpenReview;
	private System.IntPtr		mFunction_InitializeBanner;
	private System.IntPtr		mFunction_TerminateBanner;
	private System.IntPtr		mFunction_ShowFullScreenAds;
	private System.IntPtr		mFunction_GetApplicationURL;
	private System.IntPtr		mFunction_ScreenTracking;

#endregion

	// ----------------------------------------------------
	// 初期化済みかどうかを取得
	// ----------------------------------------------------
	public bool IsInitialize()
	{
		return mIsInitialize;
	}
	
	// ----------------------------------------------------
	// フルスクリーンアド表示中かどうかを取得
	// ----------------------------------------------------
	public bool IsFullScreenAds()
	{
		return mIsFullScreenAds;
	}

	// ----------------------------------------------------
	// レビュー画面を開く
	// ----------------------------------------------------
	public void OpenReview()
	{
		// Uses the cached reference and ID without checking mIsInitialize, so Initialize must have
		// succeeded first; the same holds for the other wrappers.
		AndroidJNI.CallVoidMethod( mReference_Activity, mFunction_OpenReview, NO_PARAMS );
	}
    
	// ----------------------------------------------------
	// バナー広告表示開始
	// ----------------------------------------------------
	public void InitializeBanner()
	{
		AndroidJNI.CallVoidMethod( mReference_Activity, mFunction_InitializeBanner, NO_PARAMS );
	}
    
	// ----------------------------------------------------
	// バナー広告表示終了
	// ----------------------------------------------------
	public void TerminateBanner()
	{
		AndroidJNI.CallVoidMethod( mReference_Activity, mFunction_TerminateBanner, NO_PARAMS );
	}
	
	public void SetAdViewVisibility( bool iIsVisible )
	{
		
	}
    
	// ----------------------------------------------------
	// フルスクリーンアド開始
	// ----------------------------------------------------
	public void ShowFullScreenAds()
	{
		mIsFullScreenAds = true;
		Game.GetInstance().UpdateAds();
		// With no network, the Java side is skipped and the finish callback runs at once, so Game
		// sees the flag go up and then down.
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			OnFinishFullScreenAds();
			return;
		}
		
		AndroidJNI.CallVoidMethod( mReference_Activity, mFunction_ShowFullScreenAds, NO_PARAMS );
	}
	
	// ----------------------------------------------------
	// アナリティクスに渡す
	// ----------------------------------------------------
	public void ScreenTracking( string iScreenName )
	{
		// MakeParams turns the screen name into a new Java string.
		AndroidJNI.CallVoidMethod( mReference_Activity, mFunction_ScreenTracking, MakeParams( iScreenName ) );
	}

	// ----------------------------------------------------
	// アプリケーションURLを取得
	// ----------------------------------------------------
	public string GetApplicationURL()
	{
		// The result is also kept in mApplicationURL.
		mApplicationURL = AndroidJNI.CallStringMethod( mReference_Activity, mFunction_GetApplicationURL, NO_PARAMS );
		return mApplicationURL;
	}
	
	// ------------------------------------------------
	// 初期化
	// ------------------------------------------------
	protected override void Initialize()
	{
		// ロード前にネイティブ処理を呼ぶ可能性があるため、ここで初期化
		// 呼ぶ必要があるタイミングはコールバック関数から通知を受ける

		mIsInitialize = false;
		// Everything is reset first, so a failed lookup leaves zero pointers and mIsInitialize
		// false.
		mIsFullScreenAds = false;

		mReference_Activity = System.IntPtr.Zero;
		mFunction_OpenReview = System.IntPtr.Zero;
		mFunction_InitializeBanner = System.IntPtr.Zero;
		mFunction_TerminateBanner = System.IntPtr.Zero;
		mFunction_ShowFullScreenAds = System.IntPtr.Zero;
		mFunction_GetApplicationURL = System.IntPtr.Zero;
		mFunction_ScreenTracking = System.IntPtr.Zero;

		string systemPackage = CombinePackage( ACTIVITY_PACKAGE, ACTIVITY_CLASS_NAME );
		System.IntPtr systemClass = AndroidJNI.FindClass( systemPackage );
		// FindClass returns zero and leaves a pending Java exception when the class is missing;
		// ExceptionClear removes it so later JNI calls are not made with one pending.
		if( System.IntPtr.Zero.Equals(systemClass) )
		{
			Debug.LogError( string.Format( "Class \"{0}\" is not found.", systemPackage ) );
			AndroidJNI.ExceptionClear();
			return;
		}

		// The static field sInstance is typed as the activity class itself.
		System.IntPtr activityID = AndroidJNI.GetStaticFieldID( systemClass, "sInstance", ST_JNISignature.Class( systemPackage ) );
		System.IntPtr activityNativePtr = AndroidJNI.GetStaticObjectField( systemClass, activityID );
		mReference_Activity = AndroidJNI.NewGlobalRef( activityNativePtr );
		
		// Function takes the return descriptor first and parameter descriptors after it, as
		// ScreenTracking shows with a String parameter and a void return.
		mFunction_OpenReview			= AndroidJNI.GetMethodID( systemClass, "OpenReview", ST_JNISignature.Function( "V" ) );
		mFunction_InitializeBanner		= AndroidJNI.GetMethodID( systemClass, "InitializeBanner", ST_JNISignature.Function( "V" ) );
		mFunction_TerminateBanner		= AndroidJNI.GetMethodID( systemClass, "TerminateBanner", ST_JNISignature.Function( "V" ) );
		mFunction_ShowFullScreenAds		= AndroidJNI.GetMethodID( systemClass, "ShowFullScreenAds", ST_JNISignature.Function( "V" ) );
		mFunction_GetApplicationURL		= AndroidJNI.GetMethodID( systemClass, "GetApplicationURL", ST_JNISignature.Function( "Ljava/lang/String;" ) );
		mFunction_ScreenTracking		= AndroidJNI.GetMethodID( systemClass, "ScreenTracking", ST_JNISignature.Function( "V", "Ljava/lang/String;" ) );
		
		// 初期化終了
		mIsInitialize = true;
	}

    // ----------------------------------------------------
    // Activityからの通知用コールバック
    // ----------------------------------------------------
    private void OnCreateActivity()
    {
    	// Re-runs the full lookup each time the activity is created, replacing the cached
    	// reference and IDs.
    	Initialize();
    }
    
    // ------------------------------------------------
    // Activityからの通知用コールバック
    // ------------------------------------------------
    private void OnDestroyActivity()
    {
		// Only the flag is cleared; the pointers keep their last values.
		mIsInitialize = false;
    }
    
    // ----------------------------------------------------
    // Activityからの通知用コールバック
    // ------------------------------------------------
    private void OnFinishFullScreenAds()
    {
		mIsFullScreenAds = false;
		
		Game.GetInstance().UpdateAds();
    }

    private static string CombinePackage( string iFirst, string iSecond )
    {
        // E.g. "a/b" and "MainActivity" give "a/b/MainActivity".
        return iFirst + "/" + iSecond;
    }

	private static jvalue[] MakeParams( params object[] iParams )
	{
		// Picks the jvalue field by exact runtime type; e.g. int 5 sets i to 5, and a string
		// becomes a new Java string. Any other type is unboxed as IntPtr, so it must be one, and a
		// null entry fails at GetType.
		jvalue[] resultArray = new jvalue[iParams.Length];
		for( int i = 0; i < iParams.Length; i++ )
		{
		    jvalue val = new jvalue();
		    object param = iParams[i];
		    System.Type paramType = param.GetType();
		    if( paramType == typeof( bool ) )
			        {
			            val.z = (bool)param;
			        }
			        else if( paramType == typeof( byte ) )
			        {
			            val.b = (byte)param;
			        }
			        else if( paramType == typeof( char ) )
			        {
			            val.c = (char)param;
			        }
			        else if( paramType == typeof( short ) )
			        {
			            val.s = (short)param;
			        }
			        else if( paramType == typeof( int ) )
			        {
			            val.i = (int)param;
			        }
			        else if( paramType == typeof( long ) )
			        {
			            val.j = (long)param;
			        }
			        else if( paramType == typeof( float ) )
			        {
			            val.f = (float)param;
			        }
			        else if( paramType == typeof( double ) )
			        {
			            val.d = (double)param;
			        }
			        else if( paramType == typeof( string ) )
			        {
			            val.l = AndroidJNI.NewStringUTF( (string)param );
			        }
			        else
			        {
			            val.l = (System.IntPtr)param;
			        }
		        resultArray[i] = val;
		    }
        return resultArray;
	}
}
