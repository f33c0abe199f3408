/*
 * Registers builders for the race scenes and builds each when EngineHost loads it. GameManager
 * makes the player and opponent truck prefabs with Truck, the main camera with its three camera
 * scripts switched off, the start countdown and one material per colour. Track lays everything out
 * on one circle through Place, so waypoints, checkpoints, preview points and start places share
 * its radius and driving direction. Hud and Results build the in-race and finishing screens, while
 * Paint and Sound give objects blank materials and clips named after them.
 */
using System.Linq;
using UnityEngine;
using static Build;

// The race scenes, wired as the editor would: game_manager (with the truck prefabs), the HUD "gui_ingame Ipad"
// (or "2"), the tracks scene_1..scene_3 and the results "GUI_fin Ipad" (or "2"). Art and sound are blank placeholders.
// The race commands are in RaceCommands.cs.
public static partial class RaceScenes
{
	/// <summary>
	/// One opponent per name, five in all, matching opposantNumber below.
	/// </summary>
	static readonly string[] Names = { "Max", "Lena", "Hugo", "Zoe", "Ivan" };
	/// <summary>
	/// Nine colours, each turned into a material of the same name.
	/// </summary>
	static readonly string[] Colours = { "grey", "red", "blue", "green", "yellow", "orange", "purple", "white", "black" };

	public static void Register()
	{
		EngineHost.RegisterScene("game_manager", GameManager);
		// plateforme 3 (a phone or tablet) loads the "Ipad" scenes, 2 (the web player) the "2" ones.
		foreach (string platform in new[] { "Ipad", "2" })
		{
			// Both platform names get the same builders, so the two variants are identical here.
			EngineHost.RegisterScene("gui_ingame " + platform, Hud);
			EngineHost.RegisterScene("GUI_fin " + platform, Results);
		}
		for (int n = 1; n <= 3; n++)
		{
			// Copied on each pass: the lambdas run later, and capturing n itself would give every
			// track the loop's final value 4.
			int track = n;
			EngineHost.RegisterScene("scene_" + track, () => Track(track));
		}
	}

	static void GameManager()
	{
		var gm = Add<game_manager_script>("game_manager");
		gm.fadePannel_S = Add<GUITexture>("fade");
		gm.fadePannel_S.texture = Tex("fade");
		gm.playerTruck = Truck("playerTruck", false);
		gm.iaTruck = Truck("iaTruck", true);
		gm.mainCamera = Add<Camera>("mainCamera");
		GameObject cam = gm.mainCamera.gameObject;
		// All three camera scripts start disabled; the race command reports which of SmoothFollow
		// and internalCam is enabled.
		cam.AddComponent<cameraManager>().enabled = false;
		var follow = cam.AddComponent<SmoothFollow>();
		follow.ypos = new Vector3(0, 1, 0);
		follow.enabled = false;
		var inside = cam.AddComponent<internalCam>();
		inside.relativePosition = new Vector3(0, 1.6f, 0.4f);
		inside.enabled = false;
		gm.soundStart1 = Sound("soundStart1", gm.gameObject);
		gm.soundStart2 = Sound("soundStart2", gm.gameObject);
		gm.opposants = Names.Select(n => new opposant { Name = n }).ToArray();
		var panel = Add<SN_StartCountdown>("countdown");
		panel.myCam = Add<Camera>("countdownCam", panel.gameObject);
		panel.labelGO_3 = Label("label3", panel.gameObject, "3").gameObject;
		panel.labelGO_2 = Label("label2", panel.gameObject, "2").gameObject;
		panel.labelGO_1 = Label("label1", panel.gameObject, "1").gameObject;
		panel.labelGO_Go = Label("labelGo", panel.gameObject, "Go").gameObject;
		gm.panelM = panel;
		gm.matList = Colours.Select(c => new Material { name = c, mainTexture = Tex(c) }).ToArray();
		gm.opposantNumber = 5;
		gm.initRaceDelay = 7;
		Add<UIManager>("UIManager").enabled = false;
	}

