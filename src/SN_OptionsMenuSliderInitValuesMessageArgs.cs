/// <summary>
/// Argument of scene_manager_script.SN_getOptionsSliderValues: the values the four option sliders
/// start from (general volume, music volume, effects volume, tilt sensitivity).
/// </summary>
public class SN_OptionsMenuSliderInitValuesMessageArgs {
	public float slider1InitValue;
	public float slider2InitValue;
	public float slider3InitValue;
	public float slider4InitValue;
}
