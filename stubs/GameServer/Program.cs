// Starts the game server stand-in on 127.0.0.1 at the port given on the command line (default 8080; 0 picks a free one).
using System;
using System.Threading;

public static class Program
{
	public static void Main(string[] args)
	{
		GameServer server = new GameServer(args.Length > 0 ? int.Parse(args[0]) : 8080);
		server.Start();
		Console.WriteLine("Game server listening on http://127.0.0.1:" + server.Port + "/warriors2/trans/");
		Thread.Sleep(Timeout.Infinite);
	}
}
