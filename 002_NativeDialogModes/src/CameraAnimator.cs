/*
 * Each frame, sets the Animator's "Index" integer to the jump controller's current area index, or
 * to -1 while the player is dead, so camera states can follow the area.
 */
using UnityEngine;

//	アニメーション中のカメラアニメーション
[RequireComponent(typeof(Animator))]
public class CameraAnimator : MonoBehaviour
{
	private Animator mAnimator;

	//	更新
	void Update()
	{
		ClimbDownManager tManager = ClimbDownManager.GetInstance();

		// When the manager or jump controller is missing, the parameter keeps its last value.
		if(tManager != null && tManager.jumpController != null)
		{
			int tAreaIndex = tManager.jumpController.GetAreaIndex();

			//	プレイヤーが死んだときの処理
			tAreaIndex = ((tManager.player != null && tManager.player.IsDead()) ? -1 : tAreaIndex);

			mAnimator.SetInteger("Index",tAreaIndex);
		}
	}

	void Start()
	{
		mAnimator = GetComponent<Animator>();	
	}
}
