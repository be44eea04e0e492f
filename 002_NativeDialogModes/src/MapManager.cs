/*
 * Loads, hides and builds the climbing map scenes. Load, Release and Generate start coroutines on
 * the singleton and return their handles, so callers can yield until they finish. Map objects live
 * as children of this manager's transform. Release deactivates them, and Load reactivates them
 * when the same map ID is requested. Otherwise Load runs ChangeMap, which destroys the current map
 * and loads scene "Map_NNN". ChangeMap also moves the new scene's root objects under the manager,
 * snaps the kept main camera to the scene's camera and caches the "CameraArea" collider. Generate
 * then stacks random chips with gimmicks, applies stage wall parameters and fills treasure boxes.
 * Initialize must have set sTransform before any of these run.
 */
using UnityEngine;
using System;
using System.Collections;

public class MapManager : ST_Singleton< MapManager >
{
    public const int    ID_TITLE    = 999;
    public const int    ID_CREDIT   = 999;
    public const int    ID_STAGE    = 101;
    public const int    ID_TUTORIAL = 201;

    //-----------------------------------------------------
    // Members
    //-----------------------------------------------------
    private GameObject                  mWallTop;
    /// <summary>
    /// Initialize sets this to 0. It is updated only at the very end of ChangeMapProcess.
    /// </summary>
    private static int                  sCurrentMapID;
	/// <summary>
	/// Null while a map change is in progress. It stays null if the new map has no "CameraArea".
	/// </summary>
	private static BoxCollider			sCameraArea;

    //-----------------------------------------------------
    // Static Function
    //-----------------------------------------------------
    static private Transform			sTransform					= null;



    //-----------------------------------------------------
    static public YieldInstruction	Load( int iMapID )
	{
		return ST_Singleton<MapManager>.GetInstance().StartCoroutine( ST_Singleton<MapManager>.GetInstance().LoadProcess( iMapID ) );
	}

	//-----------------------------------------------------
	static public YieldInstruction	Release()
	{
		return ST_Singleton<MapManager>.GetInstance().StartCoroutine( ST_Singleton<MapManager>.GetInstance().ReleaseProcess() );
	}

	//-----------------------------------------------------
	static public YieldInstruction	Generate( int iMapID, int iLayoutID )
	{
		return ST_Singleton<MapManager>.GetInstance().StartCoroutine( ST_Singleton<MapManager>.GetInstance().GenerateProcess( iMapID, iLayoutID ) );
	}

	//-----------------------------------------------------
	static public BoxCollider GetCameraArea()
	{
		return sCameraArea;
	}

    //-----------------------------------------------------
    protected override void	Initialize()
	{
		sTransform		= transform;
        sCurrentMapID   = 0;
	}

    //-----------------------------------------------------
    public GameObject       GetWallTop()                         { return mWallTop; }

    //-----------------------------------------------------
    // Members Function
    //-----------------------------------------------------
    //-----------------------------------------------------
    private IEnumerator		LoadProcess( int iMapID )
	{
		// Same map: children are reactivated one per frame instead of reloading the scene.
		if ( iMapID == sCurrentMapID )
		{
			foreach( Transform aTransform in sTransform )
			{
				aTransform.gameObject.SetActive( true );

				yield return null;
			}
		}
		else
		{
			// Yielding a Coroutine waits until the whole map change has finished.
			yield return ChangeMap( iMapID );
		}
	}

	//-----------------------------------------------------
	private IEnumerator		ReleaseProcess()
	{
		// Deactivates one child per frame, so the map is kept for a later Load with the same ID.
		foreach( Transform aTransform in sTransform )
		{
			aTransform.gameObject.SetActive( false );

			yield return null;
		}
	}

	//-----------------------------------------------------
	public YieldInstruction	ChangeMap( int iMapID )
	{
		return StartCoroutine( ChangeMapProcess( iMapID ) );
	}

