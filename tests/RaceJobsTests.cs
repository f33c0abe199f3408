/*
 * Plays races through the host's command line and reads its 'race' and 'dump' blocks, then checks
 * the ranking, sorting and time-format rules by calling the game's classes directly. Value, Number
 * and At pull single fields out of the printed text, so their patterns are tied to the host's
 * 'key=value' and 'x,y,z' print format. The scripted runs are built from HostRun's Pick,
 * SkipToRace, Lap and Finish, so their waits decide when each block is printed. The in-process
 * tests set the game manager's static fields themselves, and those values stay for whatever test
 * runs next.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Array = UnityScript.Lang.Array;
using static HostRun;

// Jobs 8 to 16 from the start, as the player runs them (race commands: host/RaceCommands.cs); then the rules under them.
public class RaceJobsTests
{
	/// <summary>
	/// Takes the first line that starts with the line pattern, then the first ' key=' on that same
	/// line, and returns the value up to whitespace or '/'. For example, 'engineLowOff=0/0.98' with
	/// key engineLowOff gives '0'. With no match the result is empty, and Number then fails to
	/// parse it.
	/// </summary>
	static string Value(string block, string line, string key) => Regex.Match(block, "(?m)^" + line + ".*? " + key + "=([^\\s/]+)").Groups[1].Value;

	/// <summary>
	/// Parses with the invariant culture, so '.' is the decimal mark whatever the machine's locale.
	/// </summary>
	static float Number(string block, string line, string key) => float.Parse(Value(block, line, key), CultureInfo.InvariantCulture);

	/// <summary>
	/// Reads the three numbers after the first match of pattern followed by a space, such as 'rot
	/// 20.556,60,0'. Because pattern is a regex, 'truck5.* at' reaches the last ' at x,y,z' on
	/// truck5's line.
	/// </summary>
	static Vector3 At(string block, string pattern)
	{
		float[] v = Regex.Match(block, pattern + " (-?[\\d.]+),(-?[\\d.]+),(-?[\\d.]+)").Groups.Cast<Group>().Skip(1)
			.Select(g => float.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray();
		return new Vector3(v[0], v[1], v[2]);
	}

	[Fact]
	public void Job8_RaceStartsWithSixNamedTrucksInTheirColoursAfterTheCountdown()
	{
		// The dump 1 s after the pick shows the HUD, and the key pressed 7 s after the pick ends
		// the preview. Of the later dumps, the four one second apart step through the countdown
		// and the fifth comes after it.
		string output = Run(Pick("raceSel") + "wait 1\ndump\nwait 6\nkey Space down\nwait 0.2\nkey Space up\nwait 1\nrace\n"
			+ "wait 4\ndump\nwait 1\ndump\nwait 1\ndump\nwait 1\ndump\nwait 1\ndump\nrace\n");
		Assert.Contains("scenes: game_manager, gui_ingame Ipad, scene_1", output);
		string hud = After(output, "dump");
		Assert.Contains("text SN_ingame_gui/posMax: /6", hud);
		Assert.Contains("text SN_ingame_gui/lapNum: L>0", hud);
		Assert.Contains("text SN_ingame_gui/lapMax: /3", hud);
		// The key ended the preview: the trucks are out 1 s later.
		string trucks = After(output, "race");
		// Truck lines print in truck order: the five opponents, then the player as truck5.
		Assert.Equal(new[] { "Max", "Lena", "Hugo", "Zoe", "Ivan", "Bob" }, Regex.Matches(trucks, "(?m)^truck\\d (\\w+)").Select(m => m.Groups[1].Value));
		// The player's pick, truckSel3, keeps green. The five opponents must each get a different
		// colour that is neither green nor grey.
		Assert.Equal("green", Value(trucks, "truck5", "colour"));
		string[] colours = Enumerable.Range(0, 5).Select(i => Value(trucks, "truck" + i, "colour")).ToArray();
		Assert.Equal(5, colours.Distinct().Count());
		Assert.DoesNotContain("green", colours);
		Assert.DoesNotContain("grey", colours);
		string[] labels = { "label3: 3", "label2: 2", "label1: 1", "labelGo: Go" };
		// Each of dumps 1 to 4 must show exactly one countdown label, in the order 3, 2, 1, Go.
		for (int i = 0; i < 4; i++)
			for (int k = 0; k < 4; k++)
				Assert.Equal(i == k, After(output, "dump", i + 1).Contains("text countdown/" + labels[k]));
		// The start sound and the race music come with Go.
		Assert.Contains("sound game_manager/soundStart2", After(output, "dump", 4));
		Assert.Contains("sound scene_manager zik2", After(output, "dump", 4));
		Assert.DoesNotContain("text countdown/", After(output, "dump", 5));
		// The second race block, after the countdown, must show the start phase over.
		Assert.Contains("raceInit=False", After(output, "race", 1));
	}

	[Fact]
	public void Job9_DrivingTurnsInputIntoTorqueSteeringSoundsMarksAndARightedTruck()
	{
		// Each 'race' block is one step, indexed from 0 by After: keyboard throttle and steering;
		// braking fast, then slow; wheel slip; three contacts; tilt steering; the accelerate
		// button; the on-screen pedal by touch; an overturned truck checked twice; key and pedal
		// together; and reverse from rest.
		string output = Run(Pick("raceSel") + SkipToRace
			+ "axis Vertical 1\naxis Horizontal -1\nwheels player 1 0 0\nspeed player 50 1500\nwait 0.5\nrace\n"
			+ "axis Vertical -1\naxis Horizontal 0\nspeed player 90 12000\nwait 0.5\nrace\nspeed player 50\nwait 0.2\nrace\n"
			+ "axis Vertical 0\nwheels player 1 8 10 0.25\nwait 0.3\nrace\nwheels player 1 0 0\n"
			+ "hit player 30 0\nrace\nhit player 30 8\nrace\nhit player off\nrace\ntilt 0 0.3 0\nwait 0.3\nrace\ntilt 0 0 0\n"
			+ "press GUI_inputs accelerate\nwait 0.04\nrace\nwait 0.1\nrace\ntouch 823 100 1024 251\nwait 0.5\nrace\ntouch 824 0\nwait 0.5\nrace\ntouch 100 100\nwait 0.5\nrace\nrelease\n"
			+ "turn player 0 120 90\nwait 3\nrace\nwait 2.5\nrace\n"
			+ "axis Vertical 1\nwait 0.1\ntouch 900 100\nwait 0.1\naxis Vertical 0\nrelease\nwait 0.5\nrace\naxis Vertical -1\nspeed player 0\nwait 0.2\nrace\n");
		string keyboard = After(output, "race");
		// In block 0, up with left gives positive motor torque, negative steering and first gear.
		Assert.True(Number(keyboard, "truck5", "motor") > 0);
		Assert.True(Number(keyboard, "truck5", "steer") < 0);
		Assert.Equal("1", Value(keyboard, "player", "gear"));
		// The engine sounds' volume/pitch through Mathfx: gear 1 at 1500 rpm is 0.45 of the top rpm, at full throttle.
		Assert.Contains("engineIdle=0.003/0.99 engineLowOn=0.108/0.98 engineHighOn=0.243/0.58 engineLowOff=0/0.98", keyboard);
		string fastBrake = After(output, "race", 1), slowBrake = After(output, "race", 2);
		// Past the top rpm (gear 4 at 12000) the pitches stop at their ends; braking leaves only the off-throttle sound.
		Assert.Contains("engineIdle=0/1.1 engineLowOn=0/1.2 engineHighOn=0/0.8 engineLowOff=0.204/1.2", fastBrake);
		// Block 1, at 90 with the throttle at -1, expects a brake torque of 300.
		Assert.Equal("300", Value(fastBrake, "truck5", "brake"));
		// The brake light is on at both speeds, but the brake particles show only at 90.
		Assert.Contains("brakeLight=True particles=True", fastBrake);
		Assert.Contains("brakeLight=True particles=False", slowBrake);
		// Block 3: the slip given by 'wheels' must leave skid marks.
		Assert.True(Number(After(output, "race", 3), "player", "skidmarks") > 0);
		// Blocks 4 to 6 follow the 'hit' command. 30 with 0 shows no effect and keeps chocLow's
		// off mark, 30 with 8 shows the effect, and 'off' ends it.
		Assert.Contains("chocFX=False", After(output, "race", 4));
		Assert.Contains("chocLow=1/1(off)", After(output, "race", 4));
		Assert.Contains("chocFX=True", After(output, "race", 5));
		Assert.DoesNotContain("chocLow=1/1(off)", After(output, "race", 5));
		Assert.Contains("chocFX=False", After(output, "race", 6)); // the contact ended
		// Block 7: tilting the device by 0.3 must steer the same way the left key does.
		Assert.True(Number(After(output, "race", 7), "truck5", "steer") < 0);
		// The accelerate button gives torque 0.04 s after the press, but none 0.1 s later.
		Assert.True(Number(After(output, "race", 8), "truck5", "motor") > 0);
		Assert.Equal(0f, Number(After(output, "race", 9), "truck5", "motor"));
		Assert.Equal(0f, Number(After(output, "race", 10), "truck5", "motor")); // fingers just off the pedal
		Assert.True(Number(After(output, "race", 11), "truck5", "motor") > 0); // on its corner
		Assert.True(Number(After(output, "race", 12), "truck5", "brake") > 0);
		// Laid on its side (z 90), the truck is still that way 3 s later. By 5.5 s it must be
		// upright with the same heading and at height 1.
		Assert.Contains("rot=0,120,90", After(output, "race", 13));
		Assert.Contains("rot=0,120,0", After(output, "race", 14));
		Assert.Equal(1f, At(After(output, "race", 14), "truck5.* at").y, 3);
		Assert.Equal(0f, Number(After(output, "race", 15), "truck5", "motor")); // key and pedal held together, then both let go
		Assert.True(Number(After(output, "race", 16), "truck5", "motor") < 0); // reversing from a standstill
	}

	[Fact]
	public void Job10_PreviewThenTheCameraFollowsAndTheInsideViewShowsTheCockpit()
	{
		// Times below count from the end of the pick. The camera is read at 5.5 and 7.5 s, and
		// race blocks come at 9.5 and 13 s with no key to skip the preview. Later, the player is
		// put past cp0 and cp1 before the camera views are read and switched with vueBt.
		string output = Run(Pick("raceSel") + "wait 5.5\nwhere mainCamera\nwait 2\nwhere mainCamera\nwait 2\nrace\nwait 3.5\nrace\n"
			+ "wait 9\nplace player checkpoints/cp0\nwait 1\nplace player checkpoints/cp1\nwait 1\nrace\nwhere tvCamera\n"
			+ "press GUI_inputs vueBt\naxis Horizontal 1\nwait 0.5\nrace\npress GUI_inputs vueBt\nwait 0.5\nrace\n");
		// Watched to its end: the camera flies along the preview points, and the trucks come after it.
		Assert.NotEqual(At(After(output, "where mainCamera"), "pos"), At(After(output, "where mainCamera", 1), "pos"));
		// At 7.5 s the preview camera is at height 20.
		Assert.Equal(20f, At(After(output, "where mainCamera", 1), "pos").y);
		// Without the key the trucks are not out at 9.5 s, but they are by 13 s.
		Assert.DoesNotContain("truck0", After(output, "race"));
		Assert.Contains("truck0", After(output, "race", 1));
		string follow = After(output, "race", 2);
		Assert.Contains("SmoothFollow", follow);
		// The following camera must be within 15 units of the player's truck.
		Assert.True(Vector3.Distance(At(follow, "camera at"), At(follow, "truck5.* at")) < 15);
		Assert.Contains("rot 20.556,60,0", After(output, "where tvCamera"));
		string inside = After(output, "race", 3);
		Assert.Contains("internalCam", inside);
		// The inside view hides the body and shows the cockpit, with the wheel read as 0.95 after
		// half a second of right steer.
		Assert.Contains("body=False cockpit=True wheel=0.95", inside);
		// Inside, the camera must be within 2 units of the truck.
		Assert.True(Vector3.Distance(At(inside, "camera at"), At(inside, "truck5.* at")) < 2);
		Assert.Contains("SmoothFollow", After(output, "race", 4));
		Assert.Contains("body=True cockpit=False", After(output, "race", 4));
	}

	[Fact]
	public void Job11_HudFollowsTheRaceAndTrainingHasNoOpponentsAndNoEnd()
	{
		// Finish plus one more Lap crosses the start line five times. Nine seconds later the dump
		// must still show no medal, and no results scene may ever have loaded.
		string output = Run(Pick("trainingSel") + SkipToRace + "dump\nrace\naxis Vertical 1\nwheels player 1 0 0\nspeed player 80 3000\nwait 1\ndump\nrace\n"
			+ Finish("player") + Lap("player") + "wait 9\ndump\n");
		string start = After(output, "dump");
		// Training shows X for the lap count and one position.
		Assert.Contains("text SN_ingame_gui/lapMax: /X", start);
		Assert.Contains("text SN_ingame_gui/posMax: /1", start);
		Assert.Contains("text SN_ingame_gui/pos: P>1", start);
		Assert.Contains("text SN_ingame_gui/speed: 0", start);
		Assert.DoesNotContain("truck1", After(output, "race"));
		string driving = After(output, "dump", 1);
		// The speed of 80 set by 'speed' must read 79 or 80 a second later.
		Assert.Matches("speed: (79|80)\n", driving);
		Assert.NotEqual(Regex.Match(start, "totalTime: .*").Value, Regex.Match(driving, "totalTime: .*").Value);
		// Total time is minutes, seconds and milliseconds, still under 10 s here.
		Assert.Matches("totalTime: 00' 0\\d'' \\d{3}\n", driving);
		Assert.True(Number(After(output, "race", 1), "hud", "gauge") > 0.3f);
		string after5Laps = After(output, "dump", 2);
		Assert.Contains("text SN_ingame_gui/lapNum: L>5", after5Laps);
		Assert.DoesNotContain("medal", after5Laps);
		Assert.DoesNotContain("GUI_fin", output);
	}

	[Fact]
	public void Job12_LapsCountOnlyInOrderOpponentsKeepTheirOwnAndTheLeaderRanksFirst()
	{
		// The first pass of the start line counts as lap 1. After that, a lap counts only when
		// cp1, cp2 and the line come in that order, and each Lap(..., 1) drives one such lap with
		// 1 s waits. The player and truck0 are moved in turn, with dumps 0 to 6 and race block 1
		// between the steps.
		string output = Run(Pick("raceSel") + SkipToRace + "race\nplace player checkpoints/cp2\nwait 1\nplace player checkpoints/cp0\nwait 1\ndump\n"
			+ "place player checkpoints/cp2\nwait 1\nplace player checkpoints/cp0\nwait 1\ndump\n" + Lap("player", 1) + "dump\n"
			+ "place truck0 checkpoints/cp0\nwait 1\nplace truck0 checkpoints/cp2\nwait 1\nplace truck0 checkpoints/cp0\nwait 1\n" + Lap("truck0", 1) + Lap("truck0", 1) + "place truck0 checkpoints/cp1\nwait 1\ndump\nrace\n"
			+ Lap("player", 1) + "dump\nplace player checkpoints/cp1\nwait 1\nplace player checkpoints/cp2\nwait 1\ndump\n"
			+ "place truck0 checkpoints/cp2\nplace player 40 0 69.282\nwait 1\ndump\n");
		string start = After(output, "race");
		for (int i = 0; i < 5; i++)
			Assert.True(Number(start, "truck" + i, "motor") > 0); // the opponents drive along the waypoints
		Assert.Contains("lapNum: L>1", After(output, "dump")); // driven the wrong way to cp2 first
		Assert.Contains("pos: P>1", After(output, "dump"));
		Assert.Contains("lapNum: L>1", After(output, "dump", 1)); // the start line again without cp1 and cp2
		Assert.Contains("lapNum: L>2", After(output, "dump", 2));
		Assert.Contains("lapNum: L>2", After(output, "dump", 3)); // truck0's laps are its own
		Assert.Contains("pos: P>2", After(output, "dump", 3));
		string race = After(output, "race", 1);
		Assert.Equal("3", Value(race, "truck0", "lap")); // its cp2-then-line run did not count
		// With three laps to the player's two, truck0 ranks first.
		Assert.Equal("1", Value(race, "truck0", "rank"));
		Assert.Equal("0", Value(race, "truck1", "lap"));
		Assert.Contains("pos: P>2", After(output, "dump", 4)); // same lap, truck0 further on
		Assert.Contains("lapNum: L>3", After(output, "dump", 5));
		Assert.Contains("pos: P>1", After(output, "dump", 5));
		Assert.Contains("pos: P>1", After(output, "dump", 6)); // nearly round at 30 degrees, truck0 back at 270
	}

	[Fact]
	public void Job13_PauseStopsTimeResumeAndBackKeyRestartAndExitToTheMenu()
	{
		string output = Run(Pick("raceSel") + SkipToRace + "press GUI_inputs pauseBt\nwait 2\nrace\ndump\nwait 1\nrace\n"
			+ "press GUI_inputs resume\nwait 1\nrace\ndump\nplatform Android\nkey Escape down\nwait 0.1\nkey Escape up\nrace\n"
			+ "key Escape down\nwait 0.1\nkey Escape up\nrace\napppause 1\nwait 0.1\nrace\n"
			+ "press GUI_inputs restart\nwait 1\nrace\nwait 20\nrace\npress GUI_inputs exit\nwait 1\nrace\n");
		string paused = After(output, "race");
		Assert.Contains("pause=True timeScale=0", paused);
		// A second later, with time stopped, neither timer has moved.
		Assert.Equal(Value(paused, "race", "timer"), Value(After(output, "race", 1), "race", "timer"));
		Assert.Equal(Value(paused, "race", "lapTimer"), Value(After(output, "race", 1), "race", "lapTimer"));
		Assert.Contains("text pauseMenu/title: PAUSE", After(output, "dump"));
		Assert.DoesNotContain("sound scene_manager zik2", After(output, "dump"));
		// After resuming, the engine sound and race music are back.
		Assert.Contains("sound playerTruck(Clone)/engineIdle", After(output, "dump", 1));
		Assert.Contains("sound scene_manager zik2", After(output, "dump", 1));
		string resumed = After(output, "race", 2);
		Assert.Contains("pause=False timeScale=1", resumed);
		// One second of play after resuming must add more than 0.9 s to the timer.
		Assert.True(Number(resumed, "race", "timer") > Number(paused, "race", "timer") + 0.9f);
		Assert.Contains("pause=True timeScale=0", After(output, "race", 3)); // the Android back key
		Assert.Contains("pause=False timeScale=1", After(output, "race", 4));
		Assert.Contains("pause=True timeScale=0", After(output, "race", 5)); // the application went to the background
		Assert.Contains("scenes: game_manager\n", output);
		// Restart reloads the game scene and sets the lap, position, timers and start phase back.
		Assert.Contains("lap=0 pos=0/6 timer=0 lapTimer=0 raceInit=True pause=False timeScale=1", After(output, "race", 6));
		// Twenty seconds later the countdown is over.
		Assert.Contains("raceInit=False pause=False timeScale=1", After(output, "race", 7));
		Assert.Contains("scenes: GUI_menu Ipad", Tail(output, "press GUI_inputs exit"));
	}

	[Fact]
	public void Job14_TheLastLapShowsTheMedalThenTheResultsOnTheWebPlayerToo()
	{
		// On the WebPlayer platform the GUIs are the '2' variants. The player, finishing while no
		// one else has, gets rank 1 and gold. After on 'wait 8' takes what was printed during
		// those 8 s, when the results scene loads.
		string output = Run("platform WindowsWebPlayer\n" + Pick("raceSel") + SkipToRace + Finish("player") + "dump\nwait 8\ndump\n");
		Assert.Contains("scenes: game_manager, gui_ingame 2, scene_1", output);
		string end = After(output, "dump");
		Assert.Contains("text LBL/Name: Bob", end);
		Assert.Contains("text LBL/rank: 1", end);
		Assert.Contains("text medal1: gold medal", end);
		Assert.DoesNotContain("SN_ingame_gui", end);
		Assert.Contains("scenes: GUI_fin 2", After(output, "wait 8"));
	}

	[Fact]
	public void Job15_ResultsListTheTrucksByTotalTimeAndMarkThePlayer()
	{
		// Lena finishes after the player and then passes him: his place stays the one he took at the line.
		string lena = "place truck1 checkpoints/cp0\nwait 1\n" + Lap("truck1", 1) + Lap("truck1", 1) + "place truck1 checkpoints/cp1\nwait 1\n";
		// truck0 finishes first, truck1 reaches lap 3 at cp1, and the player then finishes. Only
		// after that does truck1 finish and drive on to wp3.
		string output = Run(Pick("raceSel") + SkipToRace + Finish("truck0", 1) + lena + Finish("player")
			+ "place truck1 checkpoints/cp2\nwait 1\nplace truck1 checkpoints/cp0\nwait 1\nplace truck1 waypoints/wp3\nwait 1\nrace\ndump\nwait 8\ndump\npress GUI_fin home True\nwait 1\n");
		// On the track truck1 now ranks first, yet the medal and the table keep the player's
		// finishing place.
		Assert.Equal("1", Value(After(output, "race"), "truck1", "rank"));
		Assert.Contains("text medal2: silver medal", After(output, "dump"));
		string table = After(output, "dump", 1);
		Assert.Equal(new[] { "Max", "Bob", "Lena", "Hugo", "Zoe", "Ivan" }, Regex.Matches(table, "row\\d/name: (\\w+)").Select(m => m.Groups[1].Value));
		// Only the player's row, the second, carries the sel mark.
		Assert.Equal(new[] { "row2" }, Regex.Matches(table, "(row\\d)/sel").Select(m => m.Groups[1].Value));
		string[] times = Regex.Matches(table, "row\\d/col3: (.*)").Select(m => m.Groups[1].Value).ToArray();
		// Because every field is zero-padded, ordinal string order matches time order: "00' 09''
		// 500" sorts before "00' 12'' 000".
		Assert.Equal(times.OrderBy(t => t, System.StringComparer.Ordinal), times);
		// A finished truck's col2 shows its time, while row 4 shows the dashes that
		// transformInTime gives from 3000 s.
		Assert.Matches("row1/col2: 00' 0\\d'' \\d{3}", table);
		Assert.Contains("row4/col2: ---", table);
		Assert.Contains("scenes: GUI_menu Ipad", Tail(output, "press GUI_fin home True"));
	}

	[Fact]
	public void Job16_ChampionshipAddsPointsOverThreeTracksAndRestartTakesThisRacesBack()
	{
		// One race: skip to the start, win, wait for the results, press next, then dump and print.
		// next2 goes on to the next track, and restart runs the current track again.
		string race = SkipToRace + Finish("player") + "wait 8.5\npress GUI_fin next True\ndump\nrace\n";
		string output = Run(Pick("championSel") + race + "press GUI_fin next2 True\n" + race + "press GUI_fin restart True\nrace\n" + race
			+ "press GUI_fin next2 True\n" + race + "press GUI_fin next2 True\nwait 1\n");
		// Points are in truck order, truck0 to truck4 and then the player. A win is worth 10, and
		// the opponents get 8, 6, 4, 2 and 1.
		Assert.Contains("points=8,6,4,2,1,10", After(output, "race"));
		Assert.Contains("points=16,12,8,4,2,20", After(output, "race", 1));
		Assert.Contains("points=8,6,4,2,1,10", After(output, "race", 2)); // race 1's points kept
		Assert.Contains("scenes: game_manager, gui_ingame Ipad, scene_2", output);
		Assert.Contains("scenes: game_manager, gui_ingame Ipad, scene_3", output);
		// After three wins the table shows 30 total and 10 for this race for the player, and 3 = 1
		// × 3 total and 1 for the last opponent.
		string last = After(output, "dump", 3);
		Assert.Contains("text trackNum: 3/3", last);
		Assert.Contains("text menuChampionnat/title: Championship", last);
		Assert.Contains("row1/sel: *", last);
		Assert.Contains("row1/name: Bob\ntext table/row1/col2: 30\ntext table/row1/col3: 10", last);
		Assert.Contains("row6/name: Ivan\ntext table/row6/col2: 3\ntext table/row6/col3: 1", last);
		// The third track's result adds the same points again.
		Assert.Contains("points=24,18,12,6,3,30", After(output, "race", 4));
		Assert.Contains("scenes: GUI_menu Ipad", Tail(output, "press GUI_fin next2 True"));
	}

	// The rules, in-process.

	static truckClass Truck(string name, int lap = 0, int curvePoint = 1, float dist = 0, float time = 0, int points = 0) =>
		new truckClass { Name = name, lap = lap, curvePoint = curvePoint, curvePointDist = dist, totalTime = time, totalPoints = points };

	[Fact]
	public void QueuedScenesWaitWhileOneOfThemIsStillStreaming()
	{
		// scene_9 is never registered, so it never finishes streaming. A frame later both entries
		// must still be queued and scene_1 must not be loaded.
		MenuJobsTests.Wizard();
		RaceScenes.Register();
		scene_manager_script.queue.Push("scene_1");
		scene_manager_script.queue.Push("scene_9"); // not registered: never streamed
		scene_manager_script.loadQueue();
		EngineHost.Frame(1f / 30);
		Assert.Equal(2, scene_manager_script.queue.length);
		Assert.DoesNotContain("scene_1", EngineHost.LoadedScenes);
		// The queue and loadingFrame are static, so they are cleared for any test that follows.
		scene_manager_script.queue.Clear();
		scene_manager_script.loadingFrame = false;
	}

	[Fact]
	public void RanksGoByLapThenWaypointThenDistanceAndWaitWhileATruckIsOnAnEdgeWaypoint()
	{
		// Ten waypoint slots make 0 and 9 the edge waypoints.
		game_manager_script.waypoints = new Transform[10];
		// b leads on lap 3, and d, at waypoint 7, is ahead of the lap-2 trucks at 5. Between a and
		// c, both at waypoint 5, the smaller distance ranks ahead: c (1) before a (3). pos follows
		// the player's truck, a.
		truckClass a = Truck("a", 2, 5, 3), b = Truck("b", 3, 2, 1), c = Truck("c", 2, 5, 1), d = Truck("d", 2, 7, 9);
		game_manager_script.truckArray = new[] { a, b, c, d };
		game_manager_script.pos = 0;
		var manager = new game_manager_script { playerTruckClass = a };
		manager.computeRanks();
		Assert.Equal(new[] { 4, 1, 3, 2 }, new[] { a.rank, b.rank, c.rank, d.rank });
		Assert.Equal(4, game_manager_script.pos);
		// a goes to lap 4, but while d stands on waypoint 0 or 9 the ranks stay as they were.
		a.lap = 4;
		foreach (int edge in new[] { 0, 9 })
		{
			d.curvePoint = edge;
			manager.computeRanks();
			Assert.Equal(4, a.rank);
		}
		// Once d is off the edge the ranks are computed again: a 1, b 2, d 3, c 4, and pos becomes
		// 1.
		d.curvePoint = 8;
		manager.computeRanks();
		Assert.Equal(new[] { 1, 2, 4, 3 }, new[] { a.rank, b.rank, c.rank, d.rank });
		Assert.Equal(1, game_manager_script.pos);
	}

	[Fact]
	public void ResultsSortByTimeAndChampionshipByPointsKeepingTiesInOrder()
	{
		var f = new GUI_fin_functions_script();
		truckClass a = Truck("a", time: 30, points: 5), b = Truck("b", time: 20, points: 10), c = Truck("c", time: 30, points: 10), d = Truck("d", time: 10, points: 1);
		// a and c tie at 30 s and keep their input order. In the points sort, b and c tie at 10
		// and do the same.
		Assert.Equal(new[] { d, b, a, c }, f.setTabPerTime(new Array(new object[] { a, b, c, d })).Cast<truckClass>());
		Assert.Equal(new[] { b, c, a, d }, f.setTabPerPoint(new Array(new object[] { a, b, c, d })).Cast<truckClass>());
	}

	[Fact]
	public void TimesPadEachFieldAndShowDashesFrom3000Seconds()
	{
		var f = new GUI_fin_functions_script();
		// 3.0078125 s is 3 s plus 7.8125 ms and shows as 007, so the milliseconds are cut, not
		// rounded. 2999.5 s is 49 min 59 s 500 ms.
		Assert.Equal("00' 03'' 007", f.transformInTime(3.0078125f));
		Assert.Equal("49' 59'' 500", f.transformInTime(2999.5f));
		// At 3000 s, which is 50 minutes, the time shows only dashes.
		Assert.Equal("---", f.transformInTime(3000));
	}
}