	// A truck prefab: the player's (tag Player, Vehicle, body "truck_body") or the opponents' (vehicleia,
	// body "body" with "truck_body" and "truck_lp"). Wheels: front left, front right, rear left, rear right.
	public static GameObject Truck(string name, bool ai)
	{
		var root = Obj(name);
		root.AddComponent<Rigidbody>().mass = 1500;
		// Assigning vehicleia to a Vehicle variable means it derives from Vehicle, so the fields
		// set below apply to both kinds.
		Vehicle v = ai ? root.AddComponent<vehicleia>() : root.AddComponent<Vehicle>();
		// The opponent's truck_body sits under body, the player's directly under the root; the
		// race command looks up both paths.
		if (ai)
		{
			v.bodyObj = Obj("body", root);
			Paint("truck_body", v.bodyObj);
			Paint("truck_lp", v.bodyObj);
		}
		else
		{
			// The tag is how Game.Obj("player") and the race command find the player's truck.
			root.tag = "Player";
			v.bodyObj = Paint("truck_body", root);
		}
		v.cockpitObj = Obj("cockpit", root);
		Paint("dashboard", v.cockpitObj);
		var wheel = Obj("steering_wheel", v.cockpitObj);
		wheel.AddComponent<Animation>().AddClip(new AnimationClip { name = "steer" }, "steer");
		wheel.AddComponent<anim>();
		Transform[] wheels = new Transform[4];
		string[] wheelNames = { "wheel_FL", "wheel_FR", "wheel_RL", "wheel_RR" };
		// Even i is left (x -1) and i below 2 is front (z 2): wheel_FL lands at (-1, 0.5, 2),
		// wheel_RR at (1, 0.5, -2).
		for (int i = 0; i < 4; i++)
		{
			var w = Paint(wheelNames[i], root);
			w.renderer.bounds = new Bounds(Vector3.zero, new Vector3(0.4f, 1, 1));
			w.transform.localPosition = new Vector3(i % 2 == 0 ? -1 : 1, 0.5f, i < 2 ? 2 : -2);
			wheels[i] = w.transform;
		}
		v.frontWheels = new[] { wheels[0], wheels[1] };
		v.rearWheels = new[] { wheels[2], wheels[3] };
		v.gearArray = new[] { 4f, 3f, 2.2f, 1.6f, 1.2f };
		v.steeringreduction = 60;
		v.brakeObject = Paint("brake_light", root);
		v.partL = Add<ParticleEmitter>("brake_particles_L", root).gameObject;
		v.partR = Add<ParticleEmitter>("brake_particles_R", root).gameObject;
		// Engine sounds loop and start at once only on the player's truck; the opponent's are
		// built silent.
		v.engineIdleSrc = Sound("engineIdle", root, !ai);
		v.engineLowOnSrc = Sound("engineLowOn", root, !ai);
		v.engineHighOnSrc = Sound("engineHighOn", root, !ai);
		v.engineLowOffSrc = Sound("engineLowOff", root, !ai);
		v.chocLow = Sound("chocLow", root);
		v.chocHigh = Sound("chocHigh", root);
		v.chocFX = Obj("chocFX", root);
		v.centerOfMassObj = Obj("centerOfMass", root).transform;
		v.centerOfMassObj.localPosition = new Vector3(0, -0.5f, 0);
		EngineHost.MakePrefab(root);
		return root;
	}

