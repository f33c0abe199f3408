/*
 * Registers builders for the scenes shown before a race; EngineHost runs a builder when its scene
 * loads, and each one creates GameObjects through Build and fills the fields of the game's scripts
 * with them. Manager also reads the texts file and gives scene_manager its music source and blank
 * clips. Menu builds the name prompt, the race setup pages, the option sliders, ranking panels
 * with row prefabs from Line, a scroller and an inactive ad handler.
 */
using System;
using System.IO;
using UnityEngine;
using static Build;

// The scenes before the race, wired as the editor would: logo, scene_preload, scene_manager and the menu.
public static class MenuScenes
{
	/// <summary>
	/// Only maps names to builders; nothing is built until EngineHost loads the scene, and the menu
	/// scene's name comes from SN_Constants.
	/// </summary>
	public static void Register()
	{
		EngineHost.RegisterScene("logo", Logo);
		EngineHost.RegisterScene("scene_preload", Preload);
		EngineHost.RegisterScene("scene_manager", Manager);
		EngineHost.RegisterScene(SN_Constants.nameOfGUIMenuSceneToUse, Menu);
	}

	static void Logo()
	{
		Add<logo_serious_iphone_script>("logo").logoTexture = Tex("logo", 1024, 512);
		var ad = Add<SN_AdIntermissionHandler>("ad");
		ad.runOnStartHandler = true;
		ad.switchSceneOnAdDisplayEnded = true;
		ad.myCam = ad.gameObject.AddComponent<Camera>();
		ad.Design = new GUIStyle();
	}

	static void Preload()
	{
		Add<Camera>("preloadCam");
		var p = Add<preload_script>("preload");
		p.loading_S = Loading("loading", null);
		p.textureMini = Tex("loadingMini", 480, 320);
	}

	static void Manager()
	{
		// Both loading cameras and the loading screen are made children of scene_manager.
		var m = Add<scene_manager_script>("scene_manager");
		m.loading_guiCam = Add<Camera>("loadingCam1", m.gameObject);
		m.loading_guiCam2 = Add<Camera>("loadingCam2", m.gameObject);
		m.loading_S = Loading("loadingScreen", m.gameObject);
		m.textureMini = Tex("loadingMini", 480, 320);
		// texts.xml is read from the running program's directory; File.ReadAllText throws if it is
		// absent, so this scene cannot be built without it.
		string file = Path.Combine(AppContext.BaseDirectory, "texts.xml");
		m.texte = new TextAsset(File.ReadAllText(file)) { name = "texts" };
		m.musiqueSource = m.gameObject.AddComponent<AudioSource>();
		m.zik1 = new AudioClip { name = "zik1" };
		m.zik2 = new AudioClip { name = "zik2" };
	}

