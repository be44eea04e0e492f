using UnityEngine;

/// <summary>
/// Forwards trigger entries to its Gimmick_ElectricCurrent once SetUp has been called;
/// SetColliderEnabled switches hit detection on or off.
/// </summary>
public class Attack_Thunder : MonoBehaviour
{
	private Gimmick_ElectricCurrent mBase;

	public void SetUp(Gimmick_ElectricCurrent iBase)
	{
		mBase = iBase;
	}
	private void OnTriggerEnter(Collider iCollider)
	{
		if( mBase == null )
		{
			return;
		}
		mBase.OnHit(iCollider);
	}

	//	有効化
	public void SetColliderEnabled(bool iEnabled)
	{		
		collider.enabled = iEnabled;
	}
}
