/*
 * Is a switch that spawns a smoke object, pinned to this gimmick's origin, and plays a spray
 * sound. Gimmick_Switch latches before calling Activate, so this happens once unless
 * SetActive(false) rearms it.
 */
using UnityEngine;

public class Gimmick_Smoke : Gimmick_Switch
{
	protected override void Activate(Collider iCollider)
	{
		ST_SceneManager sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ST_Resources resources = ST_Singleton<ST_Resources>.GetInstance();
		Transform original = resources.Get<Transform>("GimmickObjects/Smoke");
		Transform smoke = sceneManager.Instantiate<Transform>(original, base.transform.position, Quaternion.identity);
		original = null;
		smoke.parent = base.transform;
		smoke.localPosition = Vector3.zero;
		ST_Singleton<ST_SoundManager>.GetInstance().PlayGetSound(SE.SPRAY);
	}
}
