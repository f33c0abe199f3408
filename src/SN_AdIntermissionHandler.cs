using UnityEngine;
using System.Collections;

[System.Serializable]
public class SN_AdIntermissionHandler : MonoBehaviour {
	
	public bool switchSceneOnAdDisplayEnded = false;
	public bool runOnStartHandler = false;
	
	public Camera myCam;
	public Camera camToDisableOnAdDisplayAndEnableOnAdDisplayDone;
	
	/// <summary>
	/// this is the base server, we will communicate to it using an API URL
	/// </summary>
	private string adServerURL = "http://adserver.example";
	
	// these are variables received as answer from the ad server
	private string campaignId = "-1";
	private string campaignName = string.Empty;
	private string campaignLinkURL = string.Empty;
	private WWW sponsorLogoWWW;
	
	private	float adShowingOffsetTime = 0;
	private bool adIsReadyForDisplay = false;
	private bool alreadyTriggeredOpeningLink = false;
	
	/////// BUTTON HANDLING /////////
	
	public GUIStyle Design; 
	
	
	/** gui width and height */
	private float targetX; 
	private float targetY; 
	
	private AsyncOperation async;
	
	
	/// <summary>
	/// Only used when runOnStartHandler is set; otherwise OnEnable runs the ad flow. Without a
	/// network connection the intermission ends at once.
	/// </summary>
	public virtual void Start () {
		useGUILayout = false;
		
		// if it immidiately on start, make sure this script live always!
		if(runOnStartHandler)
		{
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
	       		StartCoroutine(loadAdXML());
			}
			else
			{
				StartCoroutine(onAdDisplayEnded());			
			}
		}
	}
	
	
	///////////////////////
	/// this is a handler code for showing an add intermission if the ad is loaded *when first loaded OR* 
	/// if this gameobject is disabled and enabled again somewhere in the game
	////////////////////////
	public virtual void OnEnable () 
	{
		// Runs on every enable, so deactivating and re-enabling this object fetches and shows a
		// new ad. Game camera off, ad camera on until the ad ends.
		if(!runOnStartHandler)
		{
			Blackbox.campaignImageURL = string.Empty;
			Blackbox.sponsorLogoTexture = null;
			sponsorLogoWWW = null;
			alreadyTriggeredOpeningLink = false;
			
			if(camToDisableOnAdDisplayAndEnableOnAdDisplayDone)camToDisableOnAdDisplayAndEnableOnAdDisplayDone.enabled = false;
			
			if(myCam)myCam.enabled = true;
			
			
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				StartCoroutine(loadAdXML());
			}
			else
			{
				StartCoroutine(onAdDisplayEnded());			
			}
		}
	}
	
	
	
	// take care, the game should stop and show this first, otherwise 1 sec after the game started, it can be shown
	// which should not be the case .... 
	// [so if you play games with no user intervention needed, this can be a problem]
	
    
   	// this script will load the XML from the ad server
    public virtual IEnumerator loadAdXML() {
		
		// For a 1280x720 screen this requests "/API/getCampagne/1280/720/".
		string targetURL = adServerURL + "/API/getCampagne/"+Mathf.Floor(Screen.width)+"/"+Mathf.Floor(Screen.height)+"/";
		WWW download = new WWW(targetURL);
		
		
		yield return download;
		
		// send failed or error in send, none the less continue the game and don't hang on it
		// also load the game if there is no image found, none the less continue the game and don't hang on it
		if (download.error != null) {
			StartCoroutine(onAdDisplayEnded());
		}
		else if(download.text.IndexOf("error") != -1){
			StartCoroutine(onAdDisplayEnded());
		}
		else
		{
			parseXML(download.text);
		}
	}
	
	
	
	/* dit gaat uit de XML en zet alles in de oplaad queue */
	/* XML (must)has the following format  
	* <CAMPAGNE_ID>ID</CAMPAGNE_ID>
	* <CAMPAGNE_NAME>name</CAMPAGNE_NAME>
	* <CAMPAGNE_URL>??</CAMPAGNE_URL>
	* <CAMPAGNE_IMAGE>???</CAMPAGNE_IMAGE>
	*/
	public virtual void parseXML(string xmlString){
		
		
		var xmlReader = new TinyXmlReader(xmlString);
		
		// Tags may come in any order; a repeated tag overwrites the earlier value. The image path
		// is appended to adServerURL.
		while (xmlReader.Read()) {
			if(xmlReader.tagName == "CAMPAGNE_ID") campaignId = xmlReader.content;
			if(xmlReader.tagName == "CAMPAGNE_NAME") campaignName = xmlReader.content;
			if(xmlReader.tagName == "CAMPAGNE_URL") campaignLinkURL = xmlReader.content;
			if(xmlReader.tagName == "CAMPAGNE_IMAGE") Blackbox.campaignImageURL = adServerURL + xmlReader.content;
		}
		
		// An image URL of two characters or fewer counts as no ad.
		if(Blackbox.campaignImageURL.Length > 2 && Blackbox.sponsorLogoTexture == null)
		{
			StartCoroutine(loadInUSponsorLogoFromBackend());
		}
		else
		{
			StartCoroutine(onAdDisplayEnded());
		}
	}
	
	///////////////////////////////
	/////// LAAD DE IMAGE IN //////
	///////////////////////////////
	public virtual IEnumerator loadInUSponsorLogoFromBackend(){
		// Placeholder texture; LoadImageIntoTexture resizes it to the downloaded image's size.
		Blackbox.sponsorLogoTexture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
        sponsorLogoWWW = new WWW(Blackbox.campaignImageURL);
		
		// wait it to be downloaded
		yield return sponsorLogoWWW;
		
		// if we cannot reach the target loading link, just continue the game!
		if (sponsorLogoWWW.error != null) {
			StartCoroutine(onAdDisplayEnded());
		}
		else {
			if(sponsorLogoWWW.isDone){  //also check if it's done downloading .. 
		        if(sponsorLogoWWW != null) sponsorLogoWWW.LoadImageIntoTexture(Blackbox.sponsorLogoTexture);
		        
				if( (Blackbox.sponsorLogoTexture != null) && (Blackbox.sponsorLogoTexture.width > 2)){   // check if there is a texture 
					if(sponsorLogoWWW == null || sponsorLogoWWW.error == null){
						// The ad is drawn only once Blackbox.displayAdNow is also true.
						triggerStartShowingAd ();
					}
					else {
						StartCoroutine(onAdDisplayEnded());
					}
				} else {
					StartCoroutine(onAdDisplayEnded());
				}
			}
		}
	}
	
	// the sponsor link is only opened when it is an absolute http or https address
	private static bool IsWebLink(string url){
		System.Uri uri;
		return System.Uri.TryCreate(url, System.UriKind.Absolute, out uri)
			&& (uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps);
	}
	
	// this is called by the game (indirectly) to trigger an ad being shown ...
	public virtual void triggerStartShowingAd(){
		// this will make this object start drawing along with the camera that the game runs at
		adIsReadyForDisplay = true;
		// OnGUI keeps moving this forward while the ad is hidden, so the five seconds count from
		// the first frame it is visible.
		adShowingOffsetTime = Time.time;
	}
	
	
	// //////////////////////////////
	// this is the final function that gets called when an add has ENDED showing,
	// to load the regular level
	// /////////////////////////////
	
	public virtual IEnumerator onAdDisplayEnded(){
		// make this object stop drawn ...
		adIsReadyForDisplay = false;
		// Clearing the texture makes parseXML start a new download on the next run, so this one
		// is destroyed.
		Destroy(Blackbox.sponsorLogoTexture);
		Blackbox.sponsorLogoTexture = null;
		campaignId = "-1";
		alreadyTriggeredOpeningLink = false;
		
		//this is where the level that loads after the ad has played ... we can check if we still need the ad
		
		if (switchSceneOnAdDisplayEnded) {
			async = Application.LoadLevelAsync(Blackbox.sceneToLoadAfterAdIntermission);
        	yield return async;
		}
		else {
			// Must be assigned whenever switchSceneOnAdDisplayEnded is false.
			camToDisableOnAdDisplayAndEnableOnAdDisplayDone.enabled = true;
			
			if(myCam)
			{
				myCam.enabled = false;
			}
			
			// Deactivating the object means the next enable runs OnEnable again.
			this.active = false;
		}
	}
	
	/* ADD HANDLER: this will display the ad if the flag is set from the outside */
	////////////////////////////////
	///// SHOW THE AD, AND MAKE SURE IT DISAPPEARS AFTER TIME ...
	////////////////////////////////
	
	public virtual void OnGUI () {
		
		if(!adIsReadyForDisplay || !Blackbox.displayAdNow){
			// keep us at the offset
			adShowingOffsetTime = Time.time;
		}
		else {
			// Ends after five seconds, or on the next GUI pass after a tap.
			if(Time.time > (adShowingOffsetTime + 5) || alreadyTriggeredOpeningLink){ //stop showing the banner after x seconds
				StartCoroutine(onAdDisplayEnded());
			}
			else {
				if(adIsReadyForDisplay){ //shot the add now! 
					if( (Blackbox.sponsorLogoTexture != null) && (Blackbox.sponsorLogoTexture.width > 2)){  
						
						if(sponsorLogoWWW == null || sponsorLogoWWW.error == null){
							// show depending on the dimensions of the screen
							if(Blackbox.sponsorLogoTexture.width < Screen.width){
								// Centres smaller images, e.g. screen 1280 and texture 800 give
								// 640 - 400 = 240. Larger images start at 0 and are drawn at
								// native size.
								targetX = Screen.width/2 - Blackbox.sponsorLogoTexture.width/2;
							} else {
								targetX = 0;
							}
							
							if(Blackbox.sponsorLogoTexture.height < Screen.height){
								targetY = Screen.height/2 - Blackbox.sponsorLogoTexture.height/2;
							} else {
								targetY = 0;
							}
							
							GUI.DrawTexture(new Rect(targetX, targetY, Blackbox.sponsorLogoTexture.width, Blackbox.sponsorLogoTexture.height), Blackbox.sponsorLogoTexture); 
						}
					}
					
					
					//////////////////////////////////
					/// Target URL
					//////////////////////////////////
					
					if(campaignLinkURL != null && campaignLinkURL.Length > 2 && IsWebLink(campaignLinkURL))
					{
						// A full-screen button over the ad, drawn only when the link is an http or
						// https address.
						if (GUI.Button (new Rect(0, 0, Screen.width, Screen.height), string.Empty, Design)) {
							// Stays "-1" when no CAMPAGNE_ID was parsed, and then no stat call is
							// made.
							if(campaignId != "-1"){
								// maak een niewe browser call aan zodat we ooit wel kunnen achterhalen hoeveel mensen ooit naar hier terecht kwamen ;)
								WWW get = new WWW(adServerURL+"/API/statcall/"+campaignId+"/");
							}
							
							// Set before opening the link so the following GUI pass ends the ad.
							alreadyTriggeredOpeningLink = true;
							
							Application.OpenURL(campaignLinkURL);
						}
					}
				}
			}
		}
	}
}
