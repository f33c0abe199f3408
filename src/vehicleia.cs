using UnityEngine;

/// <summary>
/// The opponents' driver: Vehicle's own driving code, always steered by GetAutomaticInput along
/// the waypoints. Its race state lives in truckClassReference only; it never writes the player's
/// (game_manager_script.lapNum and vitesse, the HUD lap timer, scene_manager_script.score and pos).
/// </summary>
[System.Serializable]
public class vehicleia : Vehicle
{
	/// <summary>
	/// Set by game_manager_script.initTrucks: 3 on the easiest setting, 1 or 2 on the hardest.
	/// </summary>
	public int difficulty = 3;
	/// <summary>
	/// This truck's own inputs: Vehicle.throttle and steer are static and belong to the player's
	/// truck, so they are swapped in only while this truck drives.
	/// </summary>
	private float ownThrottle;
	private float ownSteer;

	public override void Update ()
	{
		float playerThrottle = throttle;
		float playerSteer = steer;
		throttle = ownThrottle;
		steer = ownSteer;
		GetAutomaticInput();
		// 60 km/h during the start phase and after the last lap, as for the player. Once the race
		// is on, each difficulty step above 1 takes 10 km/h off the player's top speed of 160:
		// 1 gives 160, 2 gives 150, 3 gives 140.
		if(initRaceTruck)
		{
			maxSpeed = 60;
			if(!game_manager_script.raceInit)
			{
				maxSpeed = 160 - 10 * (difficulty - 1);
				initRaceTruck = false;
				startTimer();
				stopLapTimer();
				startLapTimer();
			}
		}
		else if(endRace) maxSpeed = 60;

		Drive();
		// Same end as Vehicle's: the first start-line crossing only starts lap counting.
		if(truckClassReference.lap == game_manager_script.lapMax+1 && scene_manager_script.gameMode != 1)
		{
			endRace = true;
			initTime = 0;
		}
		if(initTime!=0) truckClassReference.totalTime = Time.time - initTime;
		if(initLapTime!=0) lapTimer = Time.time - initLapTime;
		ownThrottle = throttle;
		ownSteer = steer;
		throttle = playerThrottle;
		steer = playerSteer;
	}

	/// <summary>
	/// Vehicle's checkpoint rule counts the lap in truckClassReference; the player's lap count and
	/// HUD lap timer stay untouched.
	/// </summary>
	public override void countPlayerLap(bool timed)
	{
	}
}