	static void Menu()
	{
		// Kept in a local so the ad handler built last can be given this camera.
		var menuCam = Add<Camera>("menuCam");
		var g = Add<GUI_functions_script>("GUI_functions");
		g.musiqueSource = Add<AudioSource>("menuSource");

		g.menuName = Obj("menuName");
		Text("namePrompt", g.menuName, "Enter your name");
		g.textFld = Add<UITextField>("nameField", g.menuName);
		g.panelToHide = new[] { Obj("nameBack") };
		g.menuBase = Obj("menuBase");
		g.msg = Text("msg", g.menuBase, "");
		g.SPT_truck = Add<PackedSprite>("SPT_truck").gameObject;
		g.SPT_truck.AddComponent<guiTruck>();

		var race = Obj("race");
		var modes = Obj("modeSelection", race);
		g.tab1 = Add<UIPanelTab>("tab1", modes);
		g.tab2 = Add<UIPanelTab>("tab2", modes);
		g.tab3 = Add<UIPanelTab>("tab3", modes);
		g.trackPage = Text("trackPage", race, "Choose a track").gameObject;
		g.trackSelection = Text("trackSelection", race, "Track 1 | Track 2 | Track 3").gameObject;
		g.raceTab1 = Add<UIPanelTab>("raceTab1", g.trackSelection);
		g.raceTab2 = Add<UIPanelTab>("raceTab2", g.trackSelection);
		g.raceTab3 = Add<UIPanelTab>("raceTab3", g.trackSelection);
		g.diffSelection = Text("diffSelection", race, "Easy | Medium | Hard").gameObject;
		g.truckPage = Text("truckPage", race, "Choose a truck").gameObject;
		g.truckTab1 = Add<UIPanelTab>("truckTab1", g.truckPage);
		g.truckTab2 = Add<UIPanelTab>("truckTab2", g.truckPage);
		g.truckSelection = Obj("truckSelection", race);
		g.truchChoicePositionReferentiel = Obj("carousel", g.truckSelection).transform;
		g.truckChoices = new UIPanelTab[6];
		// Six truck choices under the carousel, 3.5156 apart along x: choice 1 at x 0, choice 6 at
		// 17.578, all at z 5.
		for (int i = 0; i < 6; i++)
		{
			g.truckChoices[i] = Add<UIPanelTab>("truckChoice" + (i + 1), g.truchChoicePositionReferentiel.gameObject);
			g.truckChoices[i].transform.localPosition = new Vector3(3.5156f * i, 0, 5);
		}
		g.truckChoicesArrowLeft = new[] { Add<UIButton>("arrowLeft", g.truckSelection) };
		g.truckChoicesArrowRight = new[] { Add<UIButton>("arrowRight", g.truckSelection) };
		g.startPage = Text("startPage", race, "Start").gameObject;
		g.panelVide1 = Obj("panelVide1", race);
		g.panelVide2 = Obj("panelVide2", race);
		g.panelVide3 = Obj("panelVide3", race);
		// These pages start inactive along with their children, leaving the mode tabs as the
		// active part of race.
		foreach (var page in new[] { g.trackPage, g.trackSelection, g.diffSelection, g.truckPage, g.truckSelection, g.startPage })
			page.SetActiveRecursively(false);

		var options = Obj("options");
		g.slider1 = Add<EZGUIUISlider>("slider1", options);
		g.slider2 = Add<EZGUIUISlider>("slider2", options);
		g.slider3 = Add<EZGUIUISlider>("slider3", options);
		g.slider4 = Add<EZGUIUISlider>("slider4", options);

		g.wizard = Add<UIPanelManager>("wizard");
		g.panel1 = Add<UIPanelBase>("rankPanel1", g.wizard.gameObject);
		g.panel2 = Add<UIPanelBase>("rankPanel2", g.wizard.gameObject);
		g.panel3 = Add<UIPanelBase>("rankPanel3", g.wizard.gameObject);
		// Panels go in as 1, 2, 3, and only panel1 is left active below.
		g.wizard.panels.AddRange(new[] { g.panel1, g.panel2, g.panel3 });
		g.list1 = Add<UIScrollList>("list1", g.panel1.gameObject);
		g.list2 = Add<UIScrollList>("list2", g.panel2.gameObject);
		g.list3 = Add<UIScrollList>("list3", g.panel3.gameObject);
		g.classementPanelToHide = new[] { g.panel2.gameObject, g.panel3.gameObject };
		g.panel2.gameObject.SetActiveRecursively(false);
		g.panel3.gameObject.SetActiveRecursively(false);
		g.msgLoading = Text("msgLoading", null, "");
		// Three row prefabs of the same shape, each made by Line.
		g.line_prefab = Line("line");
		g.line_prefabSmall = Line("lineSmall");
		g.line_prefabIPad = Line("lineIPad");

		var scroll = Add<scroll_script>("scroller");
		scroll.spt1 = Add<PackedSprite>("scroll1", scroll.gameObject).gameObject;
		scroll.spt2 = Add<PackedSprite>("scroll2", scroll.gameObject).gameObject;
		scroll.spt3 = Add<PackedSprite>("scroll3", scroll.gameObject).gameObject;
		// The second and third sprites sit at x 1000 and 2000, all three at y 600 and z 10.
		scroll.posX_2 = 1000;
		scroll.posX_3 = 2000;
		scroll.posY_1 = scroll.posY_2 = scroll.posY_3 = 600;
		scroll.posZ_1 = scroll.posZ_2 = scroll.posZ_3 = 10;
		scroll.move = 500;
		scroll.delayer = 0.03f;
		Add<dummyOpenAndCloseKeyboard>("keyboard");

		// Built last and left inactive with its camera disabled, unlike the logo scene's handler,
		// which is set to run on start.
		var ad = Add<SN_AdIntermissionHandler>("adHandler");
		ad.myCam = Add<Camera>("adCam");
		ad.myCam.enabled = false;
		ad.camToDisableOnAdDisplayAndEnableOnAdDisplayDone = menuCam;
		ad.Design = new GUIStyle();
		ad.gameObject.active = false;
	}

	// A ranking row: rank, name and time texts; kept out of the scene as a prefab.
	static GameObject Line(string name)
	{
		// The three texts are children of the row, so they belong to the object passed to
		// MakePrefab.
		var row = Add<prefab_ligne_script>(name);
		row.playerRank = Text("rank", row.gameObject, "");
		row.playerName = Text("name", row.gameObject, "");
		row.playerTime = Text("time", row.gameObject, "");
		EngineHost.MakePrefab(row.gameObject);
		return row.gameObject;
	}

	static GUITexture Loading(string name, GameObject parent)
	{
		// A 1024 x 768 texture named like the object itself.
		var t = Add<GUITexture>(name, parent);
		t.texture = Tex(name, 1024, 768);
		return t;
	}
}
