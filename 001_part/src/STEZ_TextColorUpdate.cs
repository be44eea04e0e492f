/*
 * Every frame, in edit mode too, re-applies the SpriteText's own colour through SetColor so colour
 * edits appear at once.
 */
using UnityEngine;

/// <summary>
/// エディタ上のテキストの文字色をリアルタイムにアップデートする。
/// RequireComponent(typeof(SpriteText)) が付与されているスクリプト以外使用不可。
/// </summary>
[ExecuteInEditMode, RequireComponent(typeof(SpriteText)), AddComponentMenu("ST Framework (EZ)/Utitlities/Text Color Update")]
public class STEZ_TextColorUpdate : MonoBehaviour {

	void Update()
	{
		SpriteText spriteText = GetComponent<SpriteText>();
		spriteText.SetColor(spriteText.color);
	}
}
