using UnityEngine;

public class GoalArea : MonoBehaviour
{
	public Transform GoalPoint;

	private void OnTriggerEnter(Collider iCollider)
	{
		if (iCollider.gameObject.layer == 8)
		{
			ClimbDownManager instance = ST_Singleton<ClimbDownManager>.GetInstance();
			if (!(instance == null))
			{
				// isGoal makes the goal fire only once.
				if (instance.isGoal)
				{
					return;
				}
				PlayerController component = iCollider.attachedRigidbody.GetComponent<PlayerController>();
				if (component != null)
				{
					instance.Goal();
				}
			}
		}
	}
}
