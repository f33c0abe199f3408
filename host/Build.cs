using UnityEngine;

// What the scene builders (MenuScenes, RaceScenes) make objects with, used there through "using static Build".
public static class Build
{
	public static GameObject Obj(string name, GameObject parent = null)
	{
		var o = new GameObject(name);
		if (parent != null) o.transform.parent = parent.transform;
		return o;
	}

	public static T Add<T>(string name, GameObject parent = null) where T : Component => Obj(name, parent).AddComponent<T>();

	public static Texture2D Tex(string name, int w = 4, int h = 4) => new Texture2D(w, h) { name = name };

	// An EZGUI text (menu scenes) and an NGUI label (race scenes) holding that text.
	public static SpriteText Text(string name, GameObject parent, string text)
	{
		var t = Add<SpriteText>(name, parent);
		t.Text = text;
		return t;
	}

	public static UILabel Label(string name, GameObject parent, string text)
	{
		var l = Add<UILabel>(name, parent);
		l.text = text;
		return l;
	}
}
