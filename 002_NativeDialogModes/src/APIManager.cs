/*
 * Queues asynchronous API requests and runs them one at a time as coroutines on this singleton.
 * Request enqueues and starts the runner only when idle, and the runner drains the queue in
 * arrival order. The queue exists only after Initialize has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class APIManager< T_MANAGER > : ST_Singleton< T_MANAGER > where T_MANAGER : APIManager< T_MANAGER >
{	
	private Queue< AsyncAPI< T_MANAGER > > mQueue;
	private bool mIsRunning;
	private AsyncAPI< T_MANAGER > mCurrent;
	
	
	public bool IsRunning()
	{
		return mIsRunning;
	}
	
	// returns the currently running API if there is one
	public AsyncAPI< T_MANAGER > GetCurrent()
	{
		return mCurrent;
	}
	
	// returns the currently running API if its type matches the specified type
	public T_API GetCurrent< T_API >() where T_API : AsyncAPI< T_MANAGER >
	{
		return mCurrent as T_API;
	}
	
	public void Request( AsyncAPI< T_MANAGER > iAPI )
	{
		mQueue.Enqueue( iAPI );
		if( !mIsRunning )
		{
			StartCoroutine( RunAPIs() );
		}
	}

	protected override void Initialize()
	{
		mQueue = new Queue< AsyncAPI< T_MANAGER > >();
		mIsRunning = false;
		mCurrent = null;
	}
	
	private IEnumerator RunAPIs()
    {
		// A second runner exits at once, so requests never overlap.
		if( mIsRunning )
		{
			yield break;
		}
		
		mIsRunning = true;
		while( mQueue.Count > 0 )
		{
			mCurrent = mQueue.Dequeue() ;
			// Blocks until this request's Run coroutine finishes before dequeuing the next.
			yield return StartCoroutine( mCurrent.Run( this ) );
			mCurrent = null;
		}
		
		mIsRunning = false;
    }
}
