/*
 * Spawns a player effect prefab on the character's spine bone and removes it after a countdown.
 * CreateEffect(int) builds the resource name, then either instantiates the prefab or, if an effect
 * already exists, restarts its particles. Both paths reload Duration from the effect. Update
 * decrements Duration each frame. Once it reaches zero, Update stops emission, destroys the effect
 * object one second later and destroys this component.
 */
using UnityEngine;

public class PlayerEffectController : MonoBehaviour {

	public float Duration; //消えるまでの時間

	private PlayerEffect mEffect;


	// エフェクト生成
	public void CreateEffect(int iID) {
		// ID 8 yields "Effect_008", which CreateEffect(string) looks up under the PlayerEffects/
		// resource path.
		CreateEffect (string.Format ("Effect_{0:000}", iID));
	}

	// エフェクト生成
	private void CreateEffect(string iName) {
		// エフェクト未生成
		if (mEffect == null) {
			PlayerController player = GetComponent<PlayerController> ();
			Animator animator = player.GetAnimator ();
			Transform spine = animator.GetBoneTransform (HumanBodyBones.Spine);

			// プレイヤーエフェクト
			PlayerEffect prefab = ST_Singleton <ST_Resources>.GetInstance ().Get <PlayerEffect> ("PlayerEffects/"+iName);
			mEffect = ST_Singleton<ST_SceneManager>.GetInstance ().Instantiate<PlayerEffect> (prefab, spine.position, Quaternion.identity);
			mEffect.transform.parent = spine;
			mEffect.transform.localPosition = Vector3.zero;
			mEffect.transform.localRotation = Quaternion.identity;

			Duration = mEffect.Duration;
		}
		// エフェクト生成済み
		else {
			Duration = mEffect.Duration;

			// パーティクルをリスタート
			foreach (var system in mEffect.GetComponentsInChildren<ParticleSystem>()) {
				system.Stop();
				system.Play();
			}
		}
	}

	// Update is called once per frame
	void Update () {
		if (mEffect == null) {
			return;
		}

		// デルタタイム分減らす
		Duration -= ST_Singleton <ST_Time>.GetInstance ().GetDeltaTime ();

		// 0以下だったら
		if (Duration <= 0) {
			// パーティクルが出ないように
			foreach (var system in mEffect.GetComponentsInChildren<ParticleSystem>()) {
				system.Stop();
			}

			// 1秒後に削除
			GameObject.Destroy(mEffect.gameObject , 1f);
			GameObject.Destroy(this);
		}
	}
}
