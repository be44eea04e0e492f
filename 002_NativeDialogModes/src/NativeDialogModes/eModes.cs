/*
 * Native dialog modes with explicit values 0 and 1, so reordering members keeps their numbers.
 */
namespace NativeDialogModes {
	public enum eModes {
		WEBVIEW_DIALOG_MODE = 0,
		FAST_APP_SWITCH_SHARE_DIALOG = 1		
	}
}
