using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

// Runs the built host as the player does: commands on standard input, everything printed comes back;
// no script may throw (ERROR) and every command must be understood (error:). Then what the job tests share.
public static class HostRun
{
	public static string Run(string commands, string prefsFile = null, string proxy = null)
	{
		var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
		};
		start.Environment["PLAYERPREFS_FILE"] = prefsFile ?? Path.GetTempFileName();
		start.Environment["http_proxy"] = proxy ?? "http://127.0.0.1:9";
		using var host = Process.Start(start);
		var err = host.StandardError.ReadToEndAsync();
		host.StandardInput.Write(commands);
		host.StandardInput.Close();
		string output = host.StandardOutput.ReadToEnd() + err.Result;
		host.WaitForExit();
		Assert.DoesNotContain("ERROR", output);
		Assert.DoesNotContain("error:", output);
		return output;
	}

	// What a command printed, up to the next command: After(output, "race", 2) is the third "race" dump.
	public static string After(string output, string command, int n = 0) => output.Split("> " + command + "\n")[n + 1].Split("\n> ")[0];

	// Everything printed from the last time the command was typed.
	public static string Tail(string output, string command) => output.Substring(output.LastIndexOf("> " + command));

	// From the launch (offline) through the menu's race set-up: the name (Bob), the mode, track 1, the easy setting, truck 3 (green).
	public static string Pick(string mode, string name = "Bob") => "offline\nwait 4\ntype nameField " + name + "\npress GUI_functions validName\npress GUI_functions togRace\n"
		+ "press GUI_functions " + mode + "\npress GUI_functions trackSel1\npress GUI_functions diffSel1\npress GUI_functions truckSel3\n";

	// A key skips the track preview 7 s after the pick; 9 s later the countdown is over and the race is on.
	public const string SkipToRace = "wait 7\nkey Space down\nwait 0.2\nkey Space up\nwait 9\n";

	// cp1, cp2, the start line, then on past it as a driving truck goes (the ranks wait while a truck stands on the line).
	public static string Lap(string truck, int wait = 2) =>
		string.Concat(new[] { 1, 2 }.Select(c => "place " + truck + " checkpoints/cp" + c + "\nwait " + wait + "\n"))
		+ "place " + truck + " checkpoints/cp0\nwait 0.1\nplace " + truck + " waypoints/wp1\nwait " + wait + "\n";

	// The start line, then three laps: the race is over for that truck.
	public static string Finish(string truck, int wait = 2) => "place " + truck + " checkpoints/cp0\nwait " + wait + "\n" + Lap(truck, wait) + Lap(truck, wait) + Lap(truck, wait);

	// The web-services stand-in on a free loopback port with its data in dir; proxy is its address for http_proxy.
	public static Server StartServer(string dir, out string proxy)
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		proxy = "http://127.0.0.1:" + port;
		var server = new Server(port, dir) { Log = line => { } };
		server.Start();
		return server;
	}
}
