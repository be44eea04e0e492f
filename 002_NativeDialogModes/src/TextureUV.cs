using UnityEngine;

/// <summary>
/// Shifts the renderer's main texture by Offset, so a texture can be scrolled from script.
/// </summary>
public class TextureUV : MonoBehaviour
{
	public Vector2		Offset;

	void LateUpdate()
	{
		if ( renderer == null ) return;

		// The offset is written every frame, so a change shows from the next render.
		renderer.material.mainTextureOffset = Offset;
	}
}
