/*
 * Deals damage per second to the player while they stay in the pond. Damage applies only while the
 * climb is playing and not paused, and at most once per frame. Start gives the first child mesh a
 * trigger MeshCollider, plus a Trigger component that is set up with this gimmick's object.
 */
using UnityEngine;

public class Gimmick_TxicPond : Gimmick_Base
{
	public string EffectPath;

	private bool mIsAttackedInFrame;

	private PlayerController mTarget;

	private void OnTriggerStay(Collider iCollider)
	{
		if (!mIsAttackedInFrame)
		{
			if (iCollider.gameObject.layer == (int)Layer.PLAYER)
			{
				ClimbDownManager climbDown = ST_Singleton<ClimbDownManager>.GetInstance();
				if (climbDown.isPlaying)
				{
					if (!climbDown.isPause)
					{
						mTarget = ST_Singleton<ClimbDownManager>.GetInstance().player;
						// The rate is scaled by frame time. For example, 5 per second over a 0.02
						// s frame gives 0.1.
						PlayerController.Damage damage = new PlayerController.Damage(GetAttackDamagePerSecond() * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime(), DamageType.HP);
						damage.SetEffectID(GetParameter().HitEffectID);
						mTarget.AddCondition(damage);
						mIsAttackedInFrame = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Clearing the flag after each frame allows the next frame's single hit.
	/// </summary>
	private void LateUpdate()
	{
		mIsAttackedInFrame = false;
	}

	private void Start()
	{
		MeshRenderer meshRenderer = GetComponentInChildren<MeshRenderer>();
		// Without a child MeshRenderer, no collider is added.
		if (meshRenderer != null)
		{
			MeshCollider meshCollider = meshRenderer.gameObject.AddComponent<MeshCollider>();
			meshCollider.isTrigger = true;
			meshCollider.gameObject.AddComponent<Trigger>().SetUp(base.gameObject);
		}
	}
}
