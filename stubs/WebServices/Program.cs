// Stand-in for the game's web services: starts Server (see Server.cs) and runs until killed.
// Usage: WebServices [PORT [DATADIR]] (default port 8080, data in the current directory).
using System;
using System.Threading;

public static class Program
{
	public static void Main(string[] args)
	{
		string port = args.Length > 0 ? args[0] : "8080";
		string dataDir = args.Length > 1 ? args[1] : ".";
		Server server = new Server(int.Parse(port), dataDir);
		server.Start();
		Console.WriteLine("web services on port " + port + ", data in " + System.IO.Path.GetFullPath(dataDir));
		Thread.Sleep(Timeout.Infinite);
	}
}
