/*
 * Turns text lines into actions on the running game. Do echoes each line, splits it on spaces and
 * calls the action that Commands holds for its first word, printing any failure as an error line
 * instead of stopping. Start registers every scene builder and the race commands before loading
 * the logo scene. Time moves only through Advance, which steps 30 fps frames and prints the loaded
 * scene list whenever it differs from the copy kept in scenes. Most commands find their target
 * through Obj, and all output goes through Say.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// The engine's part: builds the scenes, runs frames at 30 fps and does what the player types.
public class Game
{
	/// <summary>
	/// Public so RaceScenes.AddCommands can add entries; registering a word again replaces its
	/// action.
	/// </summary>
	public Dictionary<string, Action<string[]>> Commands = new Dictionary<string, Action<string[]>>();
	string scenes = "";

	public Game()
	{
		Commands["wait"] = a => Advance(F(a[1]));
		Commands["press"] = a => Press(a);
		Commands["type"] = a => Type(a[1], string.Join(" ", a.Skip(2)));
		Commands["slide"] = a => Obj(a[1]).GetComponent<EZGUIUISlider>().Value = F(a[2]);
		Commands["axis"] = a => Input.SetAxis(a[1], F(a[2]));
		// Key names ignore case; "any" presses Space, and any last word other than "down" releases
		// the key.
		Commands["key"] = a => Input.SetKey(a[1] == "any" ? KeyCode.Space : Enum.Parse<KeyCode>(a[1], true), a[2] == "down");
		Commands["tilt"] = a => Input.acceleration = new Vector3(F(a[1]), F(a[2]), F(a[3]));
		// Pairs of coordinates follow the word: "touch 10 20 30 40" has five words, so 5 / 2 = 2
		// touches, (10,20) and (30,40).
		Commands["touch"] = a => Input.SetTouches(Enumerable.Range(0, a.Length / 2).Select(i => new Vector2(F(a[2 * i + 1]), F(a[2 * i + 2]))).ToArray());
		Commands["release"] = a => Input.SetTouches();
		Commands["click"] = a => EngineHost.Click(F(a[1]), F(a[2]));
		Commands["offline"] = a => Application.internetReachability = NetworkReachability.NotReachable;
		Commands["online"] = a => Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Commands["screen"] = a => { Screen.width = int.Parse(a[1]); Screen.height = int.Parse(a[2]); };
		Commands["platform"] = a => Application.platform = Enum.Parse<RuntimePlatform>(a[1], true);
		Commands["language"] = a => Application.systemLanguage = Enum.Parse<SystemLanguage>(a[1], true);
		Commands["activate"] = a => Obj(a[1]).active = true;
		Commands["deactivate"] = a => Obj(a[1]).active = false;
		Commands["spawn"] = a => new GameObject(a[1]).AddComponent(typeof(GUI_functions_script).Assembly.GetType(a[1], true));
		Commands["where"] = a => Where(a[1]);
		Commands["options"] = a => Options();
		Commands["settings"] = a => Say("settings mode=" + scene_manager_script.gameMode + " track=" + scene_manager_script.track + " diff=" + scene_manager_script.diff
			+ " truck=" + scene_manager_script.truck + " player=" + scene_manager_script.player_name);
		Commands["dump"] = a => Dump();
	}

	public void Start()
	{
		MenuScenes.Register();
		RaceScenes.Register();
		RaceScenes.AddCommands(this);
		EngineHost.LoadScene("logo");
		Scenes();
	}

	public void Do(string line)
	{
		line = line.Trim();
		if (line == "" || line.StartsWith("#")) return;
		Say("> " + line);
		var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (!Commands.TryGetValue(a[0], out var command)) { Say("error: unknown command " + a[0]); return; }
		// A missing word surfaces as an IndexOutOfRangeException when a lambda reads past the end
		// of a, as "wait" alone does; other failures print the inner exception's message when
		// there is one.
		try { command(a); }
		catch (IndexOutOfRangeException) { Say("error: " + a[0] + ": missing argument"); }
		catch (Exception e) { Say("error: " + a[0] + ": " + (e.InnerException ?? e).Message); }
	}

	// An object by name or path; "player" is the player's truck, "truck0".."truck5" the race's trucks by their
	// index in game_manager_script.truckArray (0..4 the opponents, 5 the player; 0 the player in training).
	public static GameObject Obj(string name)
	{
		var trucks = game_manager_script.truckArray;
		// "truck3" parses 3 from after the prefix and takes trucks[3].truck; an index at or past
		// the array's length, or no array at all, falls back to a search by name or by full path
		// such as "race/startPage".
		var o = name == "player" ? GameObject.FindWithTag("Player")
			: name.StartsWith("truck") && int.TryParse(name.Substring(5), out int i) && trucks != null && i < trucks.Length ? trucks[i]?.truck
			: GameObject.Find(name) ?? EngineHost.SceneObjects().FirstOrDefault(g => g.name == name || Path(g) == name);
		return o ?? throw new Exception("no object " + name);
	}

	public void Advance(float seconds)
	{
		// Rounds to whole frames, at least one: 0.5 s gives 15 frames, while 0.01 s rounds to 0
		// and still runs 1.
		for (int i = Mathf.Max(1, Mathf.RoundToInt(seconds * 30)); i > 0; i--)
		{
			EngineHost.Frame(1f / 30);
			Scenes();
		}
	}

	public void Dump()
	{
		Scenes(true);
		var live = EngineHost.SceneObjects().Where(g => g.active).ToList();
		foreach (var g in live)
		{
			// The first text found among the four kinds of text component is printed; objects
			// whose text is empty are left out.
			string t = g.GetComponent<SpriteText>()?.Text ?? g.GetComponent<UILabel>()?.text ?? g.GetComponent<UITextField>()?.Text ?? g.GetComponent<UIInput>()?.text;
			if (!string.IsNullOrEmpty(t)) Say("text " + Path(g) + ": " + t);
		}
		foreach (var g in live)
			if (g.GetComponent<PackedSprite>() is PackedSprite p) Say("sprite " + Path(g) + " at " + V(p.screenPosition));
		foreach (var g in live)
			if (g.GetComponent<Camera>() is Camera c && c.enabled) Say("camera " + Path(g));
		foreach (var d in EngineHost.Drawn) Say("drawn " + d);
		foreach (var g in live)
			if (g.GetComponent<AudioSource>() is AudioSource s && s.isPlaying)
				Say("sound " + Path(g) + " " + (s.clip != null ? s.clip.name : "-") + " volume " + N(s.volume));
	}

	void Where(string name)
	{
		var o = Obj(name);
		var sprite = o.GetComponent<PackedSprite>();
		Say("where " + name + " pos " + V(o.transform.position) + " rot " + V(o.transform.eulerAngles) + (sprite != null ? " screen " + V(sprite.screenPosition) : ""));
	}

	void Press(string[] a)
	{
		var o = Obj(a[1]);
		// Words after the message are joined into one argument and typed by Arg, so "press x
		// SetValue 3" sends the int 3.
		if (a.Length > 3) o.SendMessage(a[2], Arg(string.Join(" ", a.Skip(3))));
		else o.SendMessage(a[2]);
	}

	void Options()
	{
		var args = new SN_OptionsMenuSliderInitValuesMessageArgs();
		// SendMessage returns after the receiver has run, so the values it wrote into args can be
		// printed next.
		Obj("scene_manager").SendMessage("SN_getOptionsSliderValues", args);
		Say("options " + string.Join(" ", new[] { args.slider1InitValue, args.slider2InitValue, args.slider3InitValue, args.slider4InitValue }.Select(N)));
	}

	void Type(string name, string text)
	{
		var o = Obj(name);
		if (o.GetComponent<UITextField>() is UITextField f) f.Text = text;
		else if (o.GetComponent<UIInput>() is UIInput i) i.text = text;
		else throw new Exception("no text field on " + name);
	}

	void Scenes(bool always = false)
	{
		// Prints only on change unless always is set; Dump sets it so every dump starts with the
		// list.
		string now = string.Join(", ", EngineHost.LoadedScenes);
		if (always || now != scenes) Say("scenes: " + now);
		scenes = now;
	}

	static object Arg(string s)
	{
		// Tries bool, then int, then float, else keeps the string: "true" becomes a bool, "3" an
		// int, "3.5" a float; "1" stays an int because bool.TryParse accepts only true and false.
		if (bool.TryParse(s, out var b)) return b;
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) return i;
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f)) return f;
		return s;
	}

	public static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
	/// <summary>
	/// Up to three decimals with trailing zeros dropped: 2.5 gives "2.5", 1.23456 gives "1.235", 3
	/// gives "3".
	/// </summary>
	public static string N(float f) => f.ToString("0.###", CultureInfo.InvariantCulture);
	public static string V(Vector3 v) => N(v.x) + "," + N(v.y) + "," + N(v.z);
	public static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;
	public static void Say(string line) => EngineHost.Output(line);
}
