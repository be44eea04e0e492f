using UnityEngine;

/// <summary>
/// STEZ_ButtonAction用ダミー状態
/// </summary>
public class STEZ_ButtonState_Dummy : STEZ_UIStateBase<STEZ_ButtonAction> {


	/// <summary>
	/// 更新
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <see cref="STEZ_UIStateBase.Update()">なし</see>
	public override void Update() {
		// Any state that still holds a dummy falls back to USUALLY on its first update.
		GetThis().ChangeState( STEZ_UIState.USUALLY );
	}

}
