using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part. Usage: Example [--save DIR] [COMMAND_FILE]; commands are
/// read one a line from the file or standard input (see Commands).
/// </summary>
public static class Program {
	public static void Main(string[] args) {
		string save = "save";
		TextReader input = Console.In;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--save") save = args[++i];
			else input = File.OpenText(args[i]);
		}
		Scenes.Start(save);
		string line;
		while (!Commands.Ended && (line = input.ReadLine()) != null) {
			Commands.Run(line);
		}
		Commands.End();
	}
}
