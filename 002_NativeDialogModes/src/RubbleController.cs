using UnityEngine;

/// <summary>
/// Drops rubble down the rope from above the player while a climb is being played, waiting a
/// random cool time between drops; each rock gets a warning marker on the HUD.
/// </summary>
public class RubbleController : MonoBehaviour
{
	private const float			DROP_HEIGHT		= 30.0f;	//!< プレイヤーからの落下開始の高さ
	private const float			LIFE_TIME		= 10.0f;	//!< 瓦礫の寿命

	public float				mCoolTime;
	public float				mCoolTimeMin;
	public float				mCoolTimeMax;
	public float				mAttackDamage;

	//-----------------------------------------------------
	public void	SetUp( Stage iStage )
	{
		mAttackDamage	= iStage.RubbleDamage;
		mCoolTimeMin	= iStage.RubbleCoolTimeMin;
		mCoolTimeMax	= iStage.RubbleCoolTimeMax;
		// The first drop always waits the full maximum cool time.
		mCoolTime		= mCoolTimeMax;
	}

	//-----------------------------------------------------
	void	Update()
	{
		ClimbDownManager aClimbDownManager = ST_Singleton<ClimbDownManager>.GetInstance();
		if ( aClimbDownManager == null )
		{
			return;
		}

		if ( !aClimbDownManager.isPlaying || aClimbDownManager.player == null )
		{
			return;
		}

		// During an accident the cool time is frozen.
		if ( aClimbDownManager.accidentController.HasAccident() || aClimbDownManager.accidentController.IsActive() )
		{
			return;
		}

		mCoolTime -= ST_Singleton< ST_Time >.GetInstance().GetDeltaTime();
		if ( mCoolTime <= 0.0f )
		{
			mCoolTime = Random.Range( mCoolTimeMin, mCoolTimeMax ); //!< ランダムで設定
			Drop( aClimbDownManager.player );
		}
	}

	//-----------------------------------------------------
	void	Drop( PlayerController iPlayer )
	{
		//!< プレイヤーの真上、ロープ沿いから落とす
		Vector3			aLocation			= iPlayer.transform.position + Vector3.up * DROP_HEIGHT;

		Attack_Rubble	aRubble_Resource	= ST_Singleton<ST_Resources>.GetInstance().Get<Attack_Rubble>( "GimmickObjects/Attack_Rubble" );
		Attack_Rubble	aRubble				= ST_Singleton<ST_SceneManager>.GetInstance().Instantiate<Attack_Rubble>( aRubble_Resource, aLocation, Quaternion.identity );
		aRubble_Resource					= null;
		aRubble.SetUp( mAttackDamage, SE.HIT_RUBBLE );
		// A rock that hits nothing is removed after its life time.
		Destroy( aRubble.gameObject, LIFE_TIME );

		//!< 警告
		UI_RubbleWarning	aWarning		= ST_Singleton<ST_UIManager>.GetInstance().Create<UI_RubbleWarning>( "UI_RubbleWarning" );
		aWarning.SetRubble( aRubble.transform, iPlayer.transform );

		//!< SE
		ST_Singleton<ST_SoundManager>.GetInstance().PlaySE( SE.PUSH_1 );
	}
}