	static void Hud()
	{
		// GUI_inputs is the name the race command looks up, and it receives the pedal messages.
		var g = Add<gui_script>("GUI_inputs");
		g.gameObject.AddComponent<InputManagerIphone>();
		var hud = Obj("SN_ingame_gui");
		g.SN_ingame_gui = hud;
		g.SN_textfield = Label("speed", hud, "0");
		g.SN_textfieldTotalT = Label("totalTime", hud, "");
		g.SN_textfieldLapT = Label("lapTime", hud, "");
		g.SN_LapNum = Label("lapNum", hud, "");
		g.SN_lapMax = Label("lapMax", hud, "");
		g.SN_posText = Label("pos", hud, "");
		g.SN_posMax = Label("posMax", hud, "");
		var gauge = Add<PackedSprite>("speedGauge", hud);
		// The race command reads the gauge's clip position from the animation under this name.
		gauge.animations.Add(new UVAnimation { name = "AnimationSpeed" });
		g.pack = gauge.gameObject;
		g.menu = Obj("menu", hud);
		Add<UIButton>("pauseButton", g.menu);
		Add<UIButton>("viewButton", g.menu);
		// The accelerate pad spans x 824 to 1024, the brake pad 0 to 200.
		Pedal("pedalAccelerate", hud, g.gameObject, "accelerate", 824);
		Pedal("pedalBrake", hud, g.gameObject, "brake", 0);
		g.pauseMenu = Obj("pauseMenu");
		Label("title", g.pauseMenu, "PAUSE");
		foreach (string b in new[] { "resume", "restart", "exit" }) Add<UIButton>(b, g.pauseMenu);
		g.LBL = Obj("LBL");
		g.Name = Label("Name", g.LBL, "");
		g.rank = Label("rank", g.LBL, "");
		g.SN_RatingListBg = Obj("SN_RatingListBg");
		g.med1 = Label("medal1", null, "gold medal").gameObject;
		g.med2 = Label("medal2", null, "silver medal").gameObject;
		g.med3 = Label("medal3", null, "bronze medal").gameObject;
		g.loadingScreen = Add<GUITexture>("loadingScreen").gameObject;
		g.loadingScreen.guiTexture.texture = Tex("loading");
		g.loadingScreen.active = false;
		g.cache = Add<GUITexture>("cache").gameObject;
		// Each camera is named and tagged with the same string and starts disabled.
		foreach (string tag in new[] { "guiCam", "guiCamSN" })
		{
			var cam = Add<Camera>(tag);
			cam.enabled = false;
			cam.gameObject.tag = tag;
		}
	}

	// An on-screen pad 200 x 250 pixels at the bottom of the screen, from x; while a finger is on it the
	// handler sends the message to GUI_inputs.
	static void Pedal(string name, GameObject parent, GameObject receiver, string message, float x)
	{
		// The boundary becomes the rectangle from (x, 0) to (x + 200, 250), and the press handler
		// points back at its pad.
		var pad = Add<SN_JoystickNGUIVersion>(name, parent);
		pad.boundary.min = new Vector2(x, 0);
		pad.boundary.max = new Vector2(x + 200, 250);
		var handler = pad.gameObject.AddComponent<SN_Joystick_pressHandler>();
		handler.touchPad = pad;
		handler.eventReceiver = receiver;
		handler.functionName = message;
	}

	// A round track of radius 60 + 20 n: 24 waypoints every 15 degrees, driven clockwise seen from above
	// from waypoint 0 on the start line (cp0) at 60 degrees; cp1 at 180, cp2 at 270; the six start points
	// from 36 down to 21 degrees, behind the line on waypoints 22 and 21, off waypoints 0 and 23.
	public static void Track(int n)
	{
		// Radius 80, 100 and 120 for tracks 1, 2 and 3.
		float radius = 60 + 20 * n;
		var path = Add<m>("waypoints").gameObject;
		// wp k stands at 60 + 15 k degrees: wp0 at 60 and wp23 at 405, that is 45, closing the
		// circle.
		for (int k = 0; k < 24; k++) Place(Obj("wp" + k, path).transform, 60 + k * 15, radius);
		var feeder = Add<feeder_checkpoint_script>("checkpoints").gameObject;
		float[] at = { 60, 180, 270 };
		for (int c = 0; c < 3; c++)
		{
			var box = Add<BoxCollider>("cp" + c, feeder);
			box.isTrigger = true;
			// Facing along the track, the box's 4-unit depth lies along the driving direction and
			// its 30-unit width across it.
			box.size = new Vector3(30, 10, 4);
			Place(box.transform, at[c], radius);
		}
		var preview = Add<trackPreview>("trackPreview");
		preview.previewArray = new previewPoint[3];
		for (int p = 0; p < 3; p++)
		{
			var point = new previewPoint { processTime = 2 };
			point.startPos = Obj("preview" + p + "_start", preview.gameObject);
			point.endPos = Obj("preview" + p + "_end", preview.gameObject);
			point.targetPoint = Obj("preview" + p + "_target", preview.gameObject);
			// Each preview covers a third of the circle: for p = 1 it goes from 120 to 180 degrees
			// at radius + 30 and height 20, with its target on the track at 150.
			Place(point.startPos.transform, p * 120, radius + 30, 20);
			Place(point.endPos.transform, p * 120 + 60, radius + 30, 20);
			Place(point.targetPoint.transform, p * 120 + 30, radius);
			preview.previewArray[p] = point;
		}
		var start = Obj("startPositions");
		start.tag = "startPosition";
		// Start s is at 36 - 3 s degrees, even s 4 inside the radius and odd s 4 outside: start1
		// at 36 inside, start6 at 21 outside.
		for (int s = 0; s < 6; s++) Place(Obj("start" + (s + 1), start).transform, 36 - 3 * s, radius + (s % 2 == 0 ? -4 : 4));
		Add<Skidmarks>("skidmarks").gameObject.tag = "skidmark";
		// The two grounds differ only in friction, which is how the wheels command picks one, so
		// the two values must stay distinct.
		Ground("ground", 0.6f);
		Ground("road", 0.25f);
		var tv = Add<Camera>("tvCamera");
		tv.enabled = false;
		tv.transform.position = new Vector3(0, 30, 0);
		// The TV camera starts off, 30 above the centre, with SmoothLookAt aimed at cp0.
		tv.gameObject.AddComponent<SmoothLookAt>().target = feeder.transform.Find("cp0");
	}

