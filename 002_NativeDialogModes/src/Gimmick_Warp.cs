/*
 * Links warp pads tagged "WarpArea_A" and "WarpArea_B". When the player enters a pad, the nearest
 * pad with the opposite tag, not above this one, is chosen. Its Warp method runs, and both pads
 * switch off their colliders for good. On the destination pad, WarpProcess hides the player and
 * rope and slides the player there at 20 units per second. It then shows them again, sets the
 * LANDING state and resets the jump controller.
 */
using System.Collections;
using UnityEngine;

public class Gimmick_Warp : Gimmick_Base
{
	public WarpArea WarpArea;

	private Transform mAreaA;

	private Transform mAreaB;

	private WarpArea mCurrentArea;

	private bool mIsDone;

	private void Warp(PlayerController iPlayer)
	{
		if (!(iPlayer == null))
		{
			// The destination pad disables itself before the player arrives, so the player landing
			// on it cannot start another warp.
			base.collider.enabled = false;
			mIsDone = true;
			iPlayer.ChangeState(PlayerState.NONE, true);
			StartCoroutine(WarpProcess(iPlayer));
		}
	}

	private IEnumerator WarpProcess(PlayerController iPlayer)
	{
		// The effect ID depends on the destination pad's area. Area A gives 1 and any other area
		// gives 2.
		int aEffectID = ((mCurrentArea != 0) ? 2 : 1);
		Transform aEffect = CreateEffect(aEffectID, iPlayer.transform.position);
		ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.WARP);
		Object.Destroy(aEffect.gameObject, 2f);
		iPlayer.ChangeState(PlayerState.NONE, true);
		iPlayer.ColliderEnabled(false);
		Vector3 aFrom = iPlayer.transform.position;
		Vector3 aTo = base.transform.position;
		float aDistance = (aTo - aFrom).magnitude;
		float aSeconds = 0f;
		float aSpeed = 20f;
		// Waiting one frame before hiding the player lets the start effect and the state change
		// take hold first.
		yield return null;
		iPlayer.SetVisible(false);
		ST_Singleton<ClimbDownManager>.GetInstance().rope.SetVisible(false);
		float aRate = 0f;
		while (aRate < 1f)
		{
			// For example, a distance of 10 at 20 units per second gives a rate of 1 after 0.5 s.
			// The loop then ends and the player is snapped exactly to the target.
			aRate = Mathf.Clamp01(aSeconds * aSpeed / aDistance);
			iPlayer.transform.position = Vector3.Lerp(aFrom, aTo, aRate);
			aSeconds += ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
			yield return null;
		}
		iPlayer.transform.position = aTo;
		// The rope is moved to the destination before being shown again, so it reappears with the
		// player.
		ST_Singleton<ClimbDownManager>.GetInstance().rope.MovePosition(aTo);
		ST_Singleton<ClimbDownManager>.GetInstance().rope.SetVisible(true);
		iPlayer.SetVisible(true);
		aEffect = CreateEffect(aEffectID, base.transform.position);
		ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.WARP);
		Object.Destroy(aEffect.gameObject, 2f);
		iPlayer.ChangeState(PlayerState.LANDING, true);
		ST_Singleton<ClimbDownManager>.GetInstance().jumpController.Reset();
		iPlayer.ColliderEnabled(true);
	}

	private void OnTriggerEnter(Collider iCollider)
	{
		if (mIsDone)
		{
			// A pad that is already used switches its collider off again and ignores the contact.
			base.collider.enabled = !mIsDone;
		}
		else
		{
			if (iCollider.gameObject.layer != (int)Layer.PLAYER)
			{
				return;
			}
			// A pad always sends the player to the other tag, A to B or B to A.
			WarpArea oppositeArea = ((mCurrentArea == WarpArea.B) ? WarpArea.A : WarpArea.B);
			string tagName = GetTagName(oppositeArea);
			GameObject[] areas = GameObject.FindGameObjectsWithTag(tagName);
			Transform nearest = null;
			float nearestDistance = 10000f;
			for (int i = 0; i < areas.Length; i++)
			{
				// Pads higher than this one are skipped, so a warp never carries the player
				// upward. The check distance > 0 excludes a pad at this exact position.
				if (!(areas[i].transform.position.y > base.transform.position.y))
				{
					float distance = Vector3.Distance(areas[i].transform.position, base.transform.position);
					if (distance > 0f && distance < nearestDistance)
					{
						nearestDistance = distance;
						nearest = areas[i].transform;
					}
				}
			}
			if (nearest != null)
			{
				Gimmick_Warp warp = nearest.GetComponent<Gimmick_Warp>();
				warp.Warp(iCollider.attachedRigidbody.GetComponent<PlayerController>());
				base.collider.enabled = false;
				mIsDone = true;
			}
		}
	}

	private void Start()
	{
		if (WarpArea == WarpArea.RANDOM)
		{
			// RANDOM picks A or B with equal odds.
			mCurrentArea = ((Random.Range(0, 2) != 0) ? WarpArea.B : WarpArea.A);
		}
		else
		{
			mCurrentArea = WarpArea;
		}
		// The tag is what other pads search for, so it must be set before any player contact.
		base.gameObject.tag = GetTagName(mCurrentArea);
		mIsDone = false;
		ST_SceneManager sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ST_Resources resources = ST_Singleton<ST_Resources>.GetInstance();
		Transform original = resources.Get<Transform>((mCurrentArea != 0) ? "GimmickObjects/WarpArea_B" : "GimmickObjects/WarpArea_A");
		mAreaA = sceneManager.Instantiate(original, base.transform.position, Quaternion.identity);
		mAreaA.parent = base.transform;
		original = null;
	}

	private string GetTagName(WarpArea iArea)
	{
		// The zero value of WarpArea maps to A and every other value maps to B.
		return (iArea != 0) ? "WarpArea_B" : "WarpArea_A";
	}
}
