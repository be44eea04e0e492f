using UnityEngine;

public class Gimmick_Smoke : Gimmick_Switch
{
	/// <summary>
	/// Runs once per switch, since the base class sets the active flag before calling this.
	/// </summary>
	protected override void Activate(Collider iCollider)
	{
		ST_SceneManager instance = ST_Singleton<ST_SceneManager>.GetInstance();
		ST_Resources instance2 = ST_Singleton<ST_Resources>.GetInstance();
		Transform original = instance2.Get<Transform>("GimmickObjects/Smoke");
		Transform transform = instance.Instantiate<Transform>(original, base.transform.position, Quaternion.identity);
		original = null;
		// Parented at local zero so the smoke follows this gimmick.
		transform.parent = base.transform;
		transform.localPosition = Vector3.zero;
		ST_Singleton<ST_SoundManager>.GetInstance().PlayGetSound(SE.SPRAY);
	}
}
