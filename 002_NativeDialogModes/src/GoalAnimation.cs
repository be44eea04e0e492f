using UnityEngine;

public class GoalAnimation : MonoBehaviour
{
	public Transform Locator;

	public Transform CameraAnimLocator;

	public void Play()
	{
		Animator component = GetComponent<Animator>();
		// Clip name follows the current map, so map 3 plays "Goal_003".
		component.Play(string.Format("Goal_{0:000}", ST_Singleton<Stages>.GetInstance().GetCurrent().MapID));
	}

	/// <summary>
	/// Called from an animation event; the landing effect is removed after 3 seconds.
	/// </summary>
	public void AnimationEvent_CreateLandingEffect()
	{
		ST_Resources instance = ST_Singleton<ST_Resources>.GetInstance();
		ST_SceneManager instance2 = ST_Singleton<ST_SceneManager>.GetInstance();
		Transform original = instance.Get<Transform>("LandEffects/LandEffect_Goal");
		Transform original2 = instance2.Instantiate(original, Locator.position, Quaternion.identity);
		Object.Destroy(original2.gameObject, 3f);
	}
}
