/*
 * Timing helpers for attack states, all read from animator layer 0. They report whether the
 * current Attack state is inside its hit window, and give the current normalized time with or
 * without whole loops removed.
 */
using UnityEngine;

// -------------------------------------------------
// 攻撃動作のベース
// -------------------------------------------------
public class MonsterState_AttackBase : MonsterStateBase
{
	// -------------------------------------------------
	// 攻撃時間判定
	// -------------------------------------------------
	protected bool IsInAttackTime()
	{
		Animator 			animator = GetThis().GetAnimator();
		AnimatorStateInfo	state = animator.GetCurrentAnimatorStateInfo( 0 );
		if( state.IsName( "Base Layer.Attack" ) )
		{
			int		loop = (int)state.normalizedTime;
			float	time = state.normalizedTime - loop;
			// The window opens at the animator float AttackTime and runs to the end of each loop;
			// e.g. normalizedTime 2.7 with AttackTime 0.4 gives 0.7, which is inside.
			float	start = animator.GetFloat( "AttackTime" );
			float	end = 1.0f;
			if( start <= time && time <= end )
			{
				return true;
			}
		}
		
		// Any state other than Base Layer.Attack counts as outside the window.
		return false;
	}
	
	// -------------------------------------------------
	// アニメーションの時間をループ分を除いて取得
	// -------------------------------------------------
	protected float GetMotionTime01()
	{
		Animator 			animator = GetThis().GetAnimator();
		AnimatorStateInfo	state = animator.GetCurrentAnimatorStateInfo( 0 );
		int					loop = (int)state.normalizedTime;
		// E.g. 2.7 gives 0.7.
		return state.normalizedTime - loop;
	}
	
	// -------------------------------------------------
	// アニメーションの正規化時間を取得
	// -------------------------------------------------
	protected float GetMotionTime()
	{
		Animator 	animator = GetThis().GetAnimator();
		// Not wrapped, so 1.0 means one full play has finished; Attack003 uses this to trigger its
		// retreat.
		return animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime;
	}
}
