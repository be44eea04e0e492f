/// <summary>
/// ST_Scene のインタラプトパラメータIDコードの別名（シーン起動・起動完了・終了直前・終了直後）.
/// </summary>
public enum Interrupts
{
	/// <summary>
	/// Shutdown maps to the fade-out and boot to the fade-in, start then finish.
	/// </summary>
	PRE_SHUTDOWN	= ST_Scene.INTERRUPT_FADE_OUT_START,
	POST_SHUTDOWN	= ST_Scene.INTERRUPT_FADE_OUT_FINISH,
	BOOTED			= ST_Scene.INTERRUPT_FADE_IN_START,
	POST_BOOT_MENU	= ST_Scene.INTERRUPT_FADE_IN_FINISH,
}
