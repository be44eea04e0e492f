using UnityEngine;

public class Gimmick_Recovery : Gimmick_Base
{
	/// <summary>
	/// Rolls once for a health pickup on the first playing frame, then removes itself either way.
	/// </summary>
	private void Update()
	{
		ClimbDownManager instance = ST_Singleton<ClimbDownManager>.GetInstance();
		if (!(instance == null))
		{
			if (instance.isPlaying)
			{
				Player current = ST_Singleton<Players>.GetInstance().GetCurrent();
				// Percent chance: a probability of 20 plus an aid bonus of 5 gives 25, tested
				// against 0 to 99.
				int v = (int)(GetProbability() + current.GetAidAppearanceUp());
				if (Random.Range(0, 100) < v)
				{
					ST_Resources instance2 = ST_Singleton<ST_Resources>.GetInstance();
					ST_SceneManager instance3 = ST_Singleton<ST_SceneManager>.GetInstance();
					AidController original = instance2.Get<AidController>("GimmickObjects/Aid");
					AidController aidController = instance3.Instantiate<AidController>(original, base.transform.position, Quaternion.identity);
					// Bonus scales the base: 10 recovery with 0.5 up gives 15.
					aidController.SetUp(GetHealthRecovery() + GetHealthRecovery() * current.GetHealthRecoveryUp());
				}
				Object.Destroy(base.gameObject);
			}
		}
	}
}
