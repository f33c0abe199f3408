using System;
using System.Diagnostics;
using System.IO;

// Runs the built host as the player does: commands on standard input, everything printed comes back.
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
		string output = host.StandardOutput.ReadToEnd();
		host.WaitForExit();
		return output + err.Result;
	}
}
