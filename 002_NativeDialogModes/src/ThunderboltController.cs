using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Strikes an electric rail near the player while a climb is being played, waiting a random cool
/// time between strikes; the current then runs down the rail and on to the rails connected below.
/// </summary>
public class ThunderboltController : MonoBehaviour
{
	private const float			RANGE			= 30.0f;	//!< 落雷するレールの上下の範囲

	public float				mCoolTime;
	public float				mCoolTimeMin;
	public float				mCoolTimeMax;

	//-----------------------------------------------------
	public void	SetUp( Stage iStage )
	{
		mCoolTimeMin	= iStage.ThunderboltCoolTimeMin;
		mCoolTimeMax	= iStage.ThunderboltCoolTimeMax;
		// The first strike always waits the full maximum cool time.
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
			Strike( aClimbDownManager.player );
		}
	}

	//-----------------------------------------------------
	void	Strike( PlayerController iPlayer )
	{
		//!< プレイヤー付近の、電流の流れていないレールを探す
		List<Gimmick_ElectricCurrent>	aRails	= new List<Gimmick_ElectricCurrent>();
		foreach ( GameObject aObject in GameObject.FindGameObjectsWithTag( "ElectricRail" ) )
		{
			Gimmick_ElectricCurrent aRail = aObject.GetComponent<Gimmick_ElectricCurrent>();
			if ( aRail == null || aRail.IsActive() || aRail.GetRailLocators() == null || aRail.GetRailLocators().Count == 0 )
			{
				continue;
			}
			if ( Mathf.Abs( aRail.transform.position.y - iPlayer.transform.position.y ) > RANGE )
			{
				continue;
			}
			aRails.Add( aRail );
		}
		if ( aRails.Count == 0 )
		{
			return;
		}

		Gimmick_ElectricCurrent	aTarget		= aRails[ Random.Range( 0, aRails.Count ) ];
		List<Transform>			aLocators	= aTarget.GetRailLocators();
		// The bolt lands on the rail's upper end, so the current runs downward from there.
		Transform				aHead		= aLocators[0].position.y >= aLocators[aLocators.Count - 1].position.y ? aLocators[0] : aLocators[aLocators.Count - 1];

		//!< SE
		ST_Singleton<ST_SoundManager>.GetInstance().PlaySE( SE.THUNDER );

		//!< 落雷
		Attack_Thunder	aThunder_Resource	= ST_Singleton<ST_Resources>.GetInstance().Get<Attack_Thunder>( "GimmickObjects/Attack_Thunder" );
		Attack_Thunder	aThunder			= ST_Singleton<ST_SceneManager>.GetInstance().Instantiate<Attack_Thunder>( aThunder_Resource, aHead.position, Quaternion.identity );
		aThunder_Resource					= null;
		aTarget.Enter( aThunder.transform, aHead );
	}
}
