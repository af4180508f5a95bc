namespace NativeDialogModes
{
	
	/// <summary>
	/// Selects how Facebook dialogs open; the numeric values are fixed.
	/// </summary>
	public enum eModes
	{
		//By default hybrid dialog mode is used
		WEBVIEW_DIALOG_MODE = 0,
		FAST_APP_SWITCH_SHARE_DIALOG = 1
	}
}
