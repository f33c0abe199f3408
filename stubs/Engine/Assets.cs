// Stand-in for the engine's assets: materials, textures, audio clips, text assets and animation
// clips. They hold their values only; nothing is loaded, decoded or drawn. The host creates them
// with new and names them.
namespace UnityEngine
{
	public class Material : Object
	{
		public Texture mainTexture;

		public Material() { }
	}

	public class Texture : Object
	{
		public int width;
		public int height;
		public float mipMapBias;
	}

	public enum TextureFormat { ARGB32 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			return true;
		}
	}

	public class AudioClip : Object
	{
		public AudioClip() { }
	}

	public class TextAsset : Object
	{
		private string content;

		public TextAsset(string text) { content = text; }

		public string text { get { return content; } }
	}

	public class AnimationClip : Object
	{
		public AnimationClip() { }
	}
}
