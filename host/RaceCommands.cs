using System.Globalization;
using System.Linq;
using UnityEngine;

// The race commands: what stands in for the physics the engine would simulate, and the race dump.
// A truck is named "player" (the object tagged Player), "truck0".."truck5" (its index in
// game_manager_script.truckArray: 0..4 the opponents, 5 the player; 0 the player in training), or any object name or path.
public static partial class RaceScenes
{
	public static void AddCommands(Game game)
	{
		// place <obj> <x> <y> <z> [yaw] | place <obj> <other>: moves an object (to another one's position and heading).
		game.Commands["place"] = a =>
		{
			var o = Find(game, a[1]);
			var to = a.Length == 3 ? game.Obj(a[2]) : null;
			if (o == null || a.Length == 3 && to == null) return;
			o.transform.position = to != null ? to.transform.position : new Vector3(F(a[2]), F(a[3]), F(a[4]));
			if (to != null) o.transform.rotation = to.transform.rotation;
			else if (a.Length > 5) o.transform.eulerAngles = new Vector3(0, F(a[5]), 0);
		};
		// turn <obj> <x> <y> <z>: sets its rotation in degrees (z rolls it on its side).
		game.Commands["turn"] = a => { var o = Find(game, a[1]); if (o != null) o.transform.eulerAngles = new Vector3(F(a[2]), F(a[3]), F(a[4])); };
		// wheels <truck> <grounded 0|1> [forwardSlip sidewaysSlip friction]: every wheel's ground contact.
		game.Commands["wheels"] = a => Wheels(game, a);
		// speed <truck> <km/h> [rpm]: velocity along its heading, and the wheels' rpm.
		game.Commands["speed"] = a =>
		{
			var t = Find(game, a[1]);
			if (t == null) return;
			t.rigidbody.velocity = t.transform.forward * (F(a[2]) / 3.6f);
			if (a.Length > 3) foreach (var w in WheelColliders(t)) w.rpm = F(a[3]);
		};
		// hit <truck> <speed> <layer>: a collision at that speed against an object on that layer.
		game.Commands["hit"] = a =>
		{
			var t = Find(game, a[1]);
			if (t == null) return;
			string name = "wall layer " + a[3];
			var wall = GameObject.Find(name) ?? new GameObject(name);
			wall.layer = int.Parse(a[3]);
			EngineHost.Collide(t, wall, F(a[2]));
		};
		// apppause 1|0: the application goes to the background / comes back.
		game.Commands["apppause"] = a => EngineHost.ApplicationPause(a[1] == "1");
		// race: the race state (see Race below).
		game.Commands["race"] = a => Race();
	}

	static GameObject Find(Game game, string name)
	{
		if (name == "player") return GameObject.FindWithTag("Player");
		if (name.StartsWith("truck") && int.TryParse(name.Substring(5), out int i))
		{
			var t = game_manager_script.truckArray;
			if (t != null && i < t.Length && t[i] != null && t[i].truck != null) return t[i].truck;
			Game.Say("error: no " + name);
			return null;
		}
		return game.Obj(name);
	}

	static WheelCollider[] WheelColliders(GameObject truck) =>
		truck.transform.Cast<Transform>().Select(c => c.GetComponent<WheelCollider>()).Where(w => w != null).ToArray();

	static void Wheels(Game game, string[] a)
	{
		var t = Find(game, a[1]);
		if (t == null) return;
		float friction = a.Length > 5 ? F(a[5]) : 0.6f;
		var ground = EngineHost.SceneObjects().Select(o => o.GetComponent<BoxCollider>())
			.FirstOrDefault(c => c != null && !c.isTrigger && c.material.dynamicFriction == friction);
		if (ground == null)
		{
			ground = new GameObject("ground " + a[5]).AddComponent<BoxCollider>();
			ground.material = new PhysicMaterial { dynamicFriction = friction };
		}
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
		Game.Say("race lap=" + game_manager_script.lapNum + " pos=" + game_manager_script.pos + "/" + game_manager_script.playerMax
			+ " timer=" + N(game_manager_script.timer) + " lapTimer=" + N(game_manager_script.lapTimer) + " raceInit=" + game_manager_script.raceInit
			+ " pause=" + game_manager_script.pause_bool + " timeScale=" + N(Time.timeScale) + " points=" + string.Join(",", scene_manager_script.playersPts.Cast<object>()));
		var hud = GameObject.Find("GUI_inputs");
		if (hud != null) Game.Say("hud gauge=" + N(hud.GetComponent<gui_script>().pack.GetComponent<PackedSprite>().GetAnim("AnimationSpeed").clipPosition));
		var trucks = game_manager_script.truckArray;
		if (trucks == null || GameObject.Find("game_manager") == null) return;
		for (int i = 0; i < trucks.Length; i++)
		{
			var c = trucks[i];
			if (c == null || c.truck == null) continue;
			var w = WheelColliders(c.truck);
			var paint = c.truck.transform.Find("truck_body") ?? c.truck.transform.Find("body/truck_body");
			Game.Say("truck" + i + " " + c.Name + " colour=" + paint.renderer.material.name + " lap=" + c.lap + " rank=" + c.rank
				+ " curvePoint=" + c.curvePoint + " time=" + N(c.totalTime) + " best=" + N(c.bestLap) + " motor=" + N(w[2].motorTorque)
				+ " brake=" + N(w[0].brakeTorque) + " steer=" + N(w[0].steerAngle) + " at " + V(c.truck.transform.position));
		}
		var p = GameObject.FindWithTag("Player");
		if (p == null) return;
		var v = p.GetComponent<Vehicle>();
		var gear = typeof(Vehicle).GetField("currentGear", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(v);
		var marks = GameObject.FindWithTag("skidmark").GetComponent<Skidmarks>().marks;
		var gm = GameObject.Find("game_manager").GetComponent<game_manager_script>();
		Game.Say("player speed=" + gm.vitesse + " gear=" + gear + " brakeLight=" + v.brakeObject.active + " particles=" + v.partL.particleEmitter.emit
			+ " skidmarks=" + (marks == null ? 0 : marks.Count(k => k != null)) + " chocFX=" + v.chocFX.active
			+ " body=" + v.bodyObj.active + " cockpit=" + v.cockpitObj.active + " wheel=" + N(p.transform.Find("cockpit/steering_wheel").animation["steer"].normalizedTime)
			+ " rot=" + V(p.transform.eulerAngles));
		Game.Say("player sounds " + string.Join(" ", new[] { v.engineIdleSrc, v.engineLowOnSrc, v.engineHighOnSrc, v.engineLowOffSrc, v.chocLow, v.chocHigh }
			.Select(s => s.gameObject.name + "=" + N(s.volume) + "/" + N(s.pitch) + (s.isPlaying ? "" : "(off)"))));
		var cam = gm.mainCamera;
		Game.Say("camera at " + V(cam.transform.position) + " " + (cam.GetComponent<SmoothFollow>().enabled ? "SmoothFollow" : cam.GetComponent<internalCam>().enabled ? "internalCam" : "none")
			+ " fov=" + N(cam.fieldOfView));
	}

	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
	static string N(float f) => f.ToString("0.###", CultureInfo.InvariantCulture);
	static string V(Vector3 v) => N(v.x) + "," + N(v.y) + "," + N(v.z);
}
