/*
 * Pickup component created by AidController.SetUp. It wraps an Aid in the collectable-item base
 * and freezes the controller's animation when the item is collected. Vanish destroys the whole
 * controller object, not just this child.
 */
using UnityEngine;

//	便利アイテム
public class AidObject : CollectableItem<Aid>
{
	private AidController mContrller;		//	管理役のオブジェクト

	//	セットアップ
	public void SetUp(float iHealthRecovery, AidController iController)
	{
		SetItem(new Aid(iHealthRecovery));
		mContrller = iController;
	}

	//	プレイヤーに取得された
	public override void Collect(PlayerController iTarget)
	{
		//	喰われるときアニメを止める
		if(mContrller != null ){
			// The animator is looked up on the controller's hierarchy, since the animation runs
			// above the feather child.
			Animator tAnimator = mContrller.GetComponentInChildren<Animator>();
			if( tAnimator != null){
				tAnimator.speed = 0f;
			}
		}
		// The base collect runs only after the animation has been stopped.
		base.Collect(iTarget);
	}

	//	撃破された
	public override void Vanish()
	{
		Destroy(mContrller.gameObject);
	}
}
