using UnityEngine;

public class Gimmick_Spider : Gimmick_Base
{
	private PlayerController mTarget;

	private MonsterController mSpider;

	public float Radius = 4f;

	/// <summary>
	/// Gives the spider the player as target on entering Radius and clears it on leaving.
	/// </summary>
	private void Update()
	{
		ClimbDownManager instance = ST_Singleton<ClimbDownManager>.GetInstance();
		if (!(instance == null))
		{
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
					mTarget = instance.player;
					mSpider.SetTarget(mTarget);
				}
			}
		}
	}

	private bool IsInAttackRange()
	{
		ClimbDownManager instance = ST_Singleton<ClimbDownManager>.GetInstance();
		PlayerController player = instance.player;
		if (player == null)
		{
			return false;
		}
		float num = Vector3.Distance(player.transform.position, base.transform.position);
		// Distance exactly equal to Radius still counts as in range.
		if (num > Radius)
		{
			return false;
		}
		return true;
	}

	private void Start()
	{
		ST_SceneManager instance = ST_Singleton<ST_SceneManager>.GetInstance();
		ST_Resources instance2 = ST_Singleton<ST_Resources>.GetInstance();
		// Prefab path uses the three-digit monster ID, so ID 7 loads "Monsters/Monster_007".
		MonsterController original = instance2.Get<MonsterController>(string.Format("Monsters/Monster_{0:000}", GetParameter().MonsterID));
		mSpider = instance.Instantiate(original, base.transform.position, Quaternion.identity);
		mSpider.SetUp(this);
		original = null;
	}

	private void OnDestroy()
	{
		// The spider is not parented here, so it is destroyed with this gimmick.
		if (mSpider != null)
		{
			Object.Destroy(mSpider.gameObject);
		}
	}
}
