/*
 * Calls the manager's Goal once, when a player-layer collider whose rigidbody carries a
 * PlayerController enters. Checking isGoal stops repeated entries from calling it again.
 */
using UnityEngine;

public class GoalArea : MonoBehaviour
{
	public Transform GoalPoint;

	private void OnTriggerEnter(Collider iCollider)
	{
		if (iCollider.gameObject.layer == (int)Layer.PLAYER)
		{
			ClimbDownManager climbDown = ST_Singleton<ClimbDownManager>.GetInstance();
			if (!(climbDown == null))
			{
				if (climbDown.isGoal)
				{
					return;
				}
				PlayerController player = iCollider.attachedRigidbody.GetComponent<PlayerController>();
				if (player != null)
				{
					climbDown.Goal();
				}
			}
		}
	}
}
