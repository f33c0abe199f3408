using System;

// The start: builds the scenes, loads the first one, then runs the commands read from standard input.
public static class Program
{
	public static void Main()
	{
		var game = new Game();
		game.Start();
		string line;
		while ((line = Console.ReadLine()) != null) game.Do(line);
	}
}
