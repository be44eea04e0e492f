/*
 * Spreads the chest locators evenly around a circle and keeps each chest upright.
 */
using UnityEngine;

public class UI_DailyBonuses : MonoBehaviour
{
	public Transform[] ChestLocators;   // 親オブジェクト
	
	#region Unity events
    
    private void Start ()
	{
		for ( int anIndex = 0; anIndex < ChestLocators.Length; anIndex++ )
		{
			// With 4 locators the angles are 0, -90, -180 and -270 degrees.
			float aAngle = -(360f / ChestLocators.Length) * anIndex;
			ChestLocators[anIndex].localRotation = Quaternion.Euler( 0f, 0f, aAngle );
		}
	}

	private void LateUpdate()
	{
		for ( int anIndex = 0; anIndex < ChestLocators.Length; anIndex++ )
		{
			UI_DailyBonus aChild = ChestLocators[ anIndex ].GetComponentInChildren<UI_DailyBonus>();
			// Each locator needs a UI_DailyBonus child. Resetting its world rotation every frame
			// undoes the parent's turn.
			aChild.gameObject.transform.rotation = Quaternion.identity;
		}
	}
	
	#endregion
}
