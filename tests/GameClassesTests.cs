using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Rules of the game's own missing classes, run in-process on the engine stand-in.
public class GameClassesTests
{
	[Fact]
	public void SkidMarksJoinStripsInARingThatOverwritesTheOldest()
	{
		EngineHost.Reset();
		var marks = new GameObject("track").AddComponent<Skidmarks>();
		marks.maxMarks = 3;
		int a = marks.AddSkidMark(new Vector3(0, 0, 0), -Vector3.up, 0.5f, -1, 0.5f);
		int b = marks.AddSkidMark(new Vector3(0, 0, 1), -Vector3.up, 0.5f, a, 0.5f);
		int c = marks.AddSkidMark(new Vector3(5, 0, 0), -Vector3.up, 4f, -1, 0.3f);
		Assert.Equal(3, new HashSet<int> { a, b, c }.Count);
		Assert.Equal(-1, marks.marks[a].lastIndex);
		Assert.Equal(a, marks.marks[b].lastIndex);
		Assert.Equal(-1, marks.marks[c].lastIndex);
		Assert.Equal(0.3f, marks.marks[c].intensity, 4);
		// The ring is full: the next mark takes the oldest slot.
		int d = marks.AddSkidMark(new Vector3(0, 0, 2), -Vector3.up, 0.5f, b, 0.5f);
		Assert.Equal(a, d);
		Assert.Equal(2f, marks.marks[d].pos.z);
		Assert.Equal(b, marks.marks[d].lastIndex);
	}

	[Fact]
	public void HarderAiTruckStillPullsAtASpeedWhereAnEasierOneStopsWhateverThePlayerPresses()
	{
		vehicleia[] trucks = Race(1, 3);
		foreach (vehicleia t in trucks)
			t.rigidbody.velocity = t.transform.forward * (145 / 3.6f);
		Vehicle.throttle = -1; // the player brakes
		EngineHost.Frame(0.05f);
		Assert.Equal(0f, RearTorque(trucks[0])); // start phase: both held to 60 km/h
		Assert.Equal(0f, RearTorque(trucks[1]));
		game_manager_script.raceInit = false;
		EngineHost.Frame(0.05f);
		Assert.True(RearTorque(trucks[0]) > 0);
		Assert.Equal(0f, RearTorque(trucks[1]));
		Assert.Equal(-1f, Vehicle.throttle);
	}

	static float RearTorque(Vehicle v)
	{
		return v.transform.Find("wheel_RL Collider").GetComponent<WheelCollider>().motorTorque;
	}

	// The game's track 1 and opponent truck (host/RaceScenes), one truck per difficulty on the start
	// points, and the game manager (its script disabled so its Start does not load the race scenes).
	static vehicleia[] Race(params int[] difficulties)
	{
		EngineHost.Reset();
		scene_manager_script.gameMode = 2;
		game_manager_script.lapMax = 3;
		var trucks = new List<vehicleia>();
		EngineHost.RegisterScene("ai_race", () =>
		{
			var manager = new GameObject("game_manager").AddComponent<game_manager_script>();
			manager.fadePannel_S = new GameObject("fade").AddComponent<GUITexture>();
			manager.enabled = false;
			RaceScenes.Track(1);
			var prefab = RaceScenes.Truck("iaTruck", true).GetComponent<vehicleia>();
			for (int i = 0; i < difficulties.Length; i++)
			{
				Transform start = GameObject.Find("start" + (i + 1)).transform;
				var truck = (vehicleia)Object.Instantiate(prefab, start.position, start.rotation);
				truck.difficulty = difficulties[i];
				truck.truckClassReference = new truckClass();
				trucks.Add(truck);
			}
		});
		EngineHost.LoadScene("ai_race");
		game_manager_script.raceInit = true;
		game_manager_script.lapNum = 0;
		EngineHost.Frame(0.05f);
		return trucks.ToArray();
	}
}
