// Stand-in for the engine's object model: Object (destroyed objects compare equal to null),
// GameObject (the engine's per-object `active`), Component, Behaviour and MonoBehaviour. The life cycle,
// messages, coroutines and scenes behind them are in EngineHost.cs.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		private string objectName = "";

		public Object()
		{
			EngineHost.registry.Add(this);
		}

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

		// Clones a game object's whole hierarchy (or a component's game object, returning the copied
		// component); the copy is named "X(Clone)" and lives in the scene.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return EngineHost.Clone(original, position, rotation);
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (obj) EngineHost.toDestroy.Add(obj);
		}

		// Keeps the game object (with its children) through non-additive loads.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (target is Component) go = ((Component)target).gameObject;
			if (go != null) go.keep = true;
		}

		// Live active scene objects (or components) of the type, in an array of that type.
		public static Object[] FindObjectsOfType(Type type)
		{
			return EngineHost.FindLive(type);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly System.Collections.Generic.List<Component> components = new System.Collections.Generic.List<Component>();
		internal bool activeSelf = true, prefab, pending, keep;
		private readonly Transform trans;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			EngineHost.objects.Add(this);
			if (EngineHost.hold > 0)
			{
				pending = true;
				EngineHost.pending.Add(this);
			}
			trans = new Transform();
			trans.gameObject = this;
			components.Add(trans);
		}

		public Transform transform { get { return trans; } }

		// The object's own flag, as the engine has it; children keep theirs.
		public bool active
		{
			get { return activeSelf; }
			set { EngineHost.SetActive(this, value); }
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in trans) child.gameObject.SetActiveRecursively(state);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			Component c = EngineHost.AddRaw(this, componentType);
			if (c is MonoBehaviour && EngineHost.Active(this)) EngineHost.Awaken((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public void SendMessage(string methodName) { EngineHost.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { EngineHost.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { EngineHost.SendMessage(this, methodName, null, false, options); }

		// An active scene object by name, or by path "a/b" (a leading "/" means from the root).
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			foreach (GameObject go in EngineHost.objects)
			{
				if (!EngineHost.Visible(go) || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					if (i == 0 && parts[0] == "") { ok = t.parentT == null; break; }
					t = t.parentT;
					ok = t != null && t.gameObject.name == parts[i];
				}
				if (ok) return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in EngineHost.objects)
				if (EngineHost.Visible(go) && go.tag == tag) return go;
			return null;
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		// The game object's active flag.
		public bool active
		{
			get { return gameObject.active; }
			set { gameObject.active = value; }
		}

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
	}

	public class Behaviour : Component
	{
		internal bool enabledState = true;

		// A change on an awake script of an active object sends OnEnable / OnDisable.
		public bool enabled
		{
			get { return enabledState; }
			set
			{
				if (enabledState == value) return;
				enabledState = value;
				if (this is MonoBehaviour) EngineHost.EnabledChanged((MonoBehaviour)this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public bool useGUILayout { get; set; } = true;

		// Runs the routine at once up to its first yield, then each frame as its yields allow.
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }

		// Calls the method by name after time seconds of scaled time.
		public void Invoke(string methodName, float time) { EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, due = Time.time + time }); }

		public static void print(object message) { Debug.Log(message); }
	}
}
