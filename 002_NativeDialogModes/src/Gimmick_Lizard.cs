/*
 * Places a monster on the gimmick as soon as the gimmick is set up, and removes it when the
 * gimmick is destroyed.
 */
using UnityEngine;

public class Gimmick_Lizard : Gimmick_Base
{
	private MonsterController mLizard;
	private bool mIs;
	
	public override void SetUp (Gimmick iGimmick)
	{
		base.SetUp (iGimmick);
		
		var ssm = ST_Singleton<ST_SceneManager>.GetInstance();
		var res = ST_Singleton<ST_Resources>.GetInstance();
		
		var obj = res.Get<MonsterController> (string.Format ("Monsters/Monster_{0:000}", GetParameter ().MonsterID));
		var pos = base.transform.position;
		mLizard = ssm.Instantiate<MonsterController> (obj, pos, Quaternion.identity);
		// Parenting makes the monster move with the gimmick, and SetUp hands it this gimmick.
		mLizard.transform.parent = base.transform;
		mLizard.SetUp (this);
	}
	
	private void OnDestroy ()
	{
		if (mLizard != null)
		{
			Destroy (mLizard.gameObject);
		}
	}
}
