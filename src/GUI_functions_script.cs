/*
 * Drives the game's main menu from UI button callbacks. It first shows either name entry or the
 * main menu, depending on whether a player name is stored. Mutually exclusive toggles then walk
 * the player from game mode through track or difficulty to truck, and the last choice loads the
 * game scene. Every choice is written to static fields on scene_manager_script, which init zeroes
 * when the menu wakes. resetRace hides all selection pages so each step can re-enable only the
 * page it needs. Option sliders persist settings, and a coroutine downloads rankings into three
 * scroll lists.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class GUI_functions_script : MonoBehaviour {
	
	/// <summary>
	/// Name-entry menu; hidden by Awake when a saved name exists and by launchMenu after a name is
	/// entered.
	/// </summary>
	public GameObject menuName;
	/// <summary>
	/// Main menu root; deactivated by Awake when no name is stored, and reactivated by launchMenu.
	/// </summary>
	public GameObject menuBase;
	public GameObject[] panelToHide;
	/// <summary>
	/// Visible whenever no top-level section (race, options, rankings, credits) is open; each tog
	/// method hides it when its own section opens.
	/// </summary>
	public GameObject SPT_truck;
	/// <summary>
	/// Switched on while the ranking lists are rebuilt and switched off again afterwards.
	/// </summary>
	public GameObject[] classementPanelToHide;
	
	/// <summary>
	/// Holds the three ranking panels; updateList compares its CurrentPanel with panel1..3 to
	/// decide which list to rewind.
	/// </summary>
	public UIPanelManager wizard;
	public UIScrollList list1;
	public UIScrollList list2;
	public UIScrollList list3;
	public UIPanelBase panel1;
	public UIPanelBase panel2;
	public UIPanelBase panel3;
	
	/// <summary>
	/// Top-level section flags; each tog method flips its own flag and clears the other three, so
	/// at most one is true.
	/// </summary>
	private bool toggleRace = false;
	private bool toggleOptions = false;
	private bool toggleClassement = false;
	private bool toggleCredits = false;	//Croyez vous vraiment qu'il faille le commenter ???
	/// <summary>
	/// Track flags; trackSel1..3 flip one flag and clear the other two.
	/// </summary>
	private bool toggleTrack1 = false;
	private bool toggleTrack2 = false;
	private bool toggleTrack3 = false;
	/// <summary>
	/// Game-mode flags kept exclusive by trainingSel, raceSel and championSel, which map them to
	/// gameMode 1, 2 and 3.
	/// </summary>
	private bool toggleEntrainement = false;
	private bool toggleCourse = false;
	private bool toggleChampionnat = false;
	/// <summary>
	/// One flag per truckSel method; turning one on clears the other seven.
	/// </summary>
	private bool toggletruck1 = false;
	private bool toggletruck2 = false;
	private bool toggletruck3 = false;
	private bool toggletruck4 = false;
	private bool toggletruck5 = false;
	private bool toggletruck6 = false;
	private bool toggletruck7 = false;
	private bool toggletruck8 = false;
	
	/// <summary>
	/// Raw ranking response text, handed to scene_manager_script.XMLRanking.
	/// </summary>
	private string result = "";
	
	public TextAsset texte;
	/// <summary>
	/// Name for the ranking row being built, shared as a static with r and s below; each holds only
	/// the last row written.
	/// </summary>
	public static string n = "";

	/// <summary>
	/// Row prefabs for the ranking lists; updateClassement uses line_prefab at a width of 960,
	/// line_prefabIPad at 1024, and line_prefabSmall at any other width.
	/// </summary>
	public GameObject line_prefab;
	public GameObject line_prefabSmall;
	public GameObject line_prefabIPad;
	private prefab_ligne_script scptTemp;	

	public static int r;
	public static float s;
	
	private GameObject line;
	public GameObject truckPage;
	public GameObject trackPage;
	public GameObject startPage;
	public GameObject truckSelection;
	public GameObject trackSelection;
	public GameObject diffSelection;
	/// <summary>
	/// Placeholder panels hidden each time the race section opens.
	/// </summary>
	public GameObject panelVide1 ;
	public GameObject panelVide2 ;
	public GameObject panelVide3 ;
	
	public UIPanelTab tab1;
	public UIPanelTab tab2;
	public UIPanelTab tab3;
	public UIPanelTab raceTab1;
	public UIPanelTab raceTab2;
	public UIPanelTab raceTab3;
	public UIPanelTab truckTab1;
	public UIPanelTab truckTab2;
	
	/// <summary>
	/// Bound in order to general volume, music volume, effects volume and sensitivity.
	/// </summary>
	public EZGUIUISlider slider1;
	public EZGUIUISlider slider2;
	public EZGUIUISlider slider3;
	public EZGUIUISlider slider4;
	public UITextField textFld; 
	
	public SpriteText msg;
	public SpriteText msgLoading;
	public AudioSource musiqueSource;
	
	
    /// <summary>
    /// Current carousel slot, kept within 1..6 by the arrow handlers; diffSel and validTrack reset
    /// it to 1.
    /// </summary>
    private int truckChoicePosition = 0;
    /// <summary>
    /// Set by the arrow handlers and cleared at the end of updateTruckChoiceDisplay.
    /// </summary>
    private bool truckChoiceHasChanged = false;
    /// <summary>
    /// Parent transform slid along x to bring the current slot into view.
    /// </summary>
    public Transform truchChoicePositionReferentiel;
    /// <summary>
    /// Carousel entries indexed from 0, while truckChoicePosition counts from 1.
    /// </summary>
    public UIPanelTab[] truckChoices;
    public UIButton[] truckChoicesArrowLeft;
    public UIButton[] truckChoicesArrowRight;


	/// <summary>
	/// Syncs music volume, starts menu music and clears earlier race choices. It then shows either
	/// the main menu (name saved) or the name-entry menu (no name saved).
	/// </summary>
	public virtual void Awake () {

		// Music volume follows the general volume; Update repeats this every frame so slider
		// changes are heard at once.
		musiqueSource.volume = 1.0f*scene_manager_script.volumeGeneral;
		
		scene_manager_script.playZik1();
		init();
		
		// With a saved name, this does the same hiding as launchMenu, but menuBase keeps the state
		// it has in the scene.
		if(PlayerPrefs.HasKey("Player Name")){
			int a = 0;
			for (;a<panelToHide.Length;++a){
				panelToHide[a].SetActiveRecursively(false);
			}
			menuName.SetActiveRecursively(false);
			scene_manager_script.player_name = PlayerPrefs.GetString("Player Name");
			msg.Text = "Welcome - " + scene_manager_script.player_name;
			
			
		}else{menuBase.SetActiveRecursively(false);
		print("noName");
}
		

	}
	
	public virtual void Update() {

		musiqueSource.volume = 1.0f*scene_manager_script.volumeGeneral;
		
	}
	
	/// <summary>
	/// Shows the loading indicator before requesting the game_manager scene.
	/// </summary>
	public virtual void loadGame () {
		scene_manager_script.loadingOn();
		Application.LoadLevel("game_manager");
	}
	
	/// <summary>
	/// Opens or closes the race section after clearing the other section flags. Opening it also
	/// hides every race page and unchecks every tab through updateRace.
	/// </summary>
	public virtual void togRace () { // true toggle start menu item
		
		toggleRace = !toggleRace;
		toggleOptions = false;
		toggleClassement = false;
		toggleCredits = false;
		
		if (toggleRace == true) {
			
			SPT_truck.active = false;
			updateRace();

		};
		
		if(toggleRace == false){
			SPT_truck.active = true;
		}
		
	}
		
	/// <summary>
	/// Opening options loads the current shared values into the four sliders, so they show the
	/// stored settings rather than their last positions.
	/// </summary>
	public virtual void togOpt () { // true toggle start menu item
		
		toggleOptions = !toggleOptions;
		toggleRace = false;
		toggleClassement = false;
		toggleCredits = false;
		
		
		if (toggleOptions == true) {

			SPT_truck.active = false;

			slider1.Value = scene_manager_script.volumeGeneral;
			slider2.Value = scene_manager_script.volumeMusique ;
			slider3.Value = scene_manager_script.volumeFx ;
			slider4.Value = scene_manager_script.sensitivity ; 
		}
	
		if(toggleOptions == false){
			SPT_truck.active = true;
		}
	}
	
	/// <summary>
	/// Opening rankings starts the download coroutine; closing only restores SPT_truck. The
	/// coroutine checks toggleClassement again before it fills the lists.
	/// </summary>
	public virtual void togClass () {
		toggleClassement = !toggleClassement;
		toggleOptions = false;
		toggleRace = false;
		toggleCredits = false;

		
		if (toggleClassement == true) {
			SPT_truck.active = false;
			StartCoroutine(updateClassement());
		}
		
		if(toggleClassement == false){
			SPT_truck.active = true;
		}
		
	
	}
	
	
	public virtual void togCred () { 
		toggleCredits = !toggleCredits;
		toggleOptions = false;
		toggleClassement = false;
		toggleRace = false;
		
		if (toggleCredits == true) {
			SPT_truck.active = false;
		}
		
		if(toggleCredits == false){
			SPT_truck.active = true;
		}
			
	
	}
	
	/// <summary>
	/// Selecting training (gameMode 1) opens the track page; deselecting hides all pages and sets
	/// gameMode back to 0. In both cases every track and truck choice is cleared, so a mode change
	/// starts from scratch.
	/// </summary>
	public virtual void trainingSel () { // true toggle start menu item
		toggleEntrainement = !toggleEntrainement;
		toggleCourse = false;
		toggleChampionnat = false;
		
		if (toggleEntrainement == true) {
			
			resetRace();
			trackSelection.SetActiveRecursively(true);
			trackPage.SetActiveRecursively(true);
			scene_manager_script.gameMode = 1;
			
			
		} else {
			
			resetRace();
			scene_manager_script.gameMode = 0;
			
		};
		
		raceTab1.Value = false;
		raceTab2.Value = false;
		raceTab3.Value = false;
		toggleTrack3 = false;
		toggleTrack2 = false;
		toggleTrack1 = false;
		toggletruck1 = false;
		toggletruck2 = false;
		toggletruck3 = false;
		toggletruck4 = false;
		toggletruck5 = false;
		toggletruck6 = false;
		toggletruck7 = false;
		toggletruck8 = false;
	}
	
	/// <summary>
	/// Same flow as trainingSel, using gameMode 2.
	/// </summary>
	public virtual void raceSel () { // true toggle start menu item
		
		toggleEntrainement = false;
		toggleCourse = !toggleCourse;
		toggleChampionnat = false;
		
		if (toggleCourse == true) {
			
			resetRace();
			trackSelection.SetActiveRecursively(true);
			trackPage.SetActiveRecursively(true);
			scene_manager_script.gameMode = 2;
			
	
		} else {
			
			resetRace();
			scene_manager_script.gameMode = 0;
		};
		
		raceTab1.Value = false;
		raceTab2.Value = false;
		raceTab3.Value = false;
		toggleTrack3 = false;
		toggleTrack2 = false;
		toggleTrack1 = false;
		toggletruck1 = false;
		toggletruck2 = false;
		toggletruck3 = false;
		toggletruck4 = false;
		toggletruck5 = false;
		toggletruck6 = false;
		toggletruck7 = false;
		toggletruck8 = false;
	}
	
	/// <summary>
	/// Championship (gameMode 3) goes to difficulty selection instead of track selection. Unlike
	/// the other two mode handlers, it leaves the track and truck flags as they are.
	/// </summary>
	public virtual void championSel () { // true toggle start menu item
		toggleEntrainement = false;
		toggleCourse = false;
		toggleChampionnat = !toggleChampionnat;
		
		if (toggleChampionnat == true) {
			resetRace();
			diffSelection.SetActiveRecursively(true);
			scene_manager_script.gameMode = 3;
		}else{
			
			resetRace();
			scene_manager_script.gameMode = 0;
		};
		
		raceTab1.Value = false;
		raceTab2.Value = false;
		raceTab3.Value = false;
	}
	
	/// <summary>
	/// Picking track 1 hides track selection and calls validTrack, which routes on gameMode.
	/// Unpicking reopens track selection and sets track back to 0.
	/// </summary>
	public virtual void trackSel1 () { // true toggle start menu item
		
		toggleTrack3 = false;
		toggleTrack2 = false;
		toggleTrack1 = !toggleTrack1;
		
		if (toggleTrack1 == true) {
			
			trackSelection.SetActiveRecursively(false);
			scene_manager_script.track = 1;
			validTrack();
			
		}else{
			
			resetRace();
			raceTab1.Value = false;
			trackSelection.SetActiveRecursively(true);
			trackPage.SetActiveRecursively(true);
			scene_manager_script.track = 0;
		};
		
		// Truck tabs are unchecked in both branches, so a truck chosen earlier never shows as
		// selected.
		truckTab1.Value = false;
		truckTab2.Value = false;
	}
	
	
	/// <summary>
	/// Track 2 counterpart of trackSel1.
	/// </summary>
	public virtual void trackSel2 () { // true toggle start menu item
		
		toggleTrack3 = false;
		toggleTrack2 = !toggleTrack2;
		toggleTrack1 = false;
		
		if (toggleTrack2 == true) {
			
			trackSelection.SetActiveRecursively(false);
			scene_manager_script.track = 2;
			validTrack();
			
		}else{
			
			resetRace();
			raceTab2.Value = false;
			trackSelection.SetActiveRecursively(true);
			trackPage.SetActiveRecursively(true);
			scene_manager_script.track = 0;
		};
		
		truckTab1.Value = false;
		truckTab2.Value = false;
	}
	
	/// <summary>
	/// Track 3 counterpart of trackSel1.
	/// </summary>
	public virtual void trackSel3 () { // true toggle start menu item
		
		toggleTrack3 = !toggleTrack3;
		toggleTrack2 = false;
		toggleTrack1 = false;
		
		if (toggleTrack3 == true) {
			
			trackSelection.SetActiveRecursively(false);
			scene_manager_script.track = 3;
			validTrack();
			
		}else{
			
			resetRace();
			raceTab3.Value = false;
			trackSelection.SetActiveRecursively(true);
			trackPage.SetActiveRecursively(true);
			scene_manager_script.track = 0; 
		};
		
		truckTab1.Value = false;
		truckTab2.Value = false;
	}
	
	
	/// <summary>
	/// Stores difficulty 1 and opens truck selection with the carousel at its first slot; diffSel2
	/// and diffSel3 differ only in the stored value.
	/// </summary>
	public virtual void diffSel1 () {
		
		scene_manager_script.diff = 1;
		resetRace();
		truckSelection.SetActiveRecursively(true);
		truckPage.SetActiveRecursively(true);
		
		
		truckTab1.Value = false;
		truckTab2.Value = false;



        // SetActiveRecursively above reactivates both arrow sets, so the carousel is reset to slot
        // 1 and redrawn to reapply arrow visibility and z layout.
        truckChoicePosition = 1;
        updateTruckChoiceDisplay();
		

	}
	
	public virtual void diffSel2 () {
		
		scene_manager_script.diff = 2;
		resetRace();
		truckSelection.SetActiveRecursively(true);
		truckPage.SetActiveRecursively(true);
		
		
		truckTab1.Value = false;
		truckTab2.Value = false;



        truckChoicePosition = 1;
        updateTruckChoiceDisplay();
		

	}
	
	public virtual void diffSel3 () {
		
		scene_manager_script.diff = 3;
		resetRace();
		truckSelection.SetActiveRecursively(true);
		truckPage.SetActiveRecursively(true);
		
		
		truckTab1.Value = false;
		truckTab2.Value = false;

        truckChoicePosition = 1;
        updateTruckChoiceDisplay();
		

	}
	
	/// <summary>
	/// Choosing a truck hides selection, requests the game scene and records truck 1 in the shared
	/// state. Unchoosing returns to the truck page with truck 0. truckSel2..8 are identical apart
	/// from the number.
	/// </summary>
	public virtual void truckSel1 () { // true toggle start menu item
	
	toggletruck1 = !toggletruck1;
	toggletruck2 = false;
	toggletruck3 = false;
	toggletruck4 = false;
	toggletruck5 = false;
	toggletruck6 = false;
	toggletruck7 = false;
	toggletruck8 = false;
		
		if (toggletruck1 == true) {
			
			truckSelection.SetActiveRecursively(false);
			loadGame();
			scene_manager_script.truck = 1;
			
		}else{
			
			resetRace();
			truckSelection.SetActiveRecursively(true);
			truckPage.SetActiveRecursively(true);
			scene_manager_script.truck = 0;
			
		};

        // The truck pages may have been reactivated above, which turns both arrow sets back on;
        // redrawing restores the arrows for the current slot.
        updateTruckChoiceDisplay();
	}
	
	public virtual void truckSel2 () { // true toggle start menu item
	
	toggletruck1 = false;
	toggletruck2 = !toggletruck2;
	toggletruck3 = false;
	toggletruck4 = false;
	toggletruck5 = false;
	toggletruck6 = false;
	toggletruck7 = false;
	toggletruck8 = false;
		
		if (toggletruck2 == true) {
			
			truckSelection.SetActiveRecursively(false);
			loadGame();
			scene_manager_script.truck = 2;
			
		}else{
			
			resetRace();
			truckSelection.SetActiveRecursively(true);
			truckPage.SetActiveRecursively(true);
			scene_manager_script.truck = 0;
			
		}; 

        updateTruckChoiceDisplay();
	}
	
	public virtual void truckSel3 () { // true toggle start menu item
	
	toggletruck1 = false;
	toggletruck2 = false;
	toggletruck3 = !toggletruck3;
	toggletruck4 = false;
	toggletruck5 = false;
	toggletruck6 = false;
	toggletruck7 = false;
	toggletruck8 = false;
		
		if (toggletruck3 == true) {
			
			truckSelection.SetActiveRecursively(false);
			loadGame();
			scene_manager_script.truck = 3;
			
		}else{
			
			resetRace();
			truckSelection.SetActiveRecursively(true);
			truckPage.SetActiveRecursively(true);
			scene_manager_script.truck = 0;
			
		};

        updateTruckChoiceDisplay();
	}
	
	public virtual void truckSel4 () { // true toggle start menu item
	
	toggletruck1 = false;
	toggletruck2 = false;
	toggletruck3 = false;
	toggletruck4 = !toggletruck4;
	toggletruck5 = false;
	toggletruck6 = false;
	toggletruck7 = false;
	toggletruck8 = false;
		
		if (toggletruck4 == true) {
			
			truckSelection.SetActiveRecursively(false);
			loadGame();
			scene_manager_script.truck = 4;
			
		}else{
			
			resetRace();
			truckSelection.SetActiveRecursively(true);
			truckPage.SetActiveRecursively(true);
			scene_manager_script.truck = 0;
			
		}; 

        updateTruckChoiceDisplay();
	}
	
	public virtual void truckSel5 () { // true toggle start menu item
	
	toggletruck1 = false;
	toggletruck2 = false;
	toggletruck3 = false;
	toggletruck4 = false;
	toggletruck5 = !toggletruck5;
	toggletruck6 = false;
	toggletruck7 = false;
	toggletruck8 = false;
		
		if (toggletruck5 == true) {
			
			truckSelection.SetActiveRecursively(false);
			loadGame();
			scene_manager_script.truck = 5;
			
		}else{
			
			resetRace();
			truckSelection.SetActiveRecursively(true);
			truckPage.SetActiveRecursively(true);
			scene_manager_script.truck = 0;
			
		}; 

        updateTruckChoiceDisplay();
	}
	
	public virtual void truckSel6 () { // true toggle start menu item
	
	toggletruck1 = false;
	toggletruck2 = false;
	toggletruck3 = false;
	toggletruck4 = false;
	toggletruck5 = false;
	toggletruck6 = !toggletruck6;
	toggletruck7 = false;
	toggletruck8 = false;
		
		if (toggletruck6 == true) {
			
			truckSelection.SetActiveRecursively(false);
			loadGame();
			scene_manager_script.truck = 6;
			
		}else{
			
			resetRace();
			truckSelection.SetActiveRecursively(true);
			truckPage.SetActiveRecursively(true);
			scene_manager_script.truck = 0;
			
		}; 

        updateTruckChoiceDisplay();
	}
	
	public virtual void truckSel7 () { // true toggle start menu item
	
	toggletruck1 = false;
	toggletruck2 = false;
	toggletruck3 = false;
	toggletruck4 = false;
	toggletruck5 = false;
	toggletruck6 = false;
	toggletruck7 = !toggletruck7;
	toggletruck8 = false;
		
		if (toggletruck7 == true) {
			
			truckSelection.SetActiveRecursively(false);
			loadGame();
			scene_manager_script.truck = 7;
			
		}else{
			
			resetRace();
			truckSelection.SetActiveRecursively(true);
			truckPage.SetActiveRecursively(true);
			scene_manager_script.truck = 0;
			
		}; 
		
		updateTruckChoiceDisplay();
	}
	
	public virtual void truckSel8 () { // true toggle start menu item
	
	toggletruck1 = false;
	toggletruck2 = false;
	toggletruck3 = false;
	toggletruck4 = false;
	toggletruck5 = false;
	toggletruck6 = false;
	toggletruck7 = false;
	toggletruck8 = !toggletruck8;
		
		if (toggletruck8 == true) {
			
			truckSelection.SetActiveRecursively(false);
			loadGame();
			scene_manager_script.truck = 8;
			
		}else{
			
			resetRace();
			truckSelection.SetActiveRecursively(true);
			truckPage.SetActiveRecursively(true);
			scene_manager_script.truck = 0;	
		}; 

        updateTruckChoiceDisplay();
	}

	
	//############################functions for the retro  menu############################	
	
	public virtual IEnumerator updateClassement () {
		// Coroutine that either reports missing connectivity or downloads the rankings. On success
		// it parses them and rebuilds three lists, one per ranking, with ranks counted from 1.
		bool breaking = false;
		
		msgLoading.Text = "Loading ...";
		
		// On plateforme 2 the connectivity check is skipped and the request is simply tried.
		if(scene_manager_script.plateforme != 2 && Application.internetReachability == NetworkReachability.NotReachable){
			
			msgLoading.Text = "check your device connection.";
			breaking = true;
		}
		
		if(!breaking){
			// The coroutine resumes once this request completes, with either error or text set.
			WWW download = new WWW("http://ranks.example/apis/apitruck.php?action=getranks");

			// wait until the download is done
			yield return download;

			    if(download.error != null){
					
					// On failure the loading label stays visible with this message, and the lists
					// are left untouched.
					msgLoading.Text = "Loading fail.";
			} else {
			
					msgLoading.active = false;
					
					result = download.text;
					
			 // Waits one more frame before touching the lists.
			 yield return null;
				
			
			// The section may have been closed during the download. The lists are rebuilt only if
			// it is still open, but the panel and scroll calls below run either way.
			if(toggleClassement){
					
					
					//#################################################################################
					         int a = 0;
					         // Shown while rows are added and hidden again afterwards, bracketing
					         // the rebuild.
					         for (;a<classementPanelToHide.Length;++a){
                				classementPanelToHide[a].SetActiveRecursively(true);
                			}
					         // Fills the rankName1..3 and rankScore1..3 arrays read by the loops
					         // below.
					         scene_manager_script.XMLRanking(result);
							 
							 
							 
							 
							 
							 
							//##################################################################
							 list1.ClearList(true);
							 // ClearList(true) runs first, so opening the section again does not
							 // duplicate rows. Row i gets rank i+1; for example, the third name
							 // becomes rank 3. Its score is turned into a string and parsed as a
							 // float, and float.Parse throws if the text is not numeric.
							 for(int i = 0; i<scene_manager_script.rankName1.length; i++){
							
								 r =  i+1;
								n =  System.Convert.ToString(scene_manager_script.rankName1[i]);
							    s =  float.Parse(System.Convert.ToString(scene_manager_script.rankScore1[i]));
		 						// The prefab is chosen by exact screen width: 960 and 1024 each
		 						// have their own, and every other width uses the small one.
		 						if(Screen.width == 960)
									line = (GameObject)Instantiate(line_prefab, new Vector3(0,0,0), Quaternion.identity);
								else if(Screen.width == 1024)
									line = (GameObject)Instantiate(line_prefabIPad, new Vector3(0,0,0), Quaternion.identity);
								else
									 line = (GameObject)Instantiate(line_prefabSmall, new Vector3(0,0,0), Quaternion.identity);
								scptTemp = line.GetComponent<prefab_ligne_script>();
								// fill receives the shared statics r, n and s that were just set
								// for this row.
								scptTemp.fill(r,n,s);
								list1.AddItem(line);
							};
							
							 list2.ClearList(true);
							 // Same build for the second ranking.
							 for(int j = 0 ; j<scene_manager_script.rankName2.length; j++){
							
								 r  = j+1;
								 n= System.Convert.ToString(scene_manager_script.rankName2[j]);
							 	 s = float.Parse(System.Convert.ToString(scene_manager_script.rankScore2[j]));
								 
							 	 if(Screen.width == 960)
									line = (GameObject)Instantiate(line_prefab, new Vector3(0,0,0), Quaternion.identity);
								 else if(Screen.width == 1024)
									line = (GameObject)Instantiate(line_prefabIPad, new Vector3(0,0,0), Quaternion.identity);
								 else
									 line = (GameObject)Instantiate(line_prefabSmall, new Vector3(0,0,0), Quaternion.identity);
								 scptTemp = line.GetComponent<prefab_ligne_script>(); 
								 scptTemp.fill(r,n,s);
								 list2.AddItem(line);
							 }; 
							
							 list3.ClearList(true);
							 // Same build for the third ranking.
							 for(int u = 0; u<scene_manager_script.rankName3.length; u++){
							 
								 r =  u+1;
								 n =  System.Convert.ToString(scene_manager_script.rankName3[u]);
							 	 s =  float.Parse(System.Convert.ToString(scene_manager_script.rankScore3[u]));
							 
							  	if(Screen.width == 960)
									line = (GameObject)Instantiate(line_prefab, new Vector3(0,0,0), Quaternion.identity);
							  		else if(Screen.width == 1024)
									line = (GameObject)Instantiate(line_prefabIPad, new Vector3(0,0,0), Quaternion.identity);
							 	else
									 line = (GameObject)Instantiate(line_prefabSmall, new Vector3(0,0,0), Quaternion.identity);
							 	 scptTemp = line.GetComponent<prefab_ligne_script>();
							 	 scptTemp.fill(r,n,s);
							 	 list3.AddItem(line);
							 };
					//##################################################################################
					//##################################################################################
							 int ab = 0;
							 // Hides the objects shown for the rebuild.
							 for (;ab<classementPanelToHide.Length;++ab){
                				classementPanelToHide[ab].SetActiveRecursively(false);
                			}
            		}
			
					// Shows the first ranking panel, then scrolls each list to the end and back to
					// the top.
					wizard.BringIn(0);
					list1.ScrollListTo(1.0f);
					list2.ScrollListTo(1.0f);
					list3.ScrollListTo(1.0f);
					
					/* we call it again so that the scollers will return to the top
					 * when the user navigates from the rankings to another menu
					 * and then back again to the rankings.*/
					list1.ScrollListTo(0);
					list2.ScrollListTo(0);
					list3.ScrollListTo(0);
			}
									 
			}
		}
		
	
	/// <summary>
	/// Applies the same end-then-top scroll to whichever ranking panel wizard currently shows;
	/// lists on the other panels are left as they are.
	/// </summary>
	public virtual void updateList () { // scroll lists to position one
		
		if(panel1 == wizard.CurrentPanel){
				list1.ScrollListTo(1.0f);
				list1.ScrollListTo(0);
		}
		if(panel2 == wizard.CurrentPanel){
			list2.ScrollListTo(1.0f);
			list2.ScrollListTo(0);
		}
		if(panel3 == wizard.CurrentPanel){
			list3.ScrollListTo(1.0f);
			list3.ScrollListTo(0);
		}
	
	}

	/// <summary>
	/// Hides all race pages and placeholder panels and unchecks every top, mode, track and truck
	/// tab, leaving a blank race section.
	/// </summary>
	public virtual void updateRace(){
	resetRace();
	panelVide1.SetActiveRecursively(false);
	panelVide2.SetActiveRecursively(false);
	panelVide3.SetActiveRecursively(false);
	tab1.Value = false;
	tab2.Value = false;
	tab3.Value = false;
	raceTab1.Value = false;
	raceTab2.Value = false;
	raceTab3.Value = false;
	truckTab1.Value = false;
	truckTab2.Value = false;
	}
	
	/// <summary>
	/// Hides every race page. Callers then reactivate only the page for the next step, which keeps
	/// pages from stacking.
	/// </summary>
	public virtual void resetRace (){
	truckPage.SetActiveRecursively(false);
	trackPage.SetActiveRecursively(false);
	startPage.SetActiveRecursively(false);
	truckSelection.SetActiveRecursively(false);
	trackSelection.SetActiveRecursively(false);
	diffSelection.SetActiveRecursively(false);
}

	/// <summary>
	/// Does nothing while no mode is set (0). Training goes straight to truck selection. Race and
	/// championship show difficulty selection without calling resetRace, so other pages keep their
	/// state.
	/// </summary>
	public virtual void validTrack(){
	
if(scene_manager_script.gameMode != 0){
	
		if(scene_manager_script.gameMode == 1){
		
		resetRace();
		truckSelection.SetActiveRecursively(true);
		truckPage.SetActiveRecursively(true);

        truckChoicePosition = 1;
        updateTruckChoiceDisplay();
		
		}else{
		
		diffSelection.SetActiveRecursively(true);
		
		}
		
}
}
	
	/// <summary>
	/// Writes the slider value to the shared field and persists it under the key general;
	/// updateSlider2..4 do the same with musique, fx and sensitivity.
	/// </summary>
	public virtual void updateSlider1 () {
		scene_manager_script.volumeGeneral = slider1.Value; 
		PlayerPrefs.SetFloat("general",slider1.Value);
		
	}
	
	public virtual void updateSlider2 () {

		scene_manager_script.volumeMusique = slider2.Value ; 
		PlayerPrefs.SetFloat("musique",slider2.Value );
		
	}
	
	public virtual void updateSlider3 () {
		 
		scene_manager_script.volumeFx = slider3.Value;
		PlayerPrefs.SetFloat("fx",slider3.Value);
		
	}
	
	public virtual void updateSlider4 () {

		scene_manager_script.sensitivity = slider4.Value ;
		PlayerPrefs.SetFloat("sensitivity",slider4.Value );
		
	}
	
	/// <summary>
	/// Switches from name entry to the main menu and greets the player by the stored name.
	/// </summary>
	public virtual void launchMenu () {
	
	menuBase.SetActiveRecursively(true);
	
	int a = 0;
    for (;a<panelToHide.Length;++a){
    panelToHide[a].SetActiveRecursively(false);
    }
    menuName.SetActiveRecursively(false);

    msg.Text = "Welcome - " + scene_manager_script.player_name;
}
	
	/// <summary>
	/// An empty field is ignored. Otherwise the name is saved to PlayerPrefs, so the next Awake
	/// skips name entry.
	/// </summary>
	public virtual void validName () {
	
		if(textFld.Text != ""){
			
			PlayerPrefs.SetString("Player Name", textFld.Text);
			scene_manager_script.player_name = textFld.Text;
			launchMenu();
		}
		

}
	 
	/// <summary>
	/// Forgets the saved name and email and reloads the menu scene; every plateforme value reaches
	/// the same LoadLevel call.
	/// </summary>
	public virtual void decoName () {
	
		PlayerPrefs.DeleteKey("Player Name");
		PlayerPrefs.DeleteKey("email");
		scene_manager_script.player_name = "";
		if (scene_manager_script.plateforme == 0){
	        Application.LoadLevel(SN_Constants.nameOfGUIMenuSceneToUse);
		}
		if (scene_manager_script.plateforme == 3){
	        Application.LoadLevel(SN_Constants.nameOfGUIMenuSceneToUse);
		}else{
	        Application.LoadLevel(SN_Constants.nameOfGUIMenuSceneToUse);
		}	

	}
	
	/// <summary>
	/// Clears all race choices and sets playersPts to six zeros, so each visit to the menu starts a
	/// new selection.
	/// </summary>
	public virtual void init () {
		
		
		//mettre les reset ici
		scene_manager_script.truck = 0;
		scene_manager_script.gameMode = 0;
		scene_manager_script.track = 0;
		scene_manager_script.diff = 0;
		scene_manager_script.champTrack = 0;
		scene_manager_script.playersPts = new UnityScript.Lang.Array(new object[]{0,0,0,0,0,0});
		
	}
	
	
	/// <summary>
	/// link1..link5 each open one fixed address with Application.OpenURL.
	/// </summary>
	public virtual void link1 () {
	
	
	Application.OpenURL("http://corporate.truckmaker.example");
}
	
	public virtual void link2 () {
	
	
	Application.OpenURL("http://www.gamestudio.example");

}
	
	public virtual void link3 () {
	
	
	Application.OpenURL("http://www.truckmaker.example");

}
	
	public virtual void link4 () {
	
	Application.OpenURL("http://racing.truckmaker.example");

}
	
	public virtual void link5 () {
	
	
	Application.OpenURL("itms-apps://ax.search.itunes.apple.com/WebObjects/MZSearch.woa/wa/search?media=software&term=Sample%20Publisher");

}
	
	/// <summary>
	/// Print-then-forward wrappers around the carousel arrow handlers.
	/// </summary>
	public virtual void testLeft () {
	print("testLeft()");
		showTruckSelectionLeftSide();
}
	
	public virtual void testRight () {
	print("testRight()");
		showTruckSelectionRightSide();
}
	
	/// <summary>
	/// Moves the carousel one slot left, stopping at 1; from slot 1 it stays at 1.
	/// </summary>
	public virtual void showTruckSelectionLeftSide () {
	
		truckChoiceHasChanged = true;
		truckChoicePosition --;
		truckChoicePosition = Mathf.Max(1,truckChoicePosition);
		updateTruckChoiceDisplay();
}
	
	/// <summary>
	/// Moves one slot right, capped at 6; from slot 6 it stays at 6.
	/// </summary>
	public virtual void showTruckSelectionRightSide () {
	
		truckChoiceHasChanged = true;
		truckChoicePosition ++;
		truckChoicePosition = Mathf.Min(6,truckChoicePosition);
		updateTruckChoiceDisplay();
}	
	
	/// <summary>
	/// Left arrows show only above slot 1, and right arrows only below slot 6.
	/// </summary>
	public virtual void updateTruckChoiceDisplay () {
	
	int index;
	for (index = 0; index < truckChoicesArrowLeft.Length; index++){
		truckChoicesArrowLeft[index].gameObject.active = truckChoicePosition>1;
	}
	for (index = 0; index < truckChoicesArrowRight.Length; index++){
		truckChoicesArrowRight[index].gameObject.active = truckChoicePosition<6;
	}
	//Update des Z en premier, pour eviter les glitch d'affichage
	for (index = 0; index < truckChoices.Length; index++){
		// Entries within one index of the position get z 5 and all others get z -300; at position
		// 3, for example, indexes 2, 3 and 4 move forward.
		int zPos = Mathf.Abs(truckChoicePosition-index)<=1?5:-300;
		Vector3 choicePos = truckChoices[index].transform.localPosition;
		choicePos.z = zPos;
		truckChoices[index].transform.localPosition = choicePos;
	}
	// Each slot shifts the strip 3.5156 units left: position 1 gives x 0, and position 3 gives x
	// -7.0312.
	float refX = -3.5156f*(truckChoicePosition-1);
	Vector3 refPos = truchChoicePositionReferentiel.localPosition;
	refPos.x = refX;
	truchChoicePositionReferentiel.localPosition = refPos;
	truckChoiceHasChanged=false;
}
}