	static void Ground(string name, float friction)
	{
		// A 400 x 400 box one unit thick centred at y -0.5, so its top is at y 0; static and
		// dynamic friction are equal.
		var box = Add<BoxCollider>(name);
		box.size = new Vector3(400, 1, 400);
		box.transform.position = new Vector3(0, -0.5f, 0);
		box.material = new PhysicMaterial { name = name, dynamicFriction = friction, staticFriction = friction };
	}

	// Puts t on the circle of that radius at that angle (degrees), facing the way the track is driven.
	static void Place(Transform t, float degrees, float radius, float height = 0)
	{
		// Angle 0 is +z and 90 is +x: at 90 degrees and radius 80 the point is (80, h, 0), and yaw
		// 180 points along -z, towards the next larger angle.
		float a = degrees * Mathf.Deg2Rad;
		t.position = new Vector3(radius * Mathf.Sin(a), height, radius * Mathf.Cos(a));
		t.eulerAngles = new Vector3(0, 90 + degrees, 0);
	}

	static void Results()
	{
		var f = Add<GUI_fin_functions_script>("GUI_fin");
		f.musiqueSource = Sound("finMusic", f.gameObject);
		Add<Camera>("finCam");
		f.msg = Add<SpriteText>("msg");
		f.trackNum = Label("trackNum", null, "");
		f.menuClassement = Obj("menuClassement");
		Label("title", f.menuClassement, "Results");
		foreach (string b in new[] { "home", "restart", "next", "submit" }) Add<UIButton>(b, f.menuClassement);
		f.menuChampionnat = Obj("menuChampionnat");
		Label("title", f.menuChampionnat, "Championship");
		foreach (string b in new[] { "home", "restart", "next2" }) Add<UIButton>(b, f.menuChampionnat);
		f.menuMail = Obj("menuMail");
		f.txtFld = Add<UIInput>("mailField", f.menuMail);
		Add<UIButton>("validMail", f.menuMail);
		f.log = Label("log", null, "");
		var table = Obj("table");
		f.tabSel = new GameObject[6];
		// Three labels per row: row r uses msgTab 3r to 3r + 2, so row2 holds 3, 4 and 5.
		f.msgTab = new UILabel[18];
		for (int r = 0; r < 6; r++)
		{
			var row = Obj("row" + (r + 1), table);
			f.tabSel[r] = Label("sel", row, "*").gameObject;
			f.msgTab[3 * r] = Label("name", row, "");
			f.msgTab[3 * r + 1] = Label("col2", row, "");
			f.msgTab[3 * r + 2] = Label("col3", row, "");
		}
		// Six values, highest first, as many as there are rows in the table.
		f.rewardTab = new[] { 10, 8, 6, 4, 2, 1 };
	}

	static GameObject Paint(string name, GameObject parent)
	{
		// Each painted object gets its own material named after it.
		var r = Add<Renderer>(name, parent);
		r.material = new Material { name = name };
		return r.gameObject;
	}

	// A sound with a blank clip; a looped one plays from the start (the engine sounds of the player's truck).
	static AudioSource Sound(string name, GameObject parent, bool looped = false)
	{
		// Only looped sounds are started here; the others are left stopped.
		var s = Add<AudioSource>(name, parent);
		s.clip = new AudioClip { name = name };
		s.loop = looped;
		if (looped) s.Play();
		return s;
	}
}
