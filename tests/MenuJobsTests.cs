using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static HostRun;

// Jobs 1, 3, 4, 6, 7 and 18 from the start, as the player runs them; then the race wizard's rules.
public class MenuJobsTests
{
	const string Menu = "wait 3\n";

	[Fact]
	public void Job1_LaunchGoesFromTheLogoToTheMenuWithMusicOfflineAndWithNoAdServer()
	{
		// The dump 0.03 s in catches the logo frame, and the dump 3 s later must show the menu
		// scenes and music.
		string offline = Run("offline\nwait 0.03\ndump\nwait 3\ndump\n");
		Assert.Contains("drawn DrawTexture logo 1024x512 at 0,128", offline);
		Assert.Contains("scenes: GUI_menu Ipad", offline);
		Assert.Contains("sound scene_manager zik1 volume 0.25", offline);

		// Online with no server answering, the menu and its music must still come up the same way.
		string online = Run(Menu + "dump\n");
		Assert.Contains("scenes: GUI_menu Ipad", online);
		Assert.Contains("sound scene_manager zik1 volume 0.25", online);
	}

	[Fact]
	public void Job3_TheNameIsAskedOnceThenTheGreetingComesOnEveryLaunch()
	{
		// Both runs share this prefs file, so the name typed in the first run decides that the
		// second run greets instead of asking.
		string prefs = Path.GetTempFileName();
		// Pressing validName before any name is typed must leave the prompt up. The second dump
		// comes after a name is typed and accepted.
		string first = Run(Menu + "press GUI_functions validName\ndump\ntype nameField Bob\npress GUI_functions validName\ndump\n", prefs);
		string asked = After(first, "dump"), greeted = After(first, "dump", 1);
		Assert.Contains("text menuName/namePrompt: Enter your name", asked);
		Assert.DoesNotContain("Welcome", asked);
		Assert.Contains("text menuBase/msg: Welcome - Bob", greeted);
		Assert.DoesNotContain("namePrompt", greeted);

		string second = Run(Menu + "dump\n", prefs);
		Assert.Contains("text menuBase/msg: Welcome - Bob", second);
		Assert.DoesNotContain("namePrompt", second);
	}

	[Fact]
	public void Job4_OptionsSetTheMusicVolumeAndComeBackOnTheNextLaunch()
	{
		string prefs = Path.GetTempFileName();
		// Slider 0.8 then the scene_manager setters. The two dumps expect music played at 0.4 and
		// then 0.2, which are not the raw settings, and 'options' prints the four stored values in
		// order.
		string first = Run(Menu + "press GUI_functions togOpt\nslide slider1 0.8\npress GUI_functions updateSlider1\nwait 0.1\ndump\n"
			+ "press scene_manager SN_setVolumeMusique 0.25\npress scene_manager SN_setVolumeFx 0.3\npress scene_manager SN_setSensitivity 0.7\nwait 0.1\ndump\noptions\n", prefs);
		Assert.Contains("sound scene_manager zik1 volume 0.4", first);
		Assert.Contains("sound scene_manager zik1 volume 0.2", first);
		Assert.Contains("options 0.8 0.25 0.3 0.7", first);

		// A new process on the same prefs file must restore both the playing volume and the four
		// options without setting them again.
		string second = Run(Menu + "dump\npress GUI_functions togOpt\noptions\n", prefs);
		Assert.Contains("sound scene_manager zik1 volume 0.2", second);
		Assert.Contains("options 0.8 0.25 0.3 0.7", second);
	}

	[Fact]
	public void Job6_CreditsHideTheTruckAndTheLinksOpen()
	{
		// The first dump is taken with the credits open and the second after togCred closes them.
		// Each of the five links must print its OpenURL line.
		string run = Run(Menu + "press GUI_functions togCred\ndump\npress GUI_functions link1\npress GUI_functions link2\npress GUI_functions link3\n"
			+ "press GUI_functions link4\npress GUI_functions link5\npress GUI_functions togCred\ndump\n");
		Assert.DoesNotContain("sprite SPT_truck", After(run, "dump"));
		Assert.Contains("sprite SPT_truck", After(run, "dump", 1));
		foreach (string url in new[] { "http://corporate.truckmaker.example", "http://www.gamestudio.example", "http://www.truckmaker.example",
			"http://racing.truckmaker.example", "itms-apps://ax.search.itunes.apple.com/" })
			Assert.Contains("OpenURL " + url, run);
	}

	[Fact]
	public void Job7_RaceSetUpEndsWithTheGameSceneAndTheChoicesSet()
	{
		// The scene_manager setters are first called directly and printed by 'settings'. The
		// wizard is then walked by its buttons, and the final 'settings' must show the button
		// choices in place of the direct ones.
		string run = Run(Menu + "press scene_manager SN_setInitValues\npress scene_manager SN_setGameMode 3\npress scene_manager SN_setChosenTrack 1\n"
			+ "press scene_manager SN_setChosenDifficulty 2\npress scene_manager SN_setChosenTruck 5\npress scene_manager SN_setPlayerName Ann\npress scene_manager SN_loadingOn\nsettings\ndump\n"
			+ "press GUI_functions togRace\npress GUI_functions trainingSel\ndump\npress GUI_functions championSel\ndump\npress GUI_functions raceSel\npress GUI_functions trackSel2\ndump\n"
			+ "press GUI_functions diffSel3\ndump\npress GUI_functions testRight\npress GUI_functions testRight\npress GUI_functions testLeft\nwhere carousel\n"
			+ "press GUI_functions truckSel4\nsettings\nwait 0.1\n");
		Assert.Contains("settings mode=3 track=1 diff=2 truck=5 player=Ann", run);
		Assert.Contains("camera scene_manager/loadingCam1", run);
		Assert.Contains("text race/trackPage: Choose a track", run);
		Assert.Contains("text race/diffSelection: Easy | Medium | Hard", run);
		// Two steps right and one back leave the carousel one step in.
		Assert.Contains("where carousel pos -3.516", run);
		Assert.Contains("settings mode=2 track=2 diff=3 truck=4", run);
		Assert.Contains("scenes: game_manager", run);
	}

