/*
 * Base class for one-shot asynchronous operations that run as coroutines on an APIManager;
 * subclasses supply Process. Run does nothing when no manager is given or when the API is already
 * running, done, failed or cancelled. Otherwise it stores the manager, which is what IsRunning
 * checks, waits for Process on the manager's coroutine and then clears the manager. It then marks
 * the API done and calls Finish and the callback, in that order. Connect wraps a callback typed
 * for a concrete subclass into one that takes the base type, so a subclass can accept its own
 * callback type.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
//	非同期処理の抽象基底クラス
public abstract class AsyncAPI<T_MANAGER> where T_MANAGER : APIManager<T_MANAGER>
{
	private string mName;									//	API名
	private ST_Event<AsyncAPI<T_MANAGER>> mCallback;		//	コールバック

	private APIManager<T_MANAGER> mManager;	//	APIを保持するオーナー

	//	現在の状態
	private bool mIsDone;		//	終了している
	private bool mIsError;		//	エラー終了した
	private bool mIsCancel;		//	キャンセルされた

	//	コンストラクタ
	public AsyncAPI() : this((ST_Event<AsyncAPI<T_MANAGER>>)null)
	{
		
	}
	//	コンストラクタ
	public AsyncAPI(string iName) : this(iName,null)
	{
		
	}
	//	コンストラクタ
	public AsyncAPI(ST_Event<AsyncAPI<T_MANAGER>> iCallback) : this("NoNameAPI",iCallback)
	{
		
	}
	//	コンストラクタ
	public AsyncAPI(string iName,ST_Event<AsyncAPI<T_MANAGER>> iCallback)
	{
		mName	= iName;
		mCallback = iCallback;

		mManager = null;

		mIsDone = false;
		mIsError = false;
		mIsCancel = false;
	}

	//	動作中
	public bool IsRunning()
	{
		return mManager != null;
	}

	//	終了
	public bool IsDone()
	{
		return mIsDone;
	}

	//	エラー
	public bool IsError()
	{
		return mIsError;
	}

	//	中止
	public bool IsCancel()
	{
		return mIsCancel;
	}

	//	中止をする
	public void Cancel()
	{
		// Cancel only sets the flag. Before Run it stops Run from starting, and during Process the
		// subclass has to check IsCancel itself.
		SetCancel(true);
	}

	//	実行
	public IEnumerator Run(APIManager<T_MANAGER> iManager)
	{		
		Log("Run() start.");

		if(iManager == null)
		{
			yield break;
		}

		if( IsRunning())
		{
			yield break;
		}

		if( IsDone())
		{
			yield break;
		}

		if( IsError())
		{
			yield break;
		}

		if( IsCancel())
		{
			yield break;
		}
		// The manager is set before Process starts, so GetManager works inside Process and
		// IsRunning returns true.
		mManager = iManager;

		Log("Process() start.");

		yield return mManager.StartCoroutine(Process());

		Log("Process() finish.");

		// The manager is cleared before Finish and Callback, so both see GetManager return null
		// and IsRunning return false.
		mManager = null;

		// Done is set even when Process recorded an error or cancellation, so callbacks should
		// check IsError and IsCancel as well.
		mIsDone = true;

		Finish();

		Callback();

		Log("Run() finish.");
	}
	protected abstract IEnumerator Process();

	protected virtual void Finish()
	{

	}

	//	オーナーを取得
	protected APIManager<T_MANAGER> GetManager()
	{
		return mManager;
	}

	//	オーナーを取得
	protected T_TYPE GetManager<T_TYPE>() where T_TYPE : APIManager<T_MANAGER>
	{
		// Returns null when the API is not running or when the owner is not a T_TYPE.
		return (mManager as T_TYPE);
	}

	//	エラー値を設定
	protected void SetError(bool iIs)
	{
		mIsError = iIs;
	}

	//	中止値を設定
	protected void SetCancel(bool iIs)
	{
		mIsCancel = iIs;
	}

	//	コールバックする
	protected void Callback()
	{
		if(mCallback != null)
		{
			mCallback(this);
		}
	}

	//	コールバックをつなげる
	protected static ST_Event<AsyncAPI<T_MANAGER>> Connect<T_API>(ST_Event<T_API> iCallback) where T_API : AsyncAPI<T_MANAGER>
	{
		if(iCallback == null)
		{
			return null;
		}
		// A null callback stays null, which keeps Callback a no-op.
		return new ST_Event<AsyncAPI<T_MANAGER>>((new CallbackConnector<T_API>(iCallback)).Connect);
	}

	//	コールバックをつなげるやつ
	protected class CallbackConnector<T_API> where T_API : AsyncAPI<T_MANAGER>
	{
		//　コールバック
		private ST_Event<T_API> mCallback;	

		//	コンストラクタ
		public CallbackConnector(ST_Event<T_API> iCallback)
		{
			mCallback = iCallback;
		}

		//	つなげるやつ
		public void Connect(AsyncAPI<T_MANAGER> iAPI)
		{
			// The `as` cast passes null when the API is not actually a T_API.
			mCallback(iAPI as T_API);
		}
	}

	protected void Log(string iFormat,params object[] iParameters )
	{
		Log(string.Format(iFormat,iParameters));
	}
	protected void Log(string iString)
	{
		ST_Debug.LogDebug("[API:"+mName+"]"+iString);
	}

	protected void Warning(string iFormat,params object[] iParameters )
	{
		Warning(string.Format(iFormat,iParameters));
	}
	protected void Warning(string iString)
	{
		ST_Debug.LogWarning("[API:"+mName+"]"+iString);
	}

	protected void Error(string iFormat,params object[] iParameters )
	{
		Error(string.Format(iFormat,iParameters));
	}
	protected void Error(string iString)
	{
		ST_Debug.LogError("[API:"+mName+"]"+iString);
	}
}
