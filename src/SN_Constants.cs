/// <summary>
/// Names shared by the scripts that switch scenes.
/// </summary>
public static class SN_Constants {
	/// <summary>
	/// The menu scene, the one GUI_functions_script runs in.
	/// </summary>
	public const string nameOfGUIMenuSceneToUse = "GUI_menu Ipad";
}
