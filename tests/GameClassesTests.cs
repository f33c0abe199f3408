using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Rules of the game's own missing classes (issue 4), run in-process on the engine stand-in.
public class GameClassesTests
{
	[Fact]
	public void PadIsDownOnlyWhileAFingerLiesInsideItsZone()
	{
		EngineHost.Reset();
		var pad = new GameObject("pad").AddComponent<SN_JoystickNGUIVersion>();
		pad.boundary.min = new Vector2(10, 20);
		pad.boundary.max = new Vector2(110, 70);
		Assert.False(pad.IsFingerDown());
		Input.SetTouches(new Vector2(500, 500), new Vector2(111, 40), new Vector2(60, 71));
		Assert.False(pad.IsFingerDown());
		Input.SetTouches(new Vector2(500, 500), new Vector2(60, 20));
		Assert.True(pad.IsFingerDown());
	}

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
	public void AiTruckCountsItsOwnLapOnlyAfterTheCheckpointsInOrder()
	{
		vehicleia truck = Race(3)[0];
		Pass(truck, 0); // the first start-line crossing starts lap counting
		Assert.Equal(1, truck.truckClassReference.lap);
		Pass(truck, 2);
		Pass(truck, 0);
		Assert.Equal(1, truck.truckClassReference.lap);
		Pass(truck, 1);
		Pass(truck, 2);
		Pass(truck, 0);
		Assert.Equal(2, truck.truckClassReference.lap);
		Assert.Equal(0, game_manager_script.lapNum);
	}

	[Fact]
	public void HarderAiTruckStillPullsAtASpeedWhereAnEasierOneStops()
	{
		vehicleia[] trucks = Race(1, 3);
		foreach (vehicleia t in trucks)
			t.rigidbody.velocity = new Vector3(0, 0, 145 / 3.6f);
		Vehicle.throttle = 1;
		EngineHost.Frame(0.05f);
		Assert.Equal(0f, RearTorque(trucks[0])); // start phase: both held to 60 km/h
		Assert.Equal(0f, RearTorque(trucks[1]));
		game_manager_script.raceInit = false;
		EngineHost.Frame(0.05f);
		Assert.True(RearTorque(trucks[0]) > 0);
		Assert.Equal(0f, RearTorque(trucks[1]));
	}

	static float RearTorque(Vehicle v)
	{
		return v.transform.Find("RL Collider").GetComponent<WheelCollider>().motorTorque;
	}

	static void Pass(Vehicle v, int checkpoint)
	{
		v.transform.position = game_manager_script.checkpoints[checkpoint].transform.position;
		EngineHost.Frame(0.05f);
		v.transform.position = Vector3.zero;
		EngineHost.Frame(0.05f);
	}

	// A race scene with the minimum Vehicle touches: waypoints, four trigger checkpoints, the
	// game manager (its script disabled so its Start does not load the race scenes), the skid mark
	// track and one AI truck per difficulty.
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
			var track = new GameObject("track");
			track.tag = "skidmark";
			track.AddComponent<Skidmarks>();
			var waypoints = new Transform[8];
			for (int i = 0; i < waypoints.Length; i++)
			{
				waypoints[i] = new GameObject("wp" + i).transform;
				waypoints[i].position = new Vector3(0, 0, 10 * i);
			}
			game_manager_script.waypoints = waypoints;
			var checkpoints = new Collider[4];
			for (int i = 0; i < checkpoints.Length; i++)
			{
				var box = new GameObject("cp" + i).AddComponent<BoxCollider>();
				box.transform.position = new Vector3(100 * (i + 1), 0, 0);
				box.size = new Vector3(10, 10, 10);
				box.isTrigger = true;
				checkpoints[i] = box;
			}
			game_manager_script.checkpoints = checkpoints;
			foreach (int d in difficulties)
				trucks.Add(AiTruck(d));
		});
		EngineHost.LoadScene("ai_race");
		game_manager_script.raceInit = true;
		game_manager_script.lapNum = 0;
		EngineHost.Frame(0.05f);
		return trucks.ToArray();
	}

	static vehicleia AiTruck(int difficulty)
	{
		var truck = new GameObject("ai truck");
		truck.AddComponent<Rigidbody>();
		var v = truck.AddComponent<vehicleia>();
		v.difficulty = difficulty;
		v.truckClassReference = new truckClass();
		v.gearArray = new float[] { 4, 2, 1 };
		v.steeringreduction = 80;
		v.centerOfMassObj = Part(truck, "com").transform;
		v.brakeObject = Part(truck, "brake");
		v.cockpitObj = Part(truck, "cockpit");
		v.bodyObj = Part(truck, "body");
		v.chocFX = Part(truck, "choc");
		v.partL = Part(truck, "partL");
		v.partL.AddComponent<ParticleEmitter>();
		v.partR = Part(truck, "partR");
		v.partR.AddComponent<ParticleEmitter>();
		v.engineIdleSrc = truck.AddComponent<AudioSource>();
		v.engineLowOnSrc = truck.AddComponent<AudioSource>();
		v.engineHighOnSrc = truck.AddComponent<AudioSource>();
		v.engineLowOffSrc = truck.AddComponent<AudioSource>();
		v.frontWheels = new Transform[] { Wheel(truck, "FL"), Wheel(truck, "FR") };
		v.rearWheels = new Transform[] { Wheel(truck, "RL"), Wheel(truck, "RR") };
		return v;
	}

	static Transform Wheel(GameObject truck, string name)
	{
		var wheel = Part(truck, name);
		wheel.AddComponent<Renderer>().bounds = new Bounds(Vector3.zero, Vector3.one);
		return wheel.transform;
	}

	static GameObject Part(GameObject truck, string name)
	{
		var part = new GameObject(name);
		part.transform.parent = truck.transform;
		return part;
	}
}
