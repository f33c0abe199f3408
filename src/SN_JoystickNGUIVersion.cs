using UnityEngine;

/// <summary>
/// On-screen pad: a rectangle of the screen, in pixels with the origin at the bottom left like
/// Input.touches, that counts as pressed while any finger lies inside it.
/// </summary>
[System.Serializable]
public class SN_JoystickNGUIVersion : MonoBehaviour {
	public SN_Boundary boundary = new SN_Boundary();

	/// <summary>
	/// True while at least one touch lies inside boundary, edges included.
	/// </summary>
	public virtual bool IsFingerDown() {
		foreach (Touch touch in Input.touches) {
			Vector2 p = touch.position;
			if (p.x >= boundary.min.x && p.x <= boundary.max.x && p.y >= boundary.min.y && p.y <= boundary.max.y)
				return true;
		}
		return false;
	}
}
