// Starts the game and reads commands, one a line, from stdin.
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		Host.Start();
		Console.WriteLine("ready: tap x y | drag x1 y1 x2 y2 | press <object path> <method> | back | pause | resume | wait <seconds> | show");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit" || !Host.Do(line))
				break;
		}
	}
}
