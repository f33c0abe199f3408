/*
 * Runs one race scene from loading to results. Start is a coroutine that loads the track, plays a
 * camera flyover, spawns trucks, fades in and starts the countdown, clearing raceInit at the end.
 * Most race state is held in static fields so that GUI, vehicle and truck scripts can read or set
 * it. Update watches those statics to apply pause changes, end the race and advance the timers,
 * and LateUpdate re-ranks trucks once loading is done. The end-of-race handlers pass every truck
 * to the scene manager before loading a results scene.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class game_manager_script : MonoBehaviour
{
    static public int playerMax = 6;
    static public int lapMax = 3;
    private float lastAndroidBackButtonPressTime;
    static private bool SN_DebugEndRace;
	/// <summary>
	/// Set from outside to request a pause; Update compares it with pauseTemp so pauseOn or
	/// pauseOff runs only on the frame the value changes.
	/// </summary>
	static public bool pause_bool;
	static public bool pauseTemp;
	
	static public Transform[] waypoints;
	static public Collider[] checkpoints;
	
	static public float timer;
	private float initTime;
	static public float lapTimer;
	private float initLapTime;
	/// <summary>
	/// Stored lap times, filled by stopLapTimer according to lapNum.
	/// </summary>
	static public float lap1 = 0;
	static public float lap2 = 0;
	static public float lap3 = 0;
	static public int lapNum;
	
	/// <summary>
	/// Stays true through loading, flyover and countdown; OnApplicationPause will not open the
	/// pause menu while it is set.
	/// </summary>
	static public bool raceInit = true;
	static public int pos;
	
	private bool loaded; 

	public int opposantNumber;
	public bool withOpposant;
	/// <summary>
	/// Holds opponents first and the player truck last, in the order initTrucks fills it;
	/// computeRanks and the results handlers read it.
	/// </summary>
	static public truckClass[] truckArray;    
    public GameObject playerTruck;
    public truckClass playerTruckClass;
	public GameObject iaTruck;
	
	public Camera mainCamera;

	public int vitesse;

	public float initRaceDelay = 7;
	public AudioSource soundStart1;
	public AudioSource soundStart2;
	private AudioSource[] soundsArray;
	/// <summary>
	/// Audio sources paused by pauseOn, kept so pauseOff can resume only those that were playing.
	/// </summary>
	public Array activeSoundsArray = new Array();

	public opposant[] opposants;
	
	/// <summary>
	/// Set by the first touch or key press during the flyover, which skips the remaining preview
	/// points.
	/// </summary>
	public bool endPreview;
 
	public GUITexture fadePannel_S;
	private Texture2D[] textureArray;
	
	public SN_StartCountdown panelM;   
	public Material[] matList;
	private Material player_color;
	private Texture playerTexture;

	public void Awake() { 
		// Stretches the fade panel over the whole screen before any fade uses it.
		Rect inset = fadePannel_S.pixelInset;
		inset.width = Screen.width;
		inset.height = Screen.height;
		fadePannel_S.pixelInset = inset;
    	// Statics keep their values across scene loads, so each race resets them here.
    	raceInit = true;
    	pause_bool = false;
    	timer = 0;
    	initTime = 0;
    	lapTimer = 0;
    	initLapTime = 0;
    	lap1 = 0;
    	lap2 = 0;
    	lap3 = 0;
    	lapNum = 0;
			
		// Mode 1 runs with no opponents, so the player's position is fixed at 1 and computeRanks
		// never runs.
		if (scene_manager_script.gameMode == 1) {
			withOpposant = false;
			playerMax = 1;
			pos = 1;
        } else {
        	withOpposant = true;
        	playerMax = 6;
        	pos = 0;
        }
        
        if(scene_manager_script.gameMode == 3)
        {
        	// In mode 3 the track comes from champTrack, and a champTrack of 0 is treated as track
        	// 1.
        	if(scene_manager_script.champTrack == 0)
        	{
        		scene_manager_script.champTrack = 1;
        	}
        	
        	scene_manager_script.track = scene_manager_script.champTrack;
        }
	}
	   
    public IEnumerator Start() {
    		
    	scene_manager_script.playZik1();
    	
    	string stringToPush = null;
    	int plateformTempo = scene_manager_script.plateforme;
    	// Platform 0 loads "gui_ingame 1", platform 3 "gui_ingame Ipad", and any other value
    	// "gui_ingame 2"; the track scene is queued after it.
    	if (plateformTempo == 0) 
    		stringToPush = "gui_ingame 1";
    	else if (plateformTempo == 3) 
    		stringToPush = "gui_ingame Ipad";
    	else
    		stringToPush = "gui_ingame 2";

    	Debug.Log("stringToPush = " + stringToPush);
    	scene_manager_script.queue.Push(stringToPush); 
    	scene_manager_script.queue.Push("scene_" + scene_manager_script.track);
    	scene_manager_script.loadQueue();

    	// Waits a fixed 5 seconds first, then polls every half second until the scene manager's
    	// load queue is empty.
    	yield return new WaitForSeconds (5);
    	
    	while (scene_manager_script.queue.length > 0) { 	
    		 yield return new WaitForSeconds(0.5f);	
    	}	
    	
    	scene_manager_script.stopZik();
    	// Sets the fade panel fully opaque before loading is hidden, ready for each preview
    	// point's fade from black.
    	setFade(1);
    	scene_manager_script.loadingOff();
    			
    	previewPoint[] points = trackPreview.previewPointsArray;
    	
    	if (points.Length > 0) {
			// Each point moves the camera from startPos to endPos over processTime seconds while
			// it looks at targetPoint; t runs from 0 to 1, so at half of processTime the camera is
			// halfway along.
			foreach (previewPoint p in points) {
				if (endPreview) { break; }
				
				mainCamera.transform.position = p.startPos.transform.position;
				
				float startTime = Time.time;
    			float endTime = startTime + p.processTime;
    			
    			StartCoroutine(fadeOut());
    			
    			while (Time.time < endTime)  {
    				
    				if (!endPreview) {
    					if (Input.touchCount > 0 ||Input.anyKey) {
							endPreview = true;
							break;
						}
		    			float t = (Time.time - startTime) / p.processTime;
		    			mainCamera.transform.position = Vector3.Lerp(p.startPos.transform.position, p.endPos.transform.position, t);
		    			mainCamera.transform.LookAt(p.targetPoint.transform);
		    		}
		    			
					// Once the preview is skipped the loop still yields until the current point's
					// endTime, so the skip takes effect at that point's end.
					yield return null;
				}
    		}
    	}
    	
    	
    	this.soundStart1.volume = scene_manager_script.volumeFx * scene_manager_script.volumeGeneral;
    	this.soundStart2.volume = scene_manager_script.volumeFx * scene_manager_script.volumeGeneral;
    	
    	// Fades to black before spawning trucks and setting up the camera so the change is hidden.
    	yield return StartCoroutine(fadeIn());
    	
    	initTrucks();
    	// Must run after initTrucks, which sets playerTexture.
    	setTextureBias();
		soundsArray = FindObjectsOfType(typeof( AudioSource)) as AudioSource[];
		
    	initCamera();
    	GameObject.Find("UIManager").GetComponent<UIManager>().enabled = true;
    	GameObject guiInput = GameObject.Find("GUI_inputs");
    	gui_script guiInputScript = guiInput.GetComponent<gui_script>();
    	
    	guiInputScript.hideCache();
    	        
        // This statement will prevent the method from being executed until all racks are updated
        loaded = true;
        // Starts the countdown before the final fade out; raceInit is cleared initRaceDelay
        // seconds after that fade finishes.
        StartCoroutine(startSounds());
        
        gui_script.camExt  = true;
        
        yield return StartCoroutine(fadeOut());
        
        scene_manager_script.playZik2();

        GameObject.FindWithTag("guiCam").GetComponent<Camera>().enabled = true;
        GameObject.FindWithTag("guiCamSN").GetComponent<Camera>().enabled = true;
        
        yield return new WaitForSeconds(initRaceDelay);
       
        raceInit = false;   

    }
    
    /// <summary>
    /// Brings up the pause menu when the application is paused during the race, unless it is
    /// already paused.
    /// </summary>
    public void OnApplicationPause(){
    	if(!pause_bool && !raceInit)
    		gui_script.pauseBt_S();
    } 
    
    public void Update()
    {
    	
    	if (Application.platform == RuntimePlatform.Android) {
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
            	gui_script.pauseBt_S();            
        }
        
    	if (pause_bool != pauseTemp) {
    		if (pause_bool) pauseOn();
    		else pauseOff();
    		pauseTemp = pause_bool;
    	}
		
    	// With lapMax 3 the race ends when lapNum reaches 4; mode 1 never ends this way, though
    	// the debug flag ends any mode.
    	if (lapNum == lapMax + 1 && scene_manager_script.gameMode != 1 || SN_DebugEndRace)
    	{
    		if(SN_DebugEndRace)
    			scene_manager_script.pos = 2;
    		GameObject guiInput = GameObject.Find("GUI_inputs");
    		guiInput.GetComponent<gui_script>().startEnd();
    		int plateformTempo = scene_manager_script.plateforme;
    		// The results scene opens 8 seconds later, chosen by the same platform codes as in
    		// Start.
    		if (plateformTempo == 0) Invoke ("gotoMenuFin1", 8.0f);
    		else if (plateformTempo ==3 ) Invoke ("gotoMenuFinIpad", 8.0f);
    		else Invoke ("gotoMenuFin2", 8.0f);
    		
    		if(SN_DebugEndRace)
    			scene_manager_script.pos = 2;
    			
    		SN_DebugEndRace = false;
    	}
    	
    	// A start time of 0 means that timer is not running, so it keeps its last value.
    	if (initTime != 0) timer = Time.time - initTime;
    	if (initLapTime != 0) lapTimer = Time.time - initLapTime;

    }
    
    public void LateUpdate() 
    {   
    	// Wait until all frames are updated to call Vehicle scripts before updating ranks
        if (loaded && withOpposant) computeRanks();
    }
    
    public IEnumerator startSounds () {
    	// With the default initRaceDelay of 7 the first beep plays at 4 seconds, more beeps at 5
    	// and 6, the second sound at 7, and the panel makes its last move at 8.
    	panelM.reset();
    	
    	yield return new WaitForSeconds (initRaceDelay - 3);
    	soundStart1.Play();
    	panelM.MoveForward();
    	yield return new WaitForSeconds (1);
    	soundStart1.Play();
    	panelM.MoveForward();
    	yield return new WaitForSeconds (1);
    	soundStart1.Play();
    	panelM.MoveForward();
    	yield return new WaitForSeconds (1);
    	soundStart2.Play();
    	panelM.MoveForward();
    	yield return new WaitForSeconds (1);
    	panelM.MoveForward();
    }
    
    public void startTimer () 
    {
    	initTime = Time.time;
    }
    
    public void startLapTimer () 
    {
    	initLapTime = Time.time;
    }

    public void stopLapTimer () 
    {
    	// Lap 0 stores nothing; laps 1 to 3 store the running lap time before it is reset.
    	switch (lapNum) { 
	    	case 0: break; 
	    	case 1: lap1 = lapTimer; break;
	    	case 2: lap2 = lapTimer; break;
	    	case 3: lap3 = lapTimer; break;
    	}
    	
    	initLapTime = 0;
    	lapTimer = 0;
    }
    
    public void initTrucks () 
    {
    	// Mode 1 spawns no opponents; every other mode spawns 5.
    	if (scene_manager_script.gameMode == 1) opposantNumber = 0;
    	else opposantNumber = 5;
    	
    	Transform startPositions = GameObject.FindWithTag("startPosition").GetComponent<Transform>();
    	int i = 1;
    	
    	Array matArray = new Array();
    	int randomNumber;
    	// The player's material is indexed by the chosen truck, and the opponents' colours are
    	// taken from the other materials.
    	Material playerColor = matList[scene_manager_script.truck];
    	
    	
    	// Collects materials from index 1 onward, skipping nulls and the player's colour.
    	for (int t = 1; t < matList.Length; t++) {
    		Material mat = matList[t];
    		if (matList[t] != playerColor && matList[t] != null) matArray.Push(mat);
    	}
   		
   		// Fisher–Yates shuffle, so each opponent gets a different, randomly ordered colour.
   		for (int j = matArray.length - 1; j > 0; j--) {
			randomNumber = Random.Range(0, j + 1);
			Material temp = (Material)matArray[j];
			matArray[j] = matArray[randomNumber];
			matArray[randomNumber] = temp;
		}
		
		for (int o = 0; o < opposants.Length; o++)
			opposants[o].colori = (Material)matArray[o];

    	// Start positions are the children of the startPosition object; the first opposantNumber
    	// get AI trucks and the next gets the player, after which the loop stops.
    	foreach (Transform st in startPositions) {
    		
    		truckClass truckClassTemp = new truckClass();
			truckArray[i - 1] = truckClassTemp;
			
    		if (i <= opposantNumber) { 	
				// Trucks spawn half a unit above their start marker.
				GameObject tru = (GameObject)Instantiate(iaTruck, st.position + new Vector3(0, 0.5f, 0), st.rotation);
				
				// temp difficulty :
				if (scene_manager_script.diff == 1) 
					tru.GetComponent<vehicleia>().difficulty = 3;
				
				else if (scene_manager_script.diff == 2)
					tru.GetComponent<vehicleia>().difficulty = Mathf.RoundToInt(Random.Range(2.0f,3.1f));
				
				else if (scene_manager_script.diff == 3)
					tru.GetComponent<vehicleia>().difficulty = Mathf.RoundToInt(Random.Range(1.0f,2.1f));
				
	    		// Difficulty 1 always gives 3, difficulty 2 gives 2 or 3, and difficulty 3 gives 1
	    		// or 2 after rounding the random float.
	    		tru.GetComponent<vehicleia>().truckClassReference = truckClassTemp;
	    		truckClassTemp.truck = tru;
	    		truckClassTemp.Name = opposants[i - 1].Name;
	    		tru.transform.Find("body/truck_body").renderer.material  = opposants[i - 1].colori;
	    		tru.transform.Find("body/truck_lp").renderer.material  = opposants[i - 1].colori;
    		} 
    		else {

	    		GameObject tru2 = (GameObject)Instantiate(playerTruck, st.position + new Vector3(0, 0.5f, 0), st.rotation);
	    		tru2.GetComponent<Vehicle>().truckClassReference = truckClassTemp;
	    		player_color = matList[scene_manager_script.truck];

  		 		tru2.transform.Find("truck_body").renderer.material = player_color;
  		 		
  		 		playerTexture = tru2.transform.Find("truck_body").renderer.material.mainTexture;
  		 		
  		 		truckClassTemp.truck = tru2;
	    		truckClassTemp.Name = scene_manager_script.player_name;
    			break;
    			
    		}

    		i += 1;
    	}
    	
    	// The player fills the slot after the opponents, which is the last element when truckArray
    	// has opposantNumber + 1 slots.
    	playerTruckClass = truckArray[truckArray.Length - 1];
    	
    }
    
    public void pauseOn () 
    {
    	pause_bool = true;
      	// Freezes time-based movement; Update still runs, so the pause can be lifted.
      	Time.timeScale = 0;
    	
    	// Before Start has gathered the audio sources there is nothing to pause.
    	if (soundsArray == null ||soundsArray.Length == 0) 
    			return;
    	foreach (AudioSource as_ in soundsArray)
    		if (as_.isPlaying) {
    			as_.Pause();
    			activeSoundsArray.Add(as_);
    		}
    }
       
    public void pauseOff() 
    {
    	pause_bool = false;
    	
    	if (activeSoundsArray != null)
    		foreach (AudioSource as_ in activeSoundsArray)
    			as_.Play();
    	
    	// Restores normal time only after the paused sounds are restarted.
    	activeSoundsArray.Clear();
    	Time.timeScale = 1;
    }
    

	public void initCamera () 
    {
    	cameraManager cam = mainCamera.GetComponent<cameraManager>();
    	cam.enabled = true;
    
    }
    
    
    public void computeRanks () 
    {
    	// If any truck is on the first or last waypoint, ranking is skipped for this frame and the
    	// previous ranks stay.
    	bool edgeCase = false;
    	
    	foreach (truckClass t in truckArray)
    		if (t.curvePoint == 0 || t.curvePoint == waypoints.Length - 1) edgeCase = true;
    	
    	if (!edgeCase) {
	    	Array tempTruckArray = truckArray;
	    	
	    	// Selection sort: each pass picks the leader among the remaining trucks, gives it rank
	    	// k + 1 and removes it. The leader has the highest lap, then the highest curvePoint,
	    	// then the smallest curvePointDist. Example: A lap 2, point 10, dist 5; B lap 2, point
	    	// 10, dist 3; C lap 1, point 40 gives B 1, A 2, C 3.
	    	for (int k = 0; k < truckArray.Length; k++) {
	    	
		    	int max_temp_lap = -1;
		    	int max_temp_curvePoint = -1;
		    	float min_temp_curvePointDist = 1000;
		    	int temp_rank = -1;
		    	truckClass temp_truck_class = null;
		    	
				for (int i = 0; i < tempTruckArray.length; i++) {
					temp_truck_class = (truckClass)tempTruckArray[i];
			    	if(temp_truck_class.lap == max_temp_lap) {
			    		max_temp_lap = temp_truck_class.lap;
			    		if (temp_truck_class.curvePoint > max_temp_curvePoint) {
			    			max_temp_curvePoint = temp_truck_class.curvePoint;
			    			min_temp_curvePointDist = temp_truck_class.curvePointDist;
			    			temp_rank	= i;
			    		} else if(temp_truck_class.curvePoint == max_temp_curvePoint &&
			    						 temp_truck_class.curvePointDist < min_temp_curvePointDist) {
							min_temp_curvePointDist = temp_truck_class.curvePointDist;
							temp_rank = i;
						} 
		    		} else if (temp_truck_class.lap > max_temp_lap) {
		    			max_temp_curvePoint = temp_truck_class.curvePoint;
		    			min_temp_curvePointDist = temp_truck_class.curvePointDist;
		    			temp_rank = i;
		    			max_temp_lap = temp_truck_class.lap;
		    		}
	    		}
	    		truckClass temp_truckClass = (truckClass)tempTruckArray[temp_rank];	    		
	    		temp_truckClass.rank = k  + 1;
	    		tempTruckArray.RemoveAt(temp_rank);
    		}   	  
    		// Publishes the player's rank as the race position.
    		pos = playerTruckClass.rank;
    	}
    	
    	
    }
    
    public void gotoMenuFin1 () {
    	// Hands every truck to the scene manager for the results scene before it loads.
    	foreach (truckClass t in truckArray ) scene_manager_script.truckTab.Push(t);
    	Application.LoadLevel("GUI_fin 1");
    }
    
        public void gotoMenuFin2 () {
    	foreach (truckClass t in truckArray ) scene_manager_script.truckTab.Push(t);
    	Application.LoadLevel("GUI_fin 2");
    }
    
    public void gotoMenuFinIpad () {
    	foreach (truckClass t in truckArray ) scene_manager_script.truckTab.Push(t);
    	Application.LoadLevel("GUI_fin Ipad");
    }
    

    public IEnumerator fadeIn () 
	{
		Rect inset = fadePannel_S.pixelInset;
		inset.width = Screen.width;
		inset.height = Screen.height;
		fadePannel_S.pixelInset = inset;
		Color fadeColor = fadePannel_S.color;
		fadeColor.a = 0;
		fadePannel_S.color = fadeColor;
		fadePannel_S.enabled = true;
		
		float t = 0;

	    while (t < 1) {
	        // At twice the frame time t reaches 1 in about half a second, about 30 frames at 60
	        // fps; the nested Lerp keeps alpha equal to t clamped to 1.
	        t += Time.deltaTime * 2.0f;
	        float interValue = Mathf.Lerp(0.0f, 1.0f, t);
			float lerpValue    = Mathf.Lerp(0.0f, 1.0f, interValue);

	        fadeColor = fadePannel_S.color;
	        fadeColor.a = lerpValue;
	        fadePannel_S.color = fadeColor;
	        yield return null;
	    }
	    // The panel is hidden when the loop ends.
	    fadePannel_S.enabled = false;
    }
    
    public IEnumerator fadeOut () 
	{
		
		Rect inset = fadePannel_S.pixelInset;
		inset.width = Screen.width;
		inset.height = Screen.height;
		fadePannel_S.pixelInset = inset;
		Color fadeColor = fadePannel_S.color;
		fadeColor.a = 1;
		fadePannel_S.color = fadeColor;
		fadePannel_S.enabled = true;
	    float t = 0;
	    while (t < 1) {
	        // Same half-second timing as fadeIn, with alpha going from 1 down to 0.
	        t += Time.deltaTime * 2.0f;
	        float interValue2 = Mathf.Lerp(0.0f, 1.0f, t);
	        float lerpValue    = Mathf.Lerp(1.0f, 0.0f, interValue2);
	        fadeColor = fadePannel_S.color;
	        fadeColor.a = lerpValue;
	        fadePannel_S.color = fadeColor;
	        yield return null;
	    }
	    fadePannel_S.enabled = false;
    }
    
    public void setFade (float v) 
    {
    	Color fadeColor = fadePannel_S.color;
    	fadeColor.a = v;
    	fadePannel_S.color = fadeColor;
    }
    
    public void setTextureBias () 
    {
		textureArray = Resources.FindObjectsOfTypeAll(typeof(Texture2D)) as Texture2D[];
		foreach (Texture2D t in textureArray)
			t.mipMapBias = -1;
			
		playerTexture.mipMapBias = -1;
    
    }
    
    public void Main()
    {
    	truckArray = new truckClass[opposantNumber + 1];
    }
    
}
