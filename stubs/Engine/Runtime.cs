// Stand-in for the engine's services: Time, Screen, Input (set by the host), Application (levels,
// platform, network, language, OpenURL), PlayerPrefs (kept in a text file), Debug, Resources, GUI,
// the yield instructions, attributes and enums the scripts use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
		internal static int frameCount;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		private static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		private static Touch[] current = new Touch[0];

		public static Vector3 acceleration { get; set; }

		public static float GetAxis(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0;
		}

		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		// True during the first frame after the key went down.
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		public static bool anyKey { get { return held.Count > 0; } }

		public static void SetKey(KeyCode key, bool isHeld)
		{
			if (!isHeld) held.Remove(key);
			else if (held.Add(key)) pressed.Add(key);
		}

		public static int touchCount { get { return current.Length; } }

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }

		// Screen pixels, origin bottom-left. No positions: all fingers lifted.
		public static void SetTouches(params Vector2[] positions)
		{
			current = new Touch[positions.Length];
			for (int i = 0; i < positions.Length; i++) current[i].position = positions[i];
		}

		internal static void NextFrame()
		{
			down = pressed;
			pressed = new HashSet<KeyCode>();
		}

		internal static void Reset()
		{
			axes.Clear(); held.Clear(); pressed.Clear(); down.Clear();
			current = new Touch[0];
			acceleration = Vector3.zero;
		}
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.IPhonePlayer;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		public static bool isWebPlayer
		{
			get { return platform == RuntimePlatform.WindowsWebPlayer || platform == RuntimePlatform.OSXWebPlayer; }
		}

		public static void OpenURL(string url) { EngineHost.Output("OpenURL " + url); }

		// Level loads take effect at the end of the frame, in the order asked.
		public static void LoadLevel(string name) { EngineHost.RequestLoad(name, false, null); }
		public static void LoadLevelAdditive(string name) { EngineHost.RequestLoad(name, true, null); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			EngineHost.RequestLoad(name, false, op);
			return op;
		}

		public static bool CanStreamedLevelBeLoaded(string levelName) { return EngineHost.scenes.ContainsKey(levelName); }

		public static float GetStreamProgressForLevel(string levelName) { return CanStreamedLevelBeLoaded(levelName) ? 1 : 0; }
	}

	// Kept in the file FilePath, one "type key value" line per entry (key and value URI-escaped);
	// read on first use and on EngineHost.Reset, written on each change.
	public static class PlayerPrefs
	{
		public static string FilePath = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"))
			? Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt") : Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");

		private static Dictionary<string, object> prefs;

		private static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs == null) Load();
				return prefs;
			}
		}

		internal static void Load()
		{
			prefs = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] p = line.Split(' ');
				if (p.Length != 3) continue;
				string value = Uri.UnescapeDataString(p[2]);
				prefs[Uri.UnescapeDataString(p[1])] = p[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
			}
		}

		private static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in Prefs)
				lines.Add((kv.Value is float ? "f " : "s ") + Uri.EscapeDataString(kv.Key) + " "
					+ Uri.EscapeDataString(System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
			File.WriteAllLines(FilePath, lines);
		}

		private static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		private static void Set(string key, object value)
		{
			Prefs[key] = value;
			Save();
		}

		public static string GetString(string key) { return Get(key, ""); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			Prefs.Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Prefs.Clear();
			Save();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Output(message == null ? "(null)" : message.ToString()); }
	}

	public static class Resources
	{
		// Every object not destroyed, prefabs and assets included, in an array of that type.
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return EngineHost.Typed(type, EngineHost.registry.FindAll(o => !o.destroyed && type.IsInstanceOfType(o)));
		}
	}

	// Immediate-mode GUI, only inside OnGUI: drawing is recorded in EngineHost.Drawn, and a button is
	// pressed when the host's click of this pass falls in its rect (GUI coordinates, origin top-left).
	public static class GUI
	{
		public static void DrawTexture(Rect position, Texture image)
		{
			Record("DrawTexture " + (image != null ? image.name : "null"), position);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Record("Button '" + text + "'", position);
			if (EngineHost.guiClick == null || !position.Contains(EngineHost.guiClick.Value)) return false;
			EngineHost.guiClick = null;
			return true;
		}

		private static void Record(string what, Rect r)
		{
			EngineHost.Drawn.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1}x{2} at {3},{4}", what, r.width, r.height, r.x, r.y));
		}
	}

	public class GUIStyle { }

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// What StartCoroutine returns; yielding it waits until that coroutine has finished.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal System.Collections.IEnumerator routine;
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;

		internal Coroutine() { }
	}

	// Done once its level load happened (at the end of the frame it was asked in).
	public sealed class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	// The names the game and the host use.
	public enum RuntimePlatform { IPhonePlayer, Android, WindowsWebPlayer, OSXWebPlayer }

	// scene_manager_script.textID tells French from the rest by name.
	public enum SystemLanguage { English, French }

	public enum KeyCode { Space, Escape, Menu }
}
