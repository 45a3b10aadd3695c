// The start: stands in for the engine's player. It registers the levels, loads one and feeds input read from stdin.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int level = 0;
		RuntimePlatform platform = RuntimePlatform.Android;
		// Arguments are read as flag and value pairs, so a lone trailing word is ignored. For
		// example, "--level 2 --platform IPhonePlayer" sets both values, while any other flag
		// prints the usage line and exits with code 2.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--level") {
				level = int.Parse(args[i + 1]);
			}
			else if (args[i] == "--platform") {
				platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]);
			}
			else {
				Console.Error.WriteLine("usage: Host [--level N] [--platform NAME]");
				return 2;
			}
		}

		Engine.Reset();
		Engine.platform = platform;
		Scenes.Register();
		Engine.LoadLevel(level);
		// One step of 1/30 second runs after the load, before the first command is read. Every
		// command below that changes input also runs one such step, so its effect shows before the
		// next line is read.
		Engine.Step(1 / 30f);

		string line;
		while ((line = Console.ReadLine()) != null) {
			// The line is split into at most two parts, the command and everything after it. This
			// keeps a button name such as "Buy Yes" whole in rest.
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}
			string rest = words.Length > 1 ? words[1] : "";
			switch (words[0]) {
			case "quit":
				return 0;
			case "wait":
				Engine.Run(Number(rest));
				break;
			case "key":
				// The text must name a KeyCode member exactly, since Enum.Parse is called without
				// ignoring case.
				Engine.Key((KeyCode)Enum.Parse(typeof(KeyCode), rest));
				Engine.Step(1 / 30f);
				break;
			case "click":
				// A missing button is reported, but the frame still advances, as it does for every
				// other input command.
				if (!Engine.Click(rest)) {
					Console.WriteLine("no button " + rest);
				}
				Engine.Step(1 / 30f);
				break;
			case "touch":
			case "drag":
				// Both touch and drag expect two numbers, x then y.
				string[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (words[0] == "touch") {
					Engine.Touch(Number(xy[0]), Number(xy[1]));
				}
				else {
					Engine.Drag(Number(xy[0]), Number(xy[1]));
				}
				Engine.Step(1 / 30f);
				break;
			case "release":
				Engine.Release();
				Engine.Step(1 / 30f);
				break;
			case "pause":
			case "resume":
				// One call covers both commands: the flag is true only for "pause".
				Engine.Pause(words[0] == "pause");
				Engine.Step(1 / 30f);
				break;
			case "screen":
				// Printing the screen does not advance time.
				foreach (string shown in Engine.ScreenLines()) {
					Console.WriteLine(shown);
				}
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
			}
		}
		// The end of input exits with 0, the same as "quit".
		return 0;
	}

	/// <summary>
	/// Invariant culture makes "0.5" parse the same way whatever the machine's locale.
	/// </summary>
	private static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
}
