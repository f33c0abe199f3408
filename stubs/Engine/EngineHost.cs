// Stand-in for the engine's player loop, and the host's handle on it: scenes, frames, the script
// life cycle (Main, Awake, OnEnable, Start, Update, ...), messages found by name, coroutines,
// Invoke, the trigger check, Instantiate's cloning and the end-of-frame destroys and level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static Action<string> Output = Console.WriteLine;
		public static List<string> LoadedScenes = new List<string>();
		public static List<string> Drawn = new List<string>();

		internal static readonly List<Object> registry = new List<Object>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> pending = new List<GameObject>();
		internal static int hold;
		internal static readonly List<Object> toDestroy = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static Vector2? guiClick;
		private static Vector2? click;
		private static readonly List<Request> loads = new List<Request>();
		private static HashSet<(GameObject, BoxCollider)> inside = new HashSet<(GameObject, BoxCollider)>();
		private static readonly Dictionary<(Type, string), (MethodInfo method, Type parameter)[]> methods = new Dictionary<(Type, string), (MethodInfo, Type)[]>();

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
			public bool done;
		}

		private class Request
		{
			public string name;
			public bool additive;
			public AsyncOperation op;
		}

		// ---- host API ----

		public static void Reset()
		{
			foreach (Object o in registry) o.destroyed = true;
			registry.Clear(); objects.Clear(); pending.Clear(); hold = 0;
			toDestroy.Clear(); coroutines.Clear(); invokes.Clear(); scenes.Clear(); loads.Clear(); inside.Clear();
			LoadedScenes.Clear(); Drawn.Clear(); click = null; guiClick = null;
			Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1; Time.frameCount = 0;
			Input.Reset();
			PlayerPrefs.Load();
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void LoadScene(string name) { Load(name, false); }

		public static void MakePrefab(GameObject root)
		{
			root.prefab = true;
			foreach (Transform child in root.transform) MakePrefab(child.gameObject);
		}

		public static GameObject[] SceneObjects()
		{
			return objects.FindAll(g => !g.destroyed && !g.prefab).ToArray();
		}

		public static void Click(float x, float y) { click = new Vector2(x, y); }

		public static void Collide(GameObject obj, GameObject other, float speed)
		{
			Send(obj, "OnCollisionEnter", MakeCollision(obj, other, speed));
		}

		public static void Uncollide(GameObject obj, GameObject other)
		{
			Send(obj, "OnCollisionExit", MakeCollision(obj, other, 0));
		}

		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (Runs(mb, false)) Call(mb, "OnApplicationPause", paused, true);
		}

		public static void Frame(float deltaTime)
		{
			Time.frameCount++;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.NextFrame();

			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.started && Runs(mb, false))
				{
					mb.started = true;
					Call(mb, "Start", null, false);
				}
			// No physics step while paused (timeScale 0).
			if (Time.deltaTime > 0)
			{
				// FixedUpdate runs exactly once per frame here, using the frame's deltaTime. Unity
				// runs it on a fixed timestep, so it can run zero, one or several times in a
				// frame.
				Broadcast("FixedUpdate");
				CheckTriggers();
			}
			Broadcast("Update");

			foreach (Invocation inv in invokes.ToArray())
				if (!inv.done && Time.time >= inv.due)
				{
					inv.done = true;
					Call(inv.owner, inv.method, null, false);
				}
			invokes.RemoveAll(i => i.done);

			// Again while some finished: a coroutine waiting on it resumes in the same frame.
			for (bool finished = true; finished; )
			{
				finished = false;
				foreach (Coroutine c in coroutines.ToArray())
					if (!c.done && c.frame != Time.frameCount && Ready(c))
					{
						Step(c);
						finished |= c.done;
					}
			}
			coroutines.RemoveAll(c => c.done);

			Broadcast("LateUpdate");

			Drawn.Clear();
			guiClick = click;
			click = null;
			// OnGUI is called once per frame here. Unity calls it at least twice per frame (layout
			// and repaint) and once more for each input event.
			Broadcast("OnGUI");
			guiClick = null;

			Object[] dead = toDestroy.ToArray();
			toDestroy.Clear();
			foreach (Object o in dead) DestroyNow(o);
			Sweep();
			Request[] requests = loads.ToArray();
			loads.Clear();
			foreach (Request r in requests)
				if (Load(r.name, r.additive) && r.op != null) r.op.isDone = true;
		}

		// ---- scenes ----

		internal static void RequestLoad(string name, bool additive, AsyncOperation op)
		{
			loads.Add(new Request { name = name, additive = additive, op = op });
		}

		private static bool Load(string name, bool additive)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Output("ERROR no scene named '" + name + "' is registered, so it is not loaded");
				return false;
			}
			if (!additive)
			{
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && !go.prefab && !Kept(go)) DestroyNow(go);
				Sweep();
				LoadedScenes.Clear();
			}
			LoadedScenes.Add(name);
			hold++;
			try { build(); }
			finally { Release(); }
			return true;
		}

		private static bool Kept(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parentT)
				if (t.gameObject.keep) return true;
			return false;
		}

		// Objects made while a scene builds (or a clone is made) wait here; when the outermost one
		// ends they get Main/Awake/OnEnable.
		internal static void Release()
		{
			if (--hold > 0) return;
			GameObject[] list = pending.ToArray();
			pending.Clear();
			foreach (GameObject go in list) go.pending = false;
			foreach (GameObject go in list)
				if (Active(go)) Awaken(go);
		}

		// ---- objects ----

		internal static bool Live(GameObject go) { return !go.destroyed && !go.prefab && !go.pending; }

		// Live, with its own active flag on: its scripts run.
		internal static bool Active(GameObject go) { return Live(go) && go.activeSelf; }

		// Found by Find, FindWithTag and FindObjectsOfType.
		internal static bool Visible(GameObject go) { return !go.destroyed && !go.prefab && go.activeSelf; }

		internal static Component AddRaw(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			go.components.Add(c);
			return c;
		}

		internal static Object[] FindLive(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects)
			{
				if (!Visible(go)) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return Typed(type, found);
		}

		internal static Object[] Typed(Type type, List<Object> list)
		{
			System.Array a = System.Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
			return (Object[])a;
		}

		private static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (Component c in go.components) Dispose(c);
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				go.destroyed = true;
			}
			else if (o is Component && !(o is Transform))
			{
				((Component)o).gameObject.components.Remove((Component)o);
				Dispose((Component)o);
			}
			else if (!(o is Component)) o.destroyed = true;
		}

		/// <summary>
		/// Destroying a component here marks it and ends its coroutines and Invoke calls. It calls
		/// neither OnDisable nor OnDestroy, which Unity calls on a script being destroyed.
		/// </summary>
		private static void Dispose(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour)
			{
				StopCoroutines((MonoBehaviour)c);
				CancelInvokes((MonoBehaviour)c);
			}
		}

		private static void Sweep()
		{
			registry.RemoveAll(o => o.destroyed);
			objects.RemoveAll(g => g.destroyed);
		}

		// ---- life cycle ----

		internal static void Awaken(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour) Awaken((MonoBehaviour)c);
		}

		internal static void Awaken(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed || !mb.gameObject.activeSelf) return;
			mb.awoken = true;
			Call(mb, "Main", null, false);
			Call(mb, "Awake", null, false);
			if (mb.enabledState && mb.gameObject.activeSelf) Call(mb, "OnEnable", null, false);
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.activeSelf == value) return;
			go.activeSelf = value;
			if (!Live(go)) return;
			foreach (Component c in go.components.ToArray())
			{
				if (go.activeSelf != value) break;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				if (!value)
				{
					if (mb.awoken && mb.enabledState) Call(mb, "OnDisable", null, false);
					StopCoroutines(mb);
				}
				else if (!mb.awoken) Awaken(mb);
				else if (mb.enabledState) Call(mb, "OnEnable", null, false);
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.awoken && !mb.destroyed && Active(mb.gameObject))
				Call(mb, mb.enabledState ? "OnEnable" : "OnDisable", null, false);
		}

		/// <summary>
		/// Only each object's own active flag counts here, so scripts on an active child of an
		/// inactive parent still run, and SetActive does not reach the children. Unity goes by
		/// activeInHierarchy.
		/// </summary>
		private static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
				if (Active(go))
					foreach (Component c in go.components)
						if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			return list;
		}

		// An awake, enabled script of a live active object (and started, when asked).
		private static bool Runs(MonoBehaviour mb, bool started)
		{
			return !mb.destroyed && mb.awoken && mb.enabledState && Active(mb.gameObject) && (mb.started || !started);
		}

		private static void Broadcast(string method)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (Runs(mb, true)) Call(mb, method, null, false);
		}

		// ---- messages ----

		internal static void SendMessage(GameObject go, string method, object value, bool hasValue, SendMessageOptions options)
		{
			bool found = false;
			if (!go.destroyed && go.activeSelf)
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed && Call((MonoBehaviour)c, method, value, hasValue)) found = true;
			if (!found && options == SendMessageOptions.RequireReceiver)
				Output("ERROR nothing on the object takes the message " + method);
		}

		// Engine events (triggers, collisions) to the awake scripts of a live active object.
		private static void Send(GameObject go, string method, object value)
		{
			if (!Active(go)) return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.awoken && !mb.destroyed) Call(mb, method, value, true);
			}
		}

		// Calls the method by name (public or not, most derived first); one returning IEnumerator runs
		// as a coroutine. An exception is printed as an ERROR line and the game goes on, as in the engine.
		internal static bool Call(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			(MethodInfo method, Type parameter)[] found = Methods(mb.GetType(), name);
			if (found.Length == 0) return false;
			(MethodInfo method, Type parameter) m = found[0];
			foreach ((MethodInfo method, Type parameter) f in found)
				if ((f.parameter != null) == hasValue) { m = f; break; }
			object result;
			try
			{
				result = m.method.Invoke(mb, m.parameter == null ? null : new object[] { Convert(value, m.parameter) });
			}
			catch (Exception e)
			{
				Error(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
				return true;
			}
			if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result);
			return true;
		}

		// The methods of that name taking at most one parameter, each with its parameter's type (null
		// for none); looked up once per (type, name).
		private static (MethodInfo method, Type parameter)[] Methods(Type type, string name)
		{
			(MethodInfo, Type)[] found;
			if (methods.TryGetValue((type, name), out found)) return found;
			List<(MethodInfo, Type)> list = new List<(MethodInfo, Type)>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length <= 1) list.Add((m, ps.Length == 0 ? null : ps[0].ParameterType));
				}
			return methods[(type, name)] = list.ToArray();
		}

		private static object Convert(object value, Type type)
		{
			if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (!type.IsInstanceOfType(value) && value is IConvertible && (type.IsPrimitive || type == typeof(string)))
				return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
			return value;
		}

		internal static void Error(Exception e) { Output("ERROR " + e); }

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		private static void Step(Coroutine c)
		{
			c.frame = Time.frameCount;
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Error(e); more = false; }
			if (!more) c.done = true;
			if (c.done) return;
			c.wait = c.routine.Current;
			if (c.wait is WaitForSeconds) c.until = Time.time + ((WaitForSeconds)c.wait).seconds;
		}

		private static bool Ready(Coroutine c)
		{
			if (c.wait is WaitForSeconds) return Time.time >= c.until;
			if (c.wait is AsyncOperation) return ((AsyncOperation)c.wait).isDone;
			if (c.wait is Coroutine) return ((Coroutine)c.wait).done;
			// A WWW wait blocks the whole frame for up to 30 seconds and then resumes, even if the
			// download is unfinished. In Unity the frames go on and the coroutine resumes once the
			// download is done.
			if (c.wait is WWW) ((IAsyncResult)((WWW)c.wait).task).AsyncWaitHandle.WaitOne(30000);
			return true;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines)
				if (ReferenceEquals(c.owner, owner)) c.done = true;
		}

		private static void CancelInvokes(MonoBehaviour owner)
		{
			foreach (Invocation i in invokes)
				if (ReferenceEquals(i.owner, owner)) i.done = true;
		}

		// ---- physics stand-in ----

		// OnTriggerEnter(trigger) on each active object with a Rigidbody whose position comes inside
		// an active trigger BoxCollider (once per entry).
		private static void CheckTriggers()
		{
			List<BoxCollider> triggers = new List<BoxCollider>();
			List<GameObject> bodies = new List<GameObject>();
			foreach (GameObject go in objects)
			{
				if (!Active(go)) continue;
				foreach (Component c in go.components)
				{
					BoxCollider box = c as BoxCollider;
					if (box != null && !box.destroyed && box.isTrigger) triggers.Add(box);
					if (c is Rigidbody && !c.destroyed && !bodies.Contains(go)) bodies.Add(go);
				}
			}
			HashSet<(GameObject, BoxCollider)> now = new HashSet<(GameObject, BoxCollider)>();
			foreach (GameObject body in bodies)
				foreach (BoxCollider box in triggers)
					if (!box.transform.IsChildOf(body.transform) && box.Contains(body.transform.position))
					{
						now.Add((body, box));
						// Only the body's scripts get OnTriggerEnter here, and leaving the box
						// sends nothing. Unity also sends OnTriggerEnter to the trigger's object
						// and sends OnTriggerStay and OnTriggerExit.
						if (!inside.Contains((body, box))) Send(body, "OnTriggerEnter", box);
					}
			inside = now;
		}

		private static Collision MakeCollision(GameObject obj, GameObject other, float speed)
		{
			// relativeVelocity lies along z with the given speed, and the only contact point is at
			// obj's position. Unity takes both from the physics simulation.
			return new Collision
			{
				gameObject = other,
				relativeVelocity = new Vector3(0, 0, speed),
				contacts = new ContactPoint[] { new ContactPoint { point = obj.transform.position } }
			};
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject;
			if (original is Component) source = ((Component)original).gameObject;
			if (source == null) throw new ArgumentException("Instantiate: not a GameObject or Component: " + original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy;
			hold++;
			try
			{
				copy = CloneTree(source, map);
				foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
				copy.name = source.name + "(Clone)";
				copy.transform.position = position;
				copy.transform.rotation = rotation;
			}
			finally { Release(); }
			return original is Component ? map[original] : copy;
		}

		private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelf = source.activeSelf;
			go.transform.lp = source.transform.lp;
			go.transform.lr = source.transform.lr;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed) map[c] = AddRaw(go, c.GetType());
			foreach (Transform child in source.transform)
			{
				GameObject g = CloneTree(child.gameObject, map);
				g.transform.parentT = go.transform;
				go.transform.children.Add(g.transform);
			}
			return go;
		}

		// Scripts: their serialized fields (public and not [NonSerialized]);
		// the engine's own components: all their fields.
		private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour) ((Behaviour)to).enabledState = ((Behaviour)from).enabledState;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				CopyDeclared(t, from, to, map, t.Assembly == typeof(Object).Assembly);
		}

		private static void CopyDeclared(Type t, object from, object to, Dictionary<Object, Object> map, bool all)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
				// Private fields marked [SerializeField] are not copied into the clone here,
				// though Unity copies them.
				if (all || f.IsPublic)
					f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
		}

		// References into the cloned hierarchy point at the copies; arrays and [Serializable] classes
		// are copied element by element / field by field; anything else is shared.
		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			Object o = value as Object;
			if (!(o is null))
			{
				Object copy;
				return map.TryGetValue(o, out copy) ? copy : o;
			}
			System.Array a = value as System.Array;
			if (a != null && a.Rank == 1)
			{
				System.Array b = System.Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map), i);
				return b;
			}
			Type type = value.GetType();
			// Lists and other IEnumerable values are shared by the original and the clone here.
			// Unity gives the clone its own copy of a serialized List.
			if (type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false)
				&& !(value is IEnumerable) && !(value is Delegate) && type.GetConstructor(Type.EmptyTypes) != null)
			{
				object n = Activator.CreateInstance(type);
				for (Type t = type; t != typeof(object); t = t.BaseType) CopyDeclared(t, value, n, map, false);
				return n;
			}
			return value;
		}
	}
}
