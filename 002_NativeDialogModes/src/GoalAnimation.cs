/*
 * Plays the goal animation for the current stage's map. An animation event calls
 * AnimationEvent_CreateLandingEffect, which spawns a landing effect at Locator that is destroyed
 * after 3 s.
 */
using UnityEngine;

public class GoalAnimation : MonoBehaviour
{
	public Transform Locator;

	public Transform CameraAnimLocator;

	public void Play()
	{
		Animator animator = GetComponent<Animator>();
		// The state name is the map ID padded to three digits. For example, MapID 12 plays
		// "Goal_012".
		animator.Play(string.Format("Goal_{0:000}", ST_Singleton<Stages>.GetInstance().GetCurrent().MapID));
	}

	public void AnimationEvent_CreateLandingEffect()
	{
		ST_Resources resources = ST_Singleton<ST_Resources>.GetInstance();
		ST_SceneManager sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		Transform original = resources.Get<Transform>("LandEffects/LandEffect_Goal");
		Transform effect = sceneManager.Instantiate(original, Locator.position, Quaternion.identity);
		Object.Destroy(effect.gameObject, 3f);
	}
}
