using UnityEngine;

/// <summary>
/// One page of a help topic; its pictures carry their text, one per language.
/// </summary>
public class UI_HelpPage : MonoBehaviour
{
	/// <summary>
	/// Shows each switch's picture for the current language, so the page follows a language change.
	/// </summary>
	public void UpdateStatus()
	{
		foreach ( STEZ_LocalizeSwitch aSwitch in GetComponentsInChildren<STEZ_LocalizeSwitch>( true ) )
		{
			aSwitch.UpdateStatus();
		}
	}
}
