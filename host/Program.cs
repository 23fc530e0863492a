// dotnet run --project host: the game, with commands on standard input (README).
using System;

static class Program
{
	static void Main()
	{
		GameHost.Start();
		string line;
		while (!GameHost.Ended && (line = Console.ReadLine()) != null)
		{
			Console.Write(GameHost.Run(line));
			Console.Out.Flush();
		}
	}
}
