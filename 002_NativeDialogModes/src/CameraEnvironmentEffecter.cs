/*
 * Attaches an environment effect to this object. Rainy or Windy fetches a prefab by resource path
 * and instantiates it at this object's position. It then parents the effect here with a zero local
 * offset and keeps it, so OnDestroy can remove it along with this object.
 */
using UnityEngine;

/// <summary>
/// カメラの周廻にエフェクトを付けるスクリプト
/// </summary>
public class CameraEnvironmentEffecter : MonoBehaviour
{
	Transform mEffect;

	/// <summary>
	/// 雨
	/// </summary>
	public void Rainy() {
		Transform lRainy = ST_Singleton<ST_Resources>.GetInstance().Get<Transform>("EnvironmentEffects/Rainy");
		mEffect = ST_Singleton<ST_SceneManager>.GetInstance().Instantiate<Transform>
			(lRainy, transform.position, Quaternion.identity);
		lRainy = null;
		mEffect.parent = transform;
		mEffect.localPosition = Vector3.zero;
	}

	/// <summary>
	/// 風
	/// </summary>
	public void Windy() {
		Transform lWindy = ST_Singleton<ST_Resources>.GetInstance().Get<Transform>("EnvironmentEffects/Windy");
		mEffect = ST_Singleton<ST_SceneManager>.GetInstance().Instantiate<Transform>
			(lWindy, transform.position, Quaternion.identity);
		lWindy = null;
		mEffect.parent = transform;
		mEffect.localPosition = Vector3.zero;
	}

	private void OnDestroy() {
		// エフェクトを削除する
		if(mEffect != null)
			Destroy(mEffect.gameObject);
	}
}