	[Fact]
	public void Job18_TruckRollsWithTiltSpritesWrapKeyboardOpensAndTestingHelperErasesSettings()
	{
		string prefs = Path.GetTempFileName();
		// After 2 s of tilt the truck sprite is rolled to 357 degrees. Entering the name must open
		// and hide the on-screen keyboard. TestingDeletePlayerPrefs erases the prefs, so the next
		// run on the same file has no name.
		string first = Run(Menu + "where scroll1\ntilt 0 0.3 0\nwait 2\nwhere SPT_truck\ntype nameField Bob\npress GUI_functions validName\nspawn TestingDeletePlayerPrefs\nwait 0.1\n", prefs);
		Assert.Contains("where SPT_truck pos 0,0,0 rot 0,0,357", first);
		// Captures the number after 'screen' on scroll1's line, which must be past 1000 pixels.
		Assert.True(int.Parse(Regex.Match(first, @"where scroll1 .* screen (-?\d+)").Groups[1].Value) > 1000);
		Assert.Contains("TouchScreenKeyboard opened", first);
		Assert.Contains("TouchScreenKeyboard hidden", first);
		Assert.Contains("noName", Run(Menu, prefs));

		// Moving every 0.1 s, the sprites still go 500 pixels a second.
		Wizard();
		// With delayer at 0.1 the scroller moves in steps. After one settling frame, 30 frames of
		// 1/30 s make one second, and the range allows up to 100 pixels short of 500.
		var scroll = GameObject.Find("scroller").GetComponent<scroll_script>();
		scroll.delayer = 0.1f;
		EngineHost.Frame(1f / 30);
		// screenPosition is where the sprite's last PositionOnScreen call put it.
		var sprite = scroll.spt1.GetComponent<PackedSprite>();
		float x = sprite.screenPosition.x;
		for (int i = 0; i < 30; i++) EngineHost.Frame(1f / 30);
		Assert.InRange(x - sprite.screenPosition.x, 400, 500);
	}

	/// <summary>
	/// Builds the menu in-process: a new prefs file so no earlier name carries over, a reset
	/// engine, the menu scenes registered and scene_manager loaded, then one frame before
	/// GUI_functions is looked up and the race page opened.
	/// </summary>
	internal static GUI_functions_script Wizard()
	{
		PlayerPrefs.FilePath = Path.GetTempFileName();
		EngineHost.Reset();
		MenuScenes.Register();
		EngineHost.LoadScene("scene_manager");
		EngineHost.Frame(1f / 30);
		var g = GameObject.Find("GUI_functions").GetComponent<GUI_functions_script>();
		g.togRace();
		return g;
	}

	[Fact]
	public void ModeTrackAndTruckPicksSwitchOffWhenPickedAgain()
	{
		// Each pick is a toggle. Picking the same mode, track or truck again puts its static back
		// to 0 and returns to that page.
		var g = Wizard();
		g.raceSel();
		Assert.Equal(2, scene_manager_script.gameMode);
		g.raceSel();
		Assert.Equal(0, scene_manager_script.gameMode);
		Assert.False(g.trackSelection.active);
		g.championSel();
		g.championSel();
		Assert.Equal(0, scene_manager_script.gameMode);
		g.trainingSel();
		g.trackSel1();
		Assert.True(g.truckSelection.active);
		g.trackSel1();
		Assert.Equal(0, scene_manager_script.track);
		Assert.True(g.trackSelection.active);
		Assert.False(g.truckSelection.active);
		g.trackSel3();
		g.truckSel2();
		Assert.Equal(2, scene_manager_script.truck);
		g.truckSel2();
		Assert.Equal(0, scene_manager_script.truck);
		Assert.True(g.truckSelection.active);
	}

	[Fact]
	public void APickedTrackLeadsOnOnlyOnceAModeIsChosen()
	{
		// Without a mode a picked track is stored but opens no next page. After raceSel the next
		// page is difficulty, and after trainingSel it is the truck page.
		var g = Wizard();
		g.trackSel1();
		Assert.Equal(1, scene_manager_script.track);
		Assert.False(g.truckSelection.active || g.diffSelection.active);
		g.raceSel();
		g.trackSel2();
		Assert.True(g.diffSelection.active);
		g.trainingSel();
		g.trackSel3();
		Assert.True(g.truckSelection.active);
	}

	[Fact]
	public void TheTruckCarouselStopsAtItsEndsWithTheArrowThereHidden()
	{
		var g = Wizard();
		// The carousel opens at its first truck, so only the right arrow shows.
		g.diffSel1();
		GameObject left = g.truckChoicesArrowLeft[0].gameObject, right = g.truckChoicesArrowRight[0].gameObject;
		Assert.False(left.active);
		Assert.True(right.active);
		// Seven presses right with the test expecting a stop after five steps: the last two do
		// nothing, leaving x at -3.5156 × 5 = -17.578 with the right arrow hidden.
		for (int i = 0; i < 7; i++) g.testRight();
		Assert.Equal(-3.5156f * 5, g.truchChoicePositionReferentiel.localPosition.x, 3);
		Assert.True(left.active);
		Assert.False(right.active);
		// Seven presses back bring it to its left end at 0, where the left arrow hides again.
		for (int i = 0; i < 7; i++) g.testLeft();
		Assert.Equal(0, g.truchChoicePositionReferentiel.localPosition.x, 3);
		Assert.False(left.active);
	}
}
