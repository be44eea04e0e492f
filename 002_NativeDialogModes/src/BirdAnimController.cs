/*
 * Pauses a title-screen bird animation between loops. Until the "Menu_Title" menu has booted, it
 * only records the current loop count. After that, each time a new loop starts it sets the speed
 * to 0 and counts mSeconds down, 60 the first time and then a random 40 to 60. When the countdown
 * ends it resumes the speed, restarts "Around" and records the loop.
 */
using UnityEngine;

public class BirdAnimController : MonoBehaviour
{
	private Animator mAnimator;
	private float mSeconds;
		
	private int mStart;

	// Use this for initialization
	void Start () 
	{
		mAnimator = GetComponent<Animator>();
		mSeconds = 60;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(ST_Time.GetInstance() != null)
		{
			AnimatorStateInfo tStateInfo = mAnimator.GetCurrentAnimatorStateInfo(0);


			ST_UIManager tUIManager = ST_UIManager.GetInstance();
			STEZ_Menu tMenu = tUIManager.GetMenu<STEZ_Menu>("Menu_Title",false);
			if( tMenu == null || !tMenu.IsBoot() )
			{
				// The integer part of normalizedTime is the number of completed loops.
				mStart =(int)tStateInfo.normalizedTime;
				return;
			}

			// A loop count above mStart means the clip has crossed a loop boundary since it was
			// last started.
			if( mSeconds>0 && (int)tStateInfo.normalizedTime > mStart)
			{
				mAnimator.speed = 0;
				mSeconds-=ST_Time.GetInstance().GetDeltaTime();

				if(mSeconds <= 0)
				{
					mStart =(int)tStateInfo.normalizedTime;
					mAnimator.speed = 1;
					mAnimator.Play("Around");

					mSeconds = Random.Range(40.0f,60.0f);
				}

			}
		}

	}
}
