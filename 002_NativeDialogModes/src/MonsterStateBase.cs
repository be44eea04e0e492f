/*
 * Shared helpers for the monster states. They read the owner's animator layer 0 and transform to
 * report how many times the current motion has looped and whether a point lies within the
 * monster's attack reach.
 */
using UnityEngine;

// -------------------------------------------------
// モンスター処理のベース
// -------------------------------------------------
public class MonsterStateBase : ST_FSMState<MonsterState,MonsterController>
{
	// -------------------------------------------------
	// モーションループ回数
	// -------------------------------------------------
	protected int GetMotionLoopCount()
	{
		Animator 			animator = GetThis().GetAnimator();
		AnimatorStateInfo	state = animator.GetCurrentAnimatorStateInfo( 0 );
		// Truncates normalized time, so 0.0–0.99 gives 0 (first play) and 1.3 gives 1.
		return (int)state.normalizedTime;
	}
	
	// -------------------------------------------------
	// 攻撃判定
	// -------------------------------------------------
	public bool IsInAttackRange( Vector3 iTarget )
	{
		Vector3	toTarget = iTarget - GetThis().transform.position;
		Vector3	sight = GetThis().AttackLocator.position - GetThis().transform.position;
		// Reach equals the distance to AttackLocator; e.g. locator 2 units away, target at 1.5
		// gives 2.25 <= 4, in range.
		return toTarget.sqrMagnitude <= sight.sqrMagnitude;
	}
}
