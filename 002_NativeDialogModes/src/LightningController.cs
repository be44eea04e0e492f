/*
 * Drops lightning at random points near the player while a climb-down run is playing. Update
 * counts a cooldown down, but only while ClimbDownManager is playing and its accident controller
 * has no accident pending or active. When the cooldown reaches zero, Update rerolls it and starts
 * LightningProcess. That coroutine aims at a random point around the player, shows a pointer,
 * waits, then spawns the attack. mAttack holds the newest attack, so Update can remove it when an
 * accident starts. SetUp should run first, so the ranges and damage come from the Stage.
 */
using UnityEngine;
using System.Collections;

public class LightningController : MonoBehaviour
{
	private PlayerController	mPlayer;
	public float				mCoolTime;
	public float				mCoolTimeMin;
	public float				mCoolTimeMax;
	public float				mRange;
	public float				mAttackDamage;
	public Attack_Lightning		mAttack;

	//-----------------------------------------------------
	public void	SetUp( Stage iStage )
	{
		mAttackDamage	= iStage.LightningDamage;
		mCoolTimeMin	= iStage.LightningCoolTimeMin;
		mCoolTimeMax	= iStage.LightningCoolTimeMax;
		mRange			= iStage.LightningRange;
		// The first strike waits the full maximum cooldown; later strikes use a random value.
		mCoolTime		= mCoolTimeMax;
	}

	//-----------------------------------------------------
	void	Update()
	{
		if ( !enabled )
		{
			return;
		}

		ClimbDownManager aClimbDownManager = ST_Singleton<ClimbDownManager>.GetInstance();
		if ( aClimbDownManager == null )
		{
			return;
		}

		if ( !aClimbDownManager.isPlaying )
		{
			return;
		}

		// Update returns before the countdown, so the cooldown is frozen while an accident is
		// pending or active.
		if ( aClimbDownManager.accidentController.HasAccident() || aClimbDownManager.accidentController.IsActive() )
		{
			if ( mAttack != null )
			{
				Destroy( mAttack.gameObject );
			}

			return;
		}

		mCoolTime -= ST_Singleton< ST_Time >.GetInstance().GetDeltaTime();
		if ( mCoolTime <= 0.0f )
		{
			// Random.Range with floats includes both ends. For example, with min 3 and max 8, the
			// next strike starts between 3 and 8 seconds later.
			mCoolTime = Random.Range( mCoolTimeMin, mCoolTimeMax ); //!< ランダムで設定
			StartCoroutine( LightningProcess() );
		}
	}

	//-----------------------------------------------------
	IEnumerator	LightningProcess()
	{
		ClimbDownManager	aClimbDown			= ST_Singleton<ClimbDownManager>.GetInstance();
		// Waits one frame at a time until the manager exposes a player. Once cached, later strikes
		// skip this loop.
		while ( mPlayer == null )
		{
			if ( aClimbDown != null )
			{
				mPlayer = aClimbDown.player;
			}

			if ( mPlayer == null )
			{
				yield return null;
			}
		}

		//!< ランダムに落とす場所を決める
		Vector3				aRandom				= new Vector3( Random.Range(-mRange, mRange), Random.Range(-mRange, mRange), 0.0f );
		// With mRange 2 and the player at (0, 10, z), the target lies in x -2..2 and y 8..12, at
		// the player's z.
		Vector3				aLightningLocation	= mPlayer.transform.position + aRandom;
		// If there is no wall condition, no wall, or a dead-area wall, the strike is dropped
		// silently. The cooldown has already been rerolled, so there is no retry until the next
		// trigger.
		WallCondition		aCondition			= aClimbDown.LoadWallCondition( aLightningLocation );
		if ( aCondition == null )
		{
			yield break;
		}

		Wall				aWall				= aCondition.GetWall();
		if ( aWall == null )
		{
			yield break;
		}

		if ( aWall.IsDeadArea )
		{
			yield break;
		}

		Transform	aPointer_Resource		= ST_Singleton<ST_Resources>.GetInstance().Get<Transform>( "GimmickObjects/LightningPointer" );
		Transform	aPointer				= ST_Singleton<ST_SceneManager>.GetInstance().Instantiate<Transform>( aPointer_Resource, aLightningLocation, Quaternion.identity );
		aPointer_Resource					= null;
		// The pointer lives 10 seconds, independent of when the strike lands.
		Destroy( aPointer.gameObject, 10.0f );

		yield return null;

		//!< 待つ
		yield return new WaitForSeconds( 1.8f );

		//!< SE
		ST_Singleton<ST_SoundManager>.GetInstance().PlaySE( SE.THUNDER2 );

		//!< 落雷
		Attack_Lightning	aLightning_Resource		= ST_Singleton<ST_Resources>.GetInstance().Get<Attack_Lightning>( "GimmickObjects/Attack_Lightning" );
		// Each strike overwrites mAttack, so only the latest attack is reachable from Update.
		mAttack										= ST_Singleton<ST_SceneManager>.GetInstance().Instantiate<Attack_Lightning>( aLightning_Resource, aLightningLocation, Quaternion.identity );
		mAttack.SetAttackDamage( mAttackDamage );
		aLightning_Resource							= null;
	}
}
