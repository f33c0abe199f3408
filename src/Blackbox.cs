using UnityEngine;

[System.Serializable]
public class Blackbox : MonoBehaviour {
	/// <summary>
	/// Static so the downloaded image outlives scene loads; it is cleared when an ad ends so the
	/// next ad downloads a fresh one.
	/// </summary>
	[System.NonSerialized]
	static public Texture2D sponsorLogoTexture;
	
	/*
	This is the scene that gets loaded after the ad is finished
	*/
	[System.NonSerialized]
	static public string sceneToLoadAfterAdIntermission = "scene_preload";
	
	[System.NonSerialized]
	static public string campaignImageURL = string.Empty;
	
	// this boolean tells you if you need to to show the ad now (only if there are any ads loaded).
	// otherwise, you can just show the game and wait for an ad to pop in when it becomes loaded
	[System.NonSerialized]
	static public bool displayAdNow;
}
