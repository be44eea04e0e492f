/*
 * Base for the player state machine's states, whose owner is the PlayerController returned by
 * GetThis. It forwards animator queries to that controller, so states can test animation names and
 * playback progress.
 */
using UnityEngine;

public class PlayerStateBase : ST_FSMState< PlayerState , PlayerController >{

	protected Animator GetAnimator() {
		return GetThis().GetAnimator();
	}

	protected JumpController GetJumpController() {
		ClimbDownManager clib = ST_Singleton<ClimbDownManager> .GetInstance();
	    // Returns null when no ClimbDownManager singleton exists.
	    if (clib != null) 	   return clib.jumpController;

		return null;
	}


	// 現在のアニメーションを取得
	public bool IsCurrentAnimation ( string iName ) {
		return GetThis().IsCurrentAnimation ( iName );
	}
	// 次のアニメーションを取得
	public bool IsNextAnimation ( string iName ) {
		return GetThis().IsNextAnimation ( iName );
	}
	// 現在のアニメーションのタグを取得
	public bool IsCurrentAnimationTag ( string iTag ) {
		return GetThis().IsCurrentAnimationTag ( iTag );
	}
	// 現在のアニメーションの正規化時間を取得
	public float GetAnimationNormalizedTime () {
		return GetThis().GetAnimationNormalizedTime ();
	}


}
