using UnityEngine;

/// <summary>
/// A gimmick's help card: its picture and text, or a locked face while the gimmick is unknown.
/// </summary>
public class UI_Gimmick : MonoBehaviour
{
	public GameObject	LockedGroup		= null;		//ロック中のグループ
	public GameObject	UnlockedGroup	= null;		//ロック解除時のグループ

	public void SetUp( bool iIsLocked )
	{
		LockedGroup.SetActive( iIsLocked );
		UnlockedGroup.SetActive( !iIsLocked );
	}
}
