// The player: starts the game at the home page and reads commands, one a line, from standard input;
// after each it prints the screen as text. See README.md for the commands.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Commands.frameSleep = 2;
		SceneBuilder.Build();
		Commands.Run(Commands.settleSeconds);
		Console.Write(Commands.Describe());
		string line;
		while (!Application.hasQuit && (line = Console.ReadLine()) != null)
		{
			string error = Commands.Execute(line);
			if (error != null) Console.WriteLine("? " + error);
			if (!Application.hasQuit) Console.Write(Commands.Describe());
		}
		return 0;
	}
}
