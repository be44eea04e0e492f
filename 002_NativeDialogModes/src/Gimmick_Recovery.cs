/*
 * Once the climb is playing, makes a single percentage roll to spawn an aid pickup at this
 * position, then destroys itself whatever the roll gave. As a result the roll happens only once
 * per gimmick.
 */
using UnityEngine;

public class Gimmick_Recovery : Gimmick_Base
{
	private void Update()
	{
		ClimbDownManager climbDown = ST_Singleton<ClimbDownManager>.GetInstance();
		if (!(climbDown == null))
		{
			if (climbDown.isPlaying)
			{
				Player current = ST_Singleton<Players>.GetInstance().GetCurrent();
				// The gimmick's own chance is added to the current player's bonus. For example, 30
				// + 10 gives 40. Random.Range(0, 100) returns 0 to 99, so 40 of those 100 values
				// spawn the aid.
				int probability = (int)(GetProbability() + current.GetAidAppearanceUp());
				if (Random.Range(0, 100) < probability)
				{
					ST_Resources resources = ST_Singleton<ST_Resources>.GetInstance();
					ST_SceneManager sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
					AidController original = resources.Get<AidController>("GimmickObjects/Aid");
					AidController aidController = sceneManager.Instantiate<AidController>(original, base.transform.position, Quaternion.identity);
					// The base recovery is scaled up by the player's bonus. For example, a
					// recovery of 20 with a bonus of 0.5 gives 20 + 10 = 30.
					aidController.SetUp(GetHealthRecovery() + GetHealthRecovery() * current.GetHealthRecoveryUp());
				}
				Object.Destroy(base.gameObject);
			}
		}
	}
}
