/*
 * Activates SwitchOn and deactivates SwitchOff for true, and the reverse for false; an unset
 * object is skipped.
 */
using UnityEngine;

public class STEZ_Switch : MonoBehaviour {

	#region インスペクタ上で設定するProperty

	public GameObject	SwitchOn; //trueの時に、アクティブ。falseの時に非アクティブ
	public GameObject	SwitchOff; //falseの時に、アクティブ。trueの時に非アクティブ
	
	#endregion

	public void SetValue(bool iOnOff)
	{
		if (SwitchOn != null) {
			SwitchOn.SetActive(iOnOff);
		}
		if (SwitchOff != null) {
			SwitchOff.SetActive(!iOnOff);
		}
	}

}
