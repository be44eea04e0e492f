/*
 * Carries an attacker transform along a rail of child locators named Line1, Line2 and so on, then
 * hands it to the next rail whose end touches this rail's far end. Enter picks the direction and
 * the next rail and starts the move. Update steps the attacker from locator to locator, and Exit
 * passes it on. Rails find each other through the "ElectricRail" tag that Start assigns. OnHit
 * damages a player and turns off the attacker's collider.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gimmick_ElectricCurrent : Gimmick_Base
{
	public Gimmick_ElectricCurrent mNext;

	public Transform mAttacker;
	public List<Transform> mRailLocators;
	public int mCurrentIndex;

	private bool mIsFinish;
	private bool mIsActive;

	private float mSeconds;
	private Vector3 mFrom;
	private	Vector3 mTo;

	private float mMoveDistance;

	private int mDirection;

	public bool IsActive ()
	{
		return mIsActive;
	}

	public List<Transform> GetRailLocators ()
	{
		return mRailLocators;
	}

	public void OnHit (Collider iCollider)
	{
		if (iCollider.gameObject.layer != (int)Layer.PLAYER) return;

		var player = iCollider.attachedRigidbody.GetComponent<PlayerController>();
		if (player == null || player.IsDead()) return;

		var damage = new PlayerController.Damage(GetAttackDamage(), DamageType.HP);
		damage.SetEffectID(GetParameter().HitEffectID);
		player.AddCondition(damage);

		if (mAttacker != null)
		{
			mAttacker.GetComponent<Attack_Thunder>().SetColliderEnabled(false);
		}
	}

	public void Enter (Transform iAttacker, Transform iPrevLocator)
	{
		// Direction is fixed on the first entry only: forward if the previous locator lies within
		// about 0.55 units (squared distance 0.3) of Line1, otherwise backward.
		if (mDirection == 0) //current direction is nothing
		{
			if ((iPrevLocator.position - mRailLocators[0].position).sqrMagnitude < 0.3f)
				mDirection = 1;
			else
				mDirection = -1;
		}
		

		if (mNext == null)
		{
			// Clearing its own tag during the search keeps this rail out of the results; the tag
			// is restored right after.
			this.tag = string.Empty;
			var objs = GameObject.FindGameObjectsWithTag ("ElectricRail");
			this.tag = "ElectricRail";
			foreach (var go in objs)
			{
				// Only rails at or below this one's height are candidates.
				if (go.transform.position.y > this.transform.position.y) continue;

				var rail = go.GetComponent<Gimmick_ElectricCurrent>();
				if (rail != null)
				{
					// The exit end is the last locator when moving forward and the first when
					// moving backward. A candidate matches if either of its ends is near that exit
					// end.
					var prevLocator = mRailLocators[mDirection > 0 ? mRailLocators.Count - 1 : 0];
					if ((prevLocator.position - rail.GetRailLocators()[0].position).sqrMagnitude < 0.3f)
					{
						mNext = rail;
					}
					else if ((prevLocator.position - rail.GetRailLocators()[rail.GetRailLocators().Count - 1].position).sqrMagnitude < 0.3f)
					{
						mNext = rail;
						break;
					}
				}
			}
		}

		if (mNext == null)
		{
			// With no next rail, the attacker is removed after 0.3 s and does not travel this
			// rail.
			GameObject.Destroy (iAttacker.gameObject, 0.3f);
			return;
		}

		mSeconds = 0;
		// Travel starts at the end that matches the direction. The first leg runs from wherever
		// the attacker is now to that locator.
		mCurrentIndex = mDirection > 0 ? 0 : mRailLocators.Count - 1;
		mIsActive = true;
		mIsFinish = false;
		mAttacker = iAttacker;

		mFrom = iAttacker.transform.position;
		mTo   = mRailLocators[mCurrentIndex].position;
		mMoveDistance = (mTo - mFrom).magnitude;

		mAttacker.GetComponent<Attack_Thunder>().SetUp(this);
	}

	public void Exit ()
	{
		if (mIsActive)
		{
			mIsActive = false;
		}
		mIsFinish = true;

		if (mNext != null && mAttacker != null)
		{
			// The last locator reached becomes the previous locator for the next rail, which uses
			// it to choose its own direction.
			mNext.Enter(mAttacker, mRailLocators[mCurrentIndex]);
			mAttacker = null;
		}
	}

	void Update ()
	{
		if (!mIsActive) return;
		if (mAttacker == null) return;

		if (mIsFinish)
		{
			Exit();
		}
		else
		{
			//dirction calcurate
			var d = mTo - mAttacker.position;
			// A locator counts as reached within about 0.32 units (squared 0.1). Past either end,
			// the index is stepped back into range and mIsFinish makes the next Update call Exit.
			if (d.sqrMagnitude < 0.1f)
			{
				mSeconds = 0;
				if (mDirection > 0)					//go left
				{
					++mCurrentIndex;	//change target locator index
					
					if (mCurrentIndex >= mRailLocators.Count)
					{
						--mCurrentIndex;
						mIsFinish = true;
					}
				}
				else						//go right
				{
					--mCurrentIndex;	//change target locator index
					
					if (mCurrentIndex < 0) 
					{
						++mCurrentIndex;
						mIsFinish = true;
					}
				}

				if (!mIsFinish)
				{
					mFrom = mAttacker.position;
					mTo = mRailLocators[mCurrentIndex].position;
					mMoveDistance = (mTo - mFrom).magnitude;
				}
			}
			else
			{
				mSeconds += ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();

				// Progress is time times Speed over the leg length, so every leg moves at Speed
				// whatever its length.
				Vector3 pos = Vector3.Lerp (mFrom, mTo, Mathf.Clamp01(mSeconds * GetSpeed() / mMoveDistance));

				mAttacker.position = pos;
			}
		}
	}

	void Start ()
	{
		gameObject.tag = "ElectricRail";

		mRailLocators = new List<Transform>();
		// Locators are collected as Line1, Line2 and so on until a number is missing; a gap ends
		// the list.
		string lineName = "Line{0:0}";
		int count = 1;
		var childs = GetComponentsInChildren<Transform>();
		while (true)
		{
			bool isFind = false;
			var name = string.Format(lineName, count);
			foreach (var child in childs)
			{
				if (child.name == name)
				{
					isFind = true;
					mRailLocators.Add (child);
					++count;
					break;
				}
			}
			if (!isFind) break;
		}

		mCurrentIndex = 0;
	}
}
