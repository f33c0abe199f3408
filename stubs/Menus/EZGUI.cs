// Stand-in for EZGUI, the menu package the game's menus are built with: only the members src/ calls.
// Each control keeps what it is given; nothing draws.
using System.Collections.Generic;
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string Text = "";
}

/// <summary>One named animation of a sprite; the clip position is where it stands (0..1 in EZGUI).</summary>
public class UVAnimation
{
	public string name;
	public float clipPosition;

	public virtual void SetClipPosition(float pos)
	{
		clipPosition = pos;
	}
}

public class AutoSpriteBase : MonoBehaviour
{
	public List<UVAnimation> animations = new List<UVAnimation>();

	/// <summary>The animation of that name, or null when the sprite has none.</summary>
	public virtual UVAnimation GetAnim(string name)
	{
		return animations.Find(a => a.name == name);
	}
}

public class PackedSprite : AutoSpriteBase
{
	/// <summary>Where PositionOnScreen last put the sprite: x, y in screen pixels, z the depth.</summary>
	public Vector3 screenPosition;

	public virtual void PositionOnScreen(int x, int y, float z)
	{
		screenPosition = new Vector3(x, y, z);
	}
}

public class UIPanelBase : MonoBehaviour
{
}

public class UIPanelManager : MonoBehaviour
{
	public List<UIPanelBase> panels = new List<UIPanelBase>();

	public UIPanelBase CurrentPanel { get; private set; }

	/// <summary>Shows the panel and puts away the one shown before.</summary>
	public virtual void BringIn(int panelIndex)
	{
		if (CurrentPanel != null) CurrentPanel.gameObject.SetActiveRecursively(false);
		CurrentPanel = panels[panelIndex];
		CurrentPanel.gameObject.SetActiveRecursively(true);
	}
}

public class UIScrollList : MonoBehaviour
{
	public List<GameObject> items = new List<GameObject>();
	public float scrollPosition;

	/// <summary>Empties the list; with destroy the items' game objects are destroyed too.</summary>
	public virtual void ClearList(bool destroy)
	{
		if (destroy)
			foreach (GameObject item in items)
				Object.Destroy(item);
		items.Clear();
	}

	public virtual void AddItem(GameObject item)
	{
		items.Add(item);
		item.transform.parent = transform;
	}

	public virtual void ScrollListTo(float pos)
	{
		scrollPosition = pos;
	}
}

public class UIPanelTab : MonoBehaviour
{
	public bool Value;
}

public class UIButton : MonoBehaviour
{
}

public class UITextField : MonoBehaviour
{
	public string Text = "";
}

/// <summary>The project's name for EZGUI's slider.</summary>
public class EZGUIUISlider : MonoBehaviour
{
	public float Value;
}

public class UIManager : MonoBehaviour
{
}
