using UnityEngine;

/// <summary>
/// Easing curves between start and end: value 0 gives start and 1 gives end; only Lerp clamps.
/// </summary>
public class Mathfx {
	/// <summary>
	/// Sine ease-out: quick at first, flattening towards end.
	/// </summary>
	public static float Sinerp(float start, float end, float value) {
		return Mathf.Lerp(start, end, Mathf.Sin(value * Mathf.PI * 0.5f));
	}

	/// <summary>
	/// Parabolic ease-in: follows value squared, so slow at first and steep towards end.
	/// </summary>
	public static float Parerp(float start, float end, float value) {
		return start + (end - start) * value * value;
	}

	/// <summary>
	/// Straight line from start to end; with clamp, value is held to 0..1 first.
	/// </summary>
	public static float Lerp(float start, float end, float value, bool clamp) {
		if (clamp)
			value = Mathf.Clamp01(value);
		return start + (end - start) * value;
	}
}
