using UnityEngine;

/// <summary>
/// One piece of skid mark; lastIndex is the piece before it in its strip, -1 when it starts one.
/// </summary>
[System.Serializable]
public class MarkSection {
	public Vector3 pos;
	public Vector3 normal;
	/// <summary>
	/// How dark the mark is: the slip intensity clamped to 0..1, times the wheel's strength.
	/// </summary>
	public float intensity;
	public int lastIndex;
}

/// <summary>
/// The skid marks on a track, on its object tagged "skidmark". The newest maxMarks pieces are kept
/// in a ring; nothing renders them here.
/// </summary>
[System.Serializable]
public class Skidmarks : MonoBehaviour {
	public int maxMarks = 1024;
	public MarkSection[] marks;
	private int markIndex = 0;

	/// <summary>
	/// Stores a mark in the ring, over the oldest one once it is full, joined to the mark at
	/// lastIndex (-1 starts a new strip), and returns its index for the next call of the same wheel.
	/// </summary>
	public virtual int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex, float strength) {
		if (marks == null)
			marks = new MarkSection[maxMarks];
		int index = markIndex;
		markIndex = (markIndex + 1) % marks.Length;
		MarkSection mark = new MarkSection();
		mark.pos = pos;
		mark.normal = normal;
		mark.intensity = Mathf.Clamp01(intensity) * strength;
		mark.lastIndex = lastIndex;
		marks[index] = mark;
		return index;
	}
}
