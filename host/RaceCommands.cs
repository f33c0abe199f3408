using System.Linq;
using UnityEngine;
using static Game;

// The race commands: what stands in for the physics the engine would simulate, and the race dump.
// Objects are found by Game.Obj, which also knows the trucks as "player" and "truck0".."truck5".
public static partial class RaceScenes
{
	public static void AddCommands(Game game)
	{
		// place <obj> <x> <y> <z> [yaw] | place <obj> <other>: moves an object (to another one's position and heading).
		game.Commands["place"] = a =>
		{
			var o = Obj(a[1]);
			var to = a.Length == 3 ? Obj(a[2]) : null;
			o.transform.position = to != null ? to.transform.position : new Vector3(F(a[2]), F(a[3]), F(a[4]));
			if (to != null) o.transform.rotation = to.transform.rotation;
			else if (a.Length > 5) o.transform.eulerAngles = new Vector3(0, F(a[5]), 0);
		};
		// turn <obj> <x> <y> <z>: sets its rotation in degrees (z rolls it on its side).
		game.Commands["turn"] = a => Obj(a[1]).transform.eulerAngles = new Vector3(F(a[2]), F(a[3]), F(a[4]));
		// wheels <truck> <grounded 0|1> [forwardSlip sidewaysSlip friction]: every wheel's ground contact.
		game.Commands["wheels"] = a => Wheels(a);
		// speed <truck> <km/h> [rpm]: velocity along its heading, and the wheels' rpm.
		game.Commands["speed"] = a =>
		{
			var t = Obj(a[1]);
			t.rigidbody.velocity = t.transform.forward * (F(a[2]) / 3.6f);
			if (a.Length > 3) foreach (var w in WheelColliders(t)) w.rpm = F(a[3]);
		};
		// hit <truck> <speed> <layer>: a collision at that speed against an object on that layer;
		// hit <truck> off: the contact with the object last hit ends.
		game.Commands["hit"] = a =>
		{
			var t = Obj(a[1]);
			if (a[2] == "off")
			{
				EngineHost.Uncollide(t, wall);
				return;
			}
			string name = "wall layer " + a[3];
			wall = GameObject.Find(name) ?? new GameObject(name);
			wall.layer = int.Parse(a[3]);
			EngineHost.Collide(t, wall, F(a[2]));
		};
		// apppause 1|0: the application goes to the background / comes back.
		game.Commands["apppause"] = a => EngineHost.ApplicationPause(a[1] == "1");
		// race: the race state (see Race below).
		game.Commands["race"] = a => Race();
	}

	static GameObject wall;

	static WheelCollider[] WheelColliders(GameObject truck) =>
		truck.transform.Cast<Transform>().Select(c => c.GetComponent<WheelCollider>()).Where(w => w != null).ToArray();

	// The wheels touch the track's "ground" (friction 0.6, the default) or "road" (0.25).
	static void Wheels(string[] a)
	{
		var t = Obj(a[1]);
		float friction = a.Length > 5 ? F(a[5]) : 0.6f;
		var ground = EngineHost.SceneObjects().Select(o => o.GetComponent<BoxCollider>())
			.FirstOrDefault(c => c != null && !c.isTrigger && c.material.dynamicFriction == friction)
			?? throw new System.Exception("no ground with friction " + N(friction));
		foreach (var w in WheelColliders(t))
		{
			var hit = new WheelHit { point = w.transform.position - new Vector3(0, 0.5f, 0), normal = Vector3.up, collider = ground };
			if (a.Length > 4) { hit.forwardSlip = F(a[3]); hit.sidewaysSlip = F(a[4]); }
			w.SetGroundHit(a[2] == "1", hit);
		}
	}

	// race: one line for the race, the HUD's speed gauge, one line per truck, then the player's truck and the main camera.
	static void Race()
	{
		Say("race lap=" + game_manager_script.lapNum + " pos=" + game_manager_script.pos + "/" + game_manager_script.playerMax
			+ " timer=" + N(game_manager_script.timer) + " lapTimer=" + N(game_manager_script.lapTimer) + " raceInit=" + game_manager_script.raceInit
			+ " pause=" + game_manager_script.pause_bool + " timeScale=" + N(Time.timeScale) + " points=" + string.Join(",", scene_manager_script.playersPts.Cast<object>()));
		var hud = GameObject.Find("GUI_inputs");
		if (hud != null) Say("hud gauge=" + N(hud.GetComponent<gui_script>().pack.GetComponent<PackedSprite>().GetAnim("AnimationSpeed").clipPosition));
		var trucks = game_manager_script.truckArray;
		if (trucks == null || GameObject.Find("game_manager") == null) return;
		for (int i = 0; i < trucks.Length; i++)
		{
			var c = trucks[i];
			if (c == null || c.truck == null) continue;
			var w = WheelColliders(c.truck);
			var paint = c.truck.transform.Find("truck_body") ?? c.truck.transform.Find("body/truck_body");
			Say("truck" + i + " " + c.Name + " colour=" + paint.renderer.material.name + " lap=" + c.lap + " rank=" + c.rank
				+ " curvePoint=" + c.curvePoint + " time=" + N(c.totalTime) + " best=" + N(c.bestLap) + " motor=" + N(w[2].motorTorque)
				+ " brake=" + N(w[0].brakeTorque) + " steer=" + N(w[0].steerAngle) + " at " + V(c.truck.transform.position));
		}
		var p = GameObject.FindWithTag("Player");
		if (p == null) return;
		var v = p.GetComponent<Vehicle>();
		var gear = typeof(Vehicle).GetField("currentGear", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(v);
		var marks = GameObject.FindWithTag("skidmark").GetComponent<Skidmarks>().marks;
		var gm = GameObject.Find("game_manager").GetComponent<game_manager_script>();
		Say("player speed=" + gm.vitesse + " gear=" + gear + " brakeLight=" + v.brakeObject.active + " particles=" + v.partL.particleEmitter.emit
			+ " skidmarks=" + (marks == null ? 0 : marks.Count(k => k != null)) + " chocFX=" + v.chocFX.active
			+ " body=" + v.bodyObj.active + " cockpit=" + v.cockpitObj.active + " wheel=" + N(p.transform.Find("cockpit/steering_wheel").animation["steer"].normalizedTime)
			+ " rot=" + V(p.transform.eulerAngles));
		Say("player sounds " + string.Join(" ", new[] { v.engineIdleSrc, v.engineLowOnSrc, v.engineHighOnSrc, v.engineLowOffSrc, v.chocLow, v.chocHigh }
			.Select(s => s.gameObject.name + "=" + N(s.volume) + "/" + N(s.pitch) + (s.isPlaying ? "" : "(off)"))));
		var cam = gm.mainCamera;
		Say("camera at " + V(cam.transform.position) + " " + (cam.GetComponent<SmoothFollow>().enabled ? "SmoothFollow" : cam.GetComponent<internalCam>().enabled ? "internalCam" : "none")
			+ " fov=" + N(cam.fieldOfView));
	}
}