	//-----------------------------------------------------
	private IEnumerator			ChangeMapProcess( int iMapID ) 
	{
		sCameraArea			= null;
		// Destroy takes effect at the end of the frame, so childCount only drops after the yield.
		// Without the yield, this loop would never end.
		while( sTransform.childCount > 0 )
		{
			Destroy( sTransform.GetChild( 0 ).gameObject );

			yield return null;
		}

		Transform			aMainCamera			= ST_Singleton<CameraController>.GetInstance().transform;
		{
			// The camera stays off until the new map is in place and the camera area is known.
			aMainCamera.gameObject.SetActive( false );
			yield return null;
		}

		Transform			aSceneRoot			= new GameObject( "SceneRoot" ).transform;
		{
			// SceneRoot is not destroyed on load, so every current root object parented under it
			// survives the scene replacement. The main camera is left where it is.
			DontDestroyOnLoad( aSceneRoot.gameObject );
			yield return null;

			foreach( Transform aTransform in FindObjectsOfType( typeof( Transform ) ) )
			{
				if ( aTransform == aMainCamera )
				{
					continue;
				}

				if ( aTransform.parent == null )
				{
					aTransform.parent	= aSceneRoot;
				}
			}
			yield return null;
		}

		// Map 101 gives "Map_101"; map 7 gives "Map_007".
		string				aSceneName			= string.Format( "Map_{0:000}", iMapID );
		yield return		Application.LoadLevelAsync(aSceneName);

		// Each MainCamera-tagged object from the new scene hands its world pose to the kept camera
		// and is then destroyed. Reparenting with a zero local pose and then restoring the old
		// parent copies only the position and rotation.
		foreach( GameObject aCamera in GameObject.FindGameObjectsWithTag( "MainCamera" ) )
		{
			if ( aCamera == aMainCamera.gameObject )
			{
				continue;
			}
			Transform	aParent			= aMainCamera.parent;

			aMainCamera.parent			= aCamera.transform;
			aMainCamera.localPosition	= Vector3.zero;
			aMainCamera.localRotation	= Quaternion.identity;

			aMainCamera.parent			= aParent;


			Destroy( aCamera );

			yield return null;
		}
		yield return null;

		// After the load, the new scene's roots have no parent and are moved under the manager.
		// The objects kept under SceneRoot become roots again.
		foreach( Transform aTransform in FindObjectsOfType( typeof( Transform ) ) )
		{
			if ( aTransform.parent == null )
			{
				aTransform.parent	= sTransform;
			}
			else if ( aTransform.parent == aSceneRoot )
			{
				aTransform.parent	= null;
			}
		}
		yield return null;

		Destroy( aSceneRoot.gameObject );
		yield return null;

		// Takes the first active transform named "CameraArea", searching from the manager's own
		// transform down.
		foreach( Transform aTransform in sTransform.GetComponentsInChildren<Transform>() )
		{
			if ( aTransform.name == "CameraArea" )
			{
				sCameraArea			= aTransform.GetComponent<BoxCollider>();
				break;
			}
		}

		yield return null;

		aMainCamera.gameObject.SetActive( true );
		aMainCamera					= null;
		yield return null;

		// Recorded only after every step above, so Load can tell whether the map is already
		// present.
		sCurrentMapID				= iMapID;
		System.GC.Collect();

	}

