using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on a camera and fades whatever stands between the camera and its target, so the target
/// stays in view. Objects on the player layer are never faded.
/// </summary>
public class TransparentViewController : MonoBehaviour
{
	#region メンバ変数

	public float			Alpha			= 0.3f;		// 遮蔽物のアルファ

	Transform				mTarget;
	LayerMask				mMask;
	Dictionary<Renderer, float>	mFadedRenderers	= new Dictionary<Renderer, float>();	// 透過中の描画と元のアルファ

	#endregion

	#region パブリック

	/// <summary>
	/// 注視対象と遮蔽判定のレイヤーを設定する
	/// </summary>
	public void SetCameraTarget( Transform iTarget, LayerMask iMask )
	{
		mTarget	= iTarget;
		mMask	= iMask;
	}

	#endregion

	#region Unity

	void LateUpdate()
	{
		var aCovers = new List<Renderer>();

		if ( mTarget != null )
		{
			Vector3 aDirection	= mTarget.position - transform.position;
			float aDistance		= aDirection.magnitude;
			if ( aDistance > 0f )
			{
				RaycastHit[] aHits = Physics.RaycastAll( new Ray( transform.position, aDirection / aDistance ), aDistance, mMask );
				foreach ( var aHit in aHits )
				{
					GameObject aObject = aHit.collider.gameObject;
					// The target's own body is what should be seen, so it is never faded.
					if ( aObject.layer == (int)Layer.PLAYER ) continue;

					foreach ( var aRenderer in aObject.GetComponentsInChildren<Renderer>() )
						aCovers.Add( aRenderer );
				}
			}
		}

		// 遮蔽しなくなったものを戻す
		var aRestores = new List<Renderer>();
		foreach ( var aPair in mFadedRenderers )
		{
			if ( !aCovers.Contains( aPair.Key ) ) aRestores.Add( aPair.Key );
		}
		foreach ( var aRenderer in aRestores )
		{
			if ( aRenderer != null ) SetAlpha( aRenderer, mFadedRenderers[ aRenderer ] );
			mFadedRenderers.Remove( aRenderer );
		}

		// 遮蔽物を透過する
		foreach ( var aRenderer in aCovers )
		{
			if ( mFadedRenderers.ContainsKey( aRenderer ) ) continue;
			mFadedRenderers.Add( aRenderer, aRenderer.material.color.a );
			SetAlpha( aRenderer, Alpha );
		}
	}

	#endregion

	void SetAlpha( Renderer iRenderer, float iAlpha )
	{
		Color aColor = iRenderer.material.color;
		aColor.a = iAlpha;
		iRenderer.material.color = aColor;
	}
}
