// The player: `Player [--data DIR] [--script FILE] [--scene NAME]`, then commands one a line.
using System;
using System.IO;

static class Program
{
	static int Main(string[] args)
	{
		string data = ".playerdata", script = null, scene = "Logo";
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--data") data = args[i + 1];
			else if (args[i] == "--script") script = args[i + 1];
			else if (args[i] == "--scene") scene = args[i + 1];
			else { Console.Error.WriteLine("usage: Player [--data DIR] [--script FILE] [--scene NAME]"); return 2; }
		}
		PlayerSession session = new PlayerSession(data, Console.Out, scene);
		TextReader input = script != null ? new StreamReader(script) : Console.In;
		string line;
		while (!session.Quit && (line = input.ReadLine()) != null) session.Do(line);
		return 0;
	}
}
