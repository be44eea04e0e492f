/*
 * Drives the stage wind. SetUp reads the cool-time bounds from the Stage and rolls an initial
 * wind. While enabled and no tutorial is booted, Update counts the cool time down and rolls again
 * when it expires. Each roll leaves the air calm or picks a random direction that never points up,
 * with strength between the stage's WindMin and WindMax. IsChangeState stays true after a roll
 * until the next Update clears it.
 */
using UnityEngine;

public class WindController : MonoBehaviour
{
	private	bool			mIsEnable		= false;
	private Stage			mStage			= null;

	private float			mPower			= 0.0f;
	private	Vector3			mWindVelocity	= Vector3.zero;		//Update終了時に決定
	private Vector3			mDirection		= Vector3.zero;

	private	float			mCoolTimeMax	= 0.0f;				//風発生のクールタイム
	private float			mCoolTimeMin	= 0.0f;
	private	float			mCoolTime		= 0.0f;
	private	bool			mIsChangeState	= false;

	/// <summary>
	/// Disabled wind reports zero even when a velocity is stored.
	/// </summary>
	public Vector3 GetWindVelocity() { return (mIsEnable ? mWindVelocity : Vector3.zero); }
	public bool IsChangeState() { return mIsChangeState; }

	public void SetEnable( bool iEnable )
	{
		mIsEnable = iEnable;
		if( !mIsEnable )
		{
			mWindVelocity	= Vector3.zero;
			mDirection		= Vector3.zero;
			mPower			= 0.0f;
		}
	}

	public bool IsEnable() { return mIsEnable; }

	public void SetUp( Stage iStage )
	{
		mStage			= iStage;
		mCoolTimeMin	= mStage.WindCoolTimeMin;
		mCoolTimeMax	= mStage.WindCoolTimeMax;
		// The first countdown uses the maximum cool time.
		mCoolTime		= mCoolTimeMax;

		UpdateWindVelocity(false);
	}

	void Update()
	{
		mIsChangeState = false;
		if( !mIsEnable ) { return; }

		if( mStage == null ) { return; }

		//チュートリアル実行中は風を停止
		TutorialManager	aTutorialManager = ST_Singleton<TutorialManager>.GetInstance();
		if( aTutorialManager != null && aTutorialManager.IsBoot() ) { return; }

		mCoolTime -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();

		if( mCoolTime <= 0.0f ) {
			// The next wait is a random float between the stage's minimum and maximum.
			mCoolTime = Random.Range( mCoolTimeMin, mCoolTimeMax );

			// One roll: WindProbability is a percent, e.g. 30 gives wind in 30 of 100 rolls and
			// calm in the rest.
			UpdateWindVelocity( false );
		}
	}

	public void UpdateWindVelocity( bool iIsForce )
	{
		mIsChangeState = true;
		mWindVelocity = Vector3.zero;
		mDirection = Vector3.zero;
		mPower = 0.0f;

		//無風にする
		if( iIsForce == false ) {
			int aWindRoll = Random.Range(0, 100);
			if( aWindRoll >= mStage.WindProbability ) { 
				return;	//無風である
			}
		}

		// x is in -1..1 and y in -1..0, so the wind never blows upward. If both come out zero,
		// Normalize leaves a zero vector and the wind stays calm.
		mDirection = new Vector3(	Random.Range( -1.0f, 1.0f ),
									Random.Range( -1.0f, 0.0f ),
									0.0f );

		mDirection.Normalize();
		mPower = Random.Range( mStage.WindMin, mStage.WindMax );

		mWindVelocity = mDirection * mPower;
	}
}
