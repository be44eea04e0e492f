/*
 * Fades a blind object with iTween. "OnBlindActive" activates the object and fades it to Alpha.
 * "OnBlindDeactive" fades it to 0 and calls FinishFade when done, which deactivates it. The bool
 * parameter picks a fade over Seconds or an instant one, and Awake first makes every child
 * renderer fully transparent.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("ST Framework (EZ)/Tweens/Blind")]
public class STEZ_Tween_Blind : STEZ_Tween {

	#region Properties

	public float					Alpha;
	public float					Seconds;

	#endregion

	#region Interface

	protected override bool Execute(out float oSeconds, string iActionID, object iParameter)
	{
		oSeconds					= 0.0f;
		bool isTween				= false;

		// Any other ID starts nothing and returns false.
		switch (iActionID) {
		case "OnBlindActive":
			// iParameter must be a boxed bool, or the cast throws.
			bool isFadeInAnimated				= (bool)iParameter;

			gameObject.SetActive(true);

			// Any running tween on this object is stopped first so the new fade replaces it.
			iTween.Stop(gameObject);

			Hashtable fadeInParam		= iTween.Hash();
			fadeInParam.Add("alpha", Alpha);
			fadeInParam.Add("time", isFadeInAnimated ? Seconds : 0.0f);
			fadeInParam.Add("delay", 0.0f);
			fadeInParam.Add("easetype", iTween.EaseType.linear);
			fadeInParam.Add("ignoretimescale", true);
			iTween.FadeTo(gameObject, fadeInParam);
			isTween						= true;
			// The reported duration is read back from the hash: Seconds if animated, otherwise 0.
			oSeconds					= (float)fadeInParam["time"];
			break;
		case "OnBlindDeactive":
			bool isFadeOutAnimated			= (bool)iParameter;
			iTween.Stop(gameObject);

			Hashtable fadeOutParam		= iTween.Hash();
			fadeOutParam.Add("alpha", 0.0f);
			fadeOutParam.Add("time", isFadeOutAnimated ? Seconds : 0.0f);
			fadeOutParam.Add("delay", 0.0f);
			fadeOutParam.Add("easetype", iTween.EaseType.linear);
			// When the fade ends, FinishFade is called on this object.
			fadeOutParam.Add("oncomplete","FinishFade");
			fadeOutParam.Add("oncompletetarget", gameObject);
			fadeOutParam.Add("ignoretimescale", true);
			iTween.FadeTo(gameObject, fadeOutParam);
			isTween						= true;
			oSeconds					= (float)fadeOutParam["time"];
			break;
		}
		return isTween;
	}

	protected override void Awake()
	{
		base.Awake();

		//子供を含めたすべてのRendererの色のアルファを０にする。
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in renderers) {
			Color col			= renderer.material.color;
			col.a				= 0.0f;
			renderer.material.color	= col;
		}
	}

	#endregion
	
	#region オートコール関数
	//FadeOutのアニメーションが終了した時に発呼される。
	void FinishFade()
	{
		gameObject.SetActive(false);
	}
	#endregion
}
