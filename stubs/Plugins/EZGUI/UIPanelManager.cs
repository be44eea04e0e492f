// Stand-in for EZ GUI's UIPanelManager: only its transition modes are used.
using UnityEngine;

public class UIPanelManager : MonoBehaviour
{
	public enum SHOW_MODE
	{
		BringInForward,
		DismissForward
	}
}
