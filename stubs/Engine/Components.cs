// Stand-in for the engine's rendering, audio, animation and device components: they keep the state
// the game sets (no drawing, no sound, no animation is played). TouchScreenKeyboard prints when it
// opens and hides.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		private float level = 1;
		public float pitch = 1;
		public bool loop;
		private bool playing;

		public bool isPlaying { get { return playing; } }

		// Kept within 0..1, as the engine does.
		public float volume
		{
			get { return level; }
			set { level = Mathf.Clamp01(value); }
		}

		// Starts the clip, or carries on after Pause.
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
	}

	public class Renderer : Component
	{
		public Material material;
		public Bounds bounds;
	}

	// Serializable, so an instantiated copy gets states of its own.
	[System.Serializable]
	public class AnimationState
	{
		public string name;
		public float speed = 1;
		public float normalizedTime;
	}

	public class Animation : Behaviour
	{
		private AnimationState[] states = new AnimationState[0];

		// The state AddClip made under that name, else null.
		public AnimationState this[string name]
		{
			get { return System.Array.Find(states, s => s.name == name); }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			System.Array.Resize(ref states, states.Length + 1);
			states[states.Length - 1] = new AnimationState { name = newName };
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public enum TouchScreenKeyboardType { Default }

	public class TouchScreenKeyboard
	{
		private bool isActive;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			Debug.Log("TouchScreenKeyboard opened");
			return new TouchScreenKeyboard { isActive = true };
		}

		// Hiding prints once; a keyboard already hidden stays quiet.
		public bool active
		{
			get { return isActive; }
			set
			{
				if (isActive && !value) Debug.Log("TouchScreenKeyboard hidden");
				isActive = value;
			}
		}
	}
}
