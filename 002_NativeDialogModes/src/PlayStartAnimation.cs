/*
 * Holds a single public Locator transform and has no behaviour.
 */
using UnityEngine;

// -------------------------------------------------
// プレイ開始アニメーション
// -------------------------------------------------
public class PlayStartAnimation : MonoBehaviour
{
	public Transform	Locator;
}
