/*
 * Spawns a monster whose ID comes from this gimmick's parameters. Each frame it hands the monster
 * the player as its target while the player is within Radius, and clears the target once they
 * leave. Destroying the gimmick also destroys the monster.
 */
using UnityEngine;

public class Gimmick_Spider : Gimmick_Base
{
	private PlayerController mTarget;

	private MonsterController mSpider;

	public float Radius = 4f;

	private void Update()
	{
		ClimbDownManager climbDown = ST_Singleton<ClimbDownManager>.GetInstance();
		if (!(climbDown == null))
		{
			// Nothing happens until Start has spawned the monster.
			if (!(mSpider == null))
			{
				if (mTarget != null)
				{
					if (!IsInAttackRange())
					{
						mTarget = null;
						mSpider.SetTarget(null);
					}
				}
				else if (IsInAttackRange())
				{
					mTarget = climbDown.player;
					mSpider.SetTarget(mTarget);
				}
			}
		}
	}

	private bool IsInAttackRange()
	{
		ClimbDownManager climbDown = ST_Singleton<ClimbDownManager>.GetInstance();
		PlayerController player = climbDown.player;
		if (player == null)
		{
			return false;
		}
		float distance = Vector3.Distance(player.transform.position, base.transform.position);
		// The radius is inclusive, so a distance exactly equal to Radius is still in range.
		if (distance > Radius)
		{
			return false;
		}
		return true;
	}

	private void Start()
	{
		ST_SceneManager sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ST_Resources resources = ST_Singleton<ST_Resources>.GetInstance();
		// The ID is zero-padded to three digits. For example, MonsterID 7 loads
		// "Monsters/Monster_007".
		MonsterController original = resources.Get<MonsterController>(string.Format("Monsters/Monster_{0:000}", GetParameter().MonsterID));
		mSpider = sceneManager.Instantiate(original, base.transform.position, Quaternion.identity);
		mSpider.SetUp(this);
		original = null;
	}

	private void OnDestroy()
	{
		if (mSpider != null)
		{
			Object.Destroy(mSpider.gameObject);
		}
	}
}
