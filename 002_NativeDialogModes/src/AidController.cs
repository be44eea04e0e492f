/*
 * Turns each child named "rainbow_feather" into a pickup by giving it a trigger sphere collider
 * and an AidObject. The AidObject carries the heal amount and a reference back to this controller.
 */
using UnityEngine;

//	便利アイテムの動き制御
public class AidController : MonoBehaviour
{
	public float MoveRange = 3f;
	public float MoveSpeed = 0.3f;

	//	セットアップ
	public void SetUp(float iHealthRecovery)
	{
		foreach(Transform tChild in GetComponentsInChildren<Transform>())
		{
			if(tChild.name == "rainbow_feather")
			{
				SphereCollider tCollider = tChild.gameObject.AddComponent<SphereCollider>();
				tCollider.isTrigger = true;
				// A radius of 1.5 sets the pickup reach, in the child's local scale.
				tCollider.radius = 1.5f;

				AidObject tAid = tChild.gameObject.AddComponent<AidObject>();
				tAid.SetUp(iHealthRecovery,this);
			}
		}
	}

	//	次の目的地を取得
	private Vector3 GetNewPosition()
	{
		// The offset is random on X and Y within ±MoveRange around the current position, and Z is
		// left unchanged.
		return transform.position + new Vector3(Random.Range(-MoveRange,MoveRange),Random.Range(-MoveRange,MoveRange),0.0f);
	}
}
