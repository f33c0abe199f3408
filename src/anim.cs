/*
 * Scrubs the steer animation clip by hand from the shared Vehicle.steer value.
 */
using UnityEngine;

public class anim : MonoBehaviour
{
	private AnimationState animVolant;

	public void Start()
	{
		animVolant = animation["steer"];
		// Speed 0 stops playback, so only normalizedTime moves the clip.
		animVolant.speed = 0;
	}
	public void Update()
	{
		// Steer -1..1 maps to 0..1; for example, steer 0 gives 0.5, clamped away from the clip
		// ends.
		if(!game_manager_script.pause_bool)
			animVolant.normalizedTime = Mathf.Clamp((Vehicle.steer+1)/2, 0.05f,0.95f);
	}
}
