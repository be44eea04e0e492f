/*
 * Holds a list of ScorePoint entries, each giving points per judgement for one ID, and looks
 * entries up by ID.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// スコア配点.
/// </summary>
public class ScorePoints : ST_XMLSingleton< ScorePoints >
{
	[System.Serializable]
	public class ScorePoint
	{
		public int ID;
	    public float PointPerfect;
	    public float PointGood;
	    public float PointBad;
	    public float PointMiss;
	}

	/// <summary>
	/// リスト.
	/// </summary>
	public ScorePoint[] List;

	/// <summary>
	/// 取得する.
	/// </summary>
	public ScorePoint Get( int iID )
	{
		// Linear scan that returns the first entry with a matching ID, or null when none matches.
		foreach ( ScorePoint aObject in List ) if ( iID == aObject.ID ) return aObject;
		return null;
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Initialize()
	{
	}
}
