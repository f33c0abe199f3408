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

	public override void Update ()
	{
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

		currentSpeed = transform.InverseTransformDirection(rigidbody.velocity).z * 3.6f;
		Check_If_Car_Is_Flipped();
		ApplySteering();
		SoundManager();
		UpdateGears();
		getNearest();
		ApplyThrottle();
		UpdateWheelGraphics();
		// Same end as Vehicle's: the first start-line crossing only starts lap counting.
		if(truckClassReference.lap == game_manager_script.lapMax+1 && scene_manager_script.gameMode != 1)
		{
			endRace = true;
			initTime = 0;
		}
		if(initTime!=0) truckClassReference.totalTime = Time.time - initTime;
		if(initLapTime!=0) lapTimer = Time.time - initLapTime;
	}

	/// <summary>
	/// Vehicle's checkpoint rule (checkpoint 0 counts only after the others in order), counting
	/// the lap and lap time of this truck alone.
	/// </summary>
	public override void OnTriggerEnter(Collider other)
	{
		if(other==game_manager_script.checkpoints[0] && check == game_manager_script.lapMax)
		{
			if(firstTime) firstTime = false;
			else
			{
				stopLapTimer();
				startLapTimer();
			}
			check = 1;
			truckClassReference.lap = truckClassReference.lap+1;
		}
		else if(other == game_manager_script.checkpoints[check]) check++;
	}
}