	//-----------------------------------------------------
	private IEnumerator			GenerateProcess( int iMapID, int iLayoutID )
	{
		ST_SceneManager					aSceneManager			= ST_Singleton<ST_SceneManager>.GetInstance();
		ST_Resources					aResources				= ST_Singleton<ST_Resources>.GetInstance();
		TutorialManager					aTutorial				= ST_Singleton<TutorialManager>.GetInstance();
		Gimmicks						aGimmicks				= ST_Singleton<Gimmicks>.GetInstance();
		yield return null;


		//-----------------------------------------------------
		//! @brief	マップチップ配置
		//-----------------------------------------------------
		if ( aTutorial.IsFinish( TutorialPhase.MAIN1 ) )
		{
			MapLayouts				aMapLayouts				= ST_Singleton<MapLayouts>.GetInstance();
			MapLayout				aMapLayout				= aMapLayouts.GetMapLayout( iLayoutID );
			MapLayout.MapChip[]		aMapChips				= aMapLayouts.GetMapChips( iLayoutID );

			// ランダムでマップチップ(レイアウト.チップ数)個分を置くために y 座標をずらす
			float					aHeightOffset			= (10 - aMapLayout.ChipCount) * 100.0f;

			//!< オブジェクトの一番上を調整する
			{
				GameObject			aGoalObjects			= GameObject.FindWithTag( "GoalObjects" );

				aGoalObjects.transform.position				= Vector3.up * aHeightOffset;
			}

			int						aPastGroupID			= 0;
			for ( int aIndex = 0; aIndex < aMapLayout.ChipCount; ++aIndex )
			{
				// Chips are picked uniformly by array index, so the same chip can repeat.
				int					aChipID					= aMapChips[ UnityEngine.Random.Range(0, aMapChips.Length) ].GetID();
				// Map 101 with chip 3 loads "MapChips/MapChip_101_03".
				string				aChipPath				= string.Format( "MapChips/MapChip_{0:000}_{1:00}", iMapID, aChipID );
				Transform			aMapChip_Resource		= aResources.Get<Transform>( aChipPath );
				Transform			aMapChipObject			= aSceneManager.Instantiate<Transform>( aMapChip_Resource );
																aMapChipObject.gameObject.AddComponent<GimmickActiveChecker>();
				aMapChip_Resource							= null;

				MapLayout.MapChip	aMapChip				= aMapLayouts.GetMapChip( iLayoutID, aChipID );

				// With RowSize 10 and GridSize 10, the chip is 100 tall, and the next chip starts
				// 100 higher.
				float				aChipHeight				= aMapChip.RowSize * aMapChip.GridSize;
				float				aChipWidth				= aMapChip.ColSize * aMapChip.GridSize;

				//!< チップを配置する
				aMapChipObject.position						= Vector3.up * aHeightOffset;
				aHeightOffset								+= aChipHeight;
				// After the loop, this holds the last and highest chip.
				mWallTop									= aMapChipObject.gameObject;

				//!< パターンを一つランダムで決める
				MapLayout.Pattern[]	aPatterns				= aMapLayouts.GetPatterns( iLayoutID, aChipID );
				int					aPatternID				= 0;
				MapLayout.Pattern	aPattern				= null;
				// Rerolls until the group differs from the last chip's group. If every pattern of
				// a chip shares that group, any pattern is accepted.
				bool				aHasOtherGroup			= Array.Exists( aPatterns, aCandidate => aCandidate != null && aCandidate.GroupID != aPastGroupID );
				while( aPattern == null || ( aHasOtherGroup && aPattern.GroupID == aPastGroupID ) )
				{
					aPatternID								= UnityEngine.Random.Range(0, aPatterns.Length) + 1;
					aPattern								= aMapLayouts.GetPattern( iLayoutID, aChipID, aPatternID );
				};
				aPastGroupID								= aPattern.GroupID;

				MapPlacement[]		aPlacements				= aPattern.Placements;

				yield return null;
				yield return null;
				yield return null;

				//!< 座標計算用の数字
				float				aOffsetX				= - (aChipWidth / 2.0f) - (aMapChip.GridSize / 2.0f);
				float				aOffsetY				= aChipHeight + (aMapChip.GridSize / 2.0f);

				//!< パターンに基づきギミックを配置していく
				int					aPlaycementCount		= aPlacements.Length;
				for( int aPlaycementIndex = 0; aPlaycementIndex < aPlaycementCount; ++aPlaycementIndex )
				{
					if( aPlacements[ aPlaycementIndex ].GimmickIDs.Length <= 0 )
					{
						continue;
					}

					// "3@12@" gives "3" and "12". Empty, non-numeric and non-positive entries are
					// skipped below.
					string[]	aGimmickIDs				= aPlacements[ aPlaycementIndex ].GimmickIDs.Split( "@".ToCharArray(), StringSplitOptions.RemoveEmptyEntries );
					for( int aLayoutIndex = 0; aLayoutIndex < aGimmickIDs.Length; ++aLayoutIndex )
					{
						int	aGimmickID					= 0;
						if( int.TryParse( aGimmickIDs[ aLayoutIndex ], out aGimmickID ) == false || aGimmickID <= 0 )
						{
							continue;
						}

						Gimmick		aGimmick			= aGimmicks.Get( aGimmickID );
						if ( aGimmick == null )
						{
							ST_Debug.LogError ( "ID does not exist : GimmickID = " + aGimmickID );
							continue;
						}

						// Gimmick 42 loads "Gimmicks/Gimmick_00042".
						string		aPath				= string.Format( "Gimmicks/Gimmick_{0:00000}", aGimmick.GetGimmickID() );
						Transform	aGimmickResource	= aResources.Get<Transform>( aPath );
						Transform	aGimmickTransform	= aSceneManager.Instantiate<Transform>( aGimmickResource );
						aGimmickResource				= null;

						// The gimmick is parented first so the localPosition below is relative to
						// its chip.
						aGimmickTransform.parent		= aMapChipObject;

						Gimmick_Base		aGimmickBase= aGimmickTransform.GetComponent<Gimmick_Base>();
						if ( aGimmickBase != null )
						{
							aGimmickBase.SetUp( aGimmick );
						}

						Vector3		aPosition			= Vector3.zero;
						aPosition.x						= aOffsetX + (aMapChip.GridSize * aPlacements[ aPlaycementIndex ].Col);
						aPosition.y						= aOffsetY - (aMapChip.GridSize * aPlacements[ aPlaycementIndex ].Row);
						aGimmickTransform.localPosition	= aPosition;
						aGimmickTransform.rotation		= Quaternion.identity;
					}
				}
			}
		}
		yield return null;


		//-----------------------------------------------------
		//! @brief	壁条件を適用
		//-----------------------------------------------------
		Stages						aStages				= ST_Singleton<Stages>.GetInstance();
		Stage						aStage				= aStages.GetCurrent();
		foreach( Wall aWallParameter in aStage.Walls )
		{
			// Wall 5 matches tag "Wall_005". Only tagged objects with a MeshRenderer get a
			// WallCondition, and an existing one is reused and set up again.
			string					aTag				= string.Format( "Wall_{0:000}", aWallParameter.GetID() );

			foreach( GameObject aWallObject in GameObject.FindGameObjectsWithTag( aTag ) )
			{
				if ( aWallObject.GetComponent<MeshRenderer>() != null )
				{
					WallCondition	aCondition			= aWallObject.GetComponent<WallCondition>();
					if ( aCondition == null )
					{
						aCondition						= aWallObject.AddComponent<WallCondition>();
					}
					aCondition.SetUp( aWallParameter );
				}
			}
		}

		//-----------------------------------------------------
		//! @brief	宝箱設定
		//-----------------------------------------------------
		yield return null;
		// FindObjectsOfType returns only active boxes. Every box gets the same stage treasure.
		TreasureBox[]				aTreasureBoxes		= FindObjectsOfType( typeof( TreasureBox ) ) as TreasureBox[];
		yield return null;

		foreach( TreasureBox aTreasureBox in aTreasureBoxes )
		{
			Treasure				aTreasure			= ST_Singleton<Treasures>.GetInstance().GetTreasure( aStage.TreasureID );
			aTreasureBox.SetUp( aTreasure );
		}
	}
}
