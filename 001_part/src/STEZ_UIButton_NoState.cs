/*
 * A UIButton whose SetControlState override is empty, so requested state changes do nothing here.
 */
using UnityEngine;

[AddComponentMenu("ST Framework (EZ)/Controls/No State Button")]
public class STEZ_UIButton_NoState : UIButton {
	
	#region public methods
	public override void SetControlState( CONTROL_STATE s, bool suppressTransitions )
	{
	}
	#endregion
	
}
