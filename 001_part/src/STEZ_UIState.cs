/// <summary>
/// UIの状態
/// </summary>
public enum STEZ_UIState {
	/// <summary>
	/// Members take 0 to 5 in this order; inserting one shifts the rest.
	/// </summary>
	BRING_IN,	//!< 導入
	DISMISS,	//!< 退場
	USUALLY,	//!< 通常
	HOLD,		//!< 押下中
	DECISION,	//!< 決定
	DISABLE,	//!< 使用不可
}
