// dotnet run --project host -- [script-file]: starts the game from its first scene and runs the input script.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		GameHost.Setup(false);
		string[] script = args.Length > 0 ? File.ReadAllLines(args[0]) : null;
		bool ok = GameHost.Run(script);
		Console.Out.Flush();
		return ok ? 0 : 1;
	}
}
