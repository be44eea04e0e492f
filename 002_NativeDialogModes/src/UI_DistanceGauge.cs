/*
 * Moves a pointer up from DefaultPosition by MoveRange times the value, so MoveRange 200 and a
 * value of 0.25 put it 50 units up. Values are not clamped.
 */
using UnityEngine;

public class UI_DistanceGauge : MonoBehaviour
{
    // 移動可能値
	public float MoveRange;
	public Vector3 DefaultPosition;  // ポインタのデフォルト位置
	public Transform PointerObject;  // ポインタオブジェクト
	
	
    #region Public methods
	
    // ナビゲート率を設定
	public void SetValue( float iValue )
	{
		Vector3 aOffset = Vector3.up * ( MoveRange * iValue );
		PointerObject.localPosition = DefaultPosition + aOffset;
	}
	#endregion
}
