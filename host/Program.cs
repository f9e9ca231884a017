using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The start: loads the level named on the command line and steps frames until it ends or the
	/// frame limit passes.
	///   Cutscene NAME [--frames N] [--press FRAME]   (the press is the Escape key)
	///   Level|MainMenu [--frames N] [--keys FRAME[-FRAME]:KEY,...] [--gog] [--workshop] [--ui FRAME:WINDOW/PART[=TEXT],...] [--server FILE]
	///   Credits [--frames N]
	///   --server FILE hands the chat-viewer server's messages of the file to the game (see Server)
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			var level = args.Length > 0 ? args[0] : string.Empty;
			if (level != Levels.CUTSCENE && level != Levels.LEVEL && level != Levels.MAIN_MENU && level != Levels.CREDITS || level == Levels.CUTSCENE && args.Length < 2)
			{
				Console.Error.WriteLine("usage: Cutscene <name> [--frames N] [--press FRAME] | Level|MainMenu [--frames N] [--keys FRAME[-FRAME]:KEY,...] [--gog] [--workshop] [--ui FRAME:WINDOW/PART[=TEXT],...] [--server FILE] | Credits [--frames N]");
				return 2;
			}
			var frames = 5000;
			var server = new Server(new string[0]);
			var press = -1;
			var ui = string.Empty;
			var keys = new List<Tuple<int, int, KeyCode>>();
			for (var i = 1; i < args.Length; i++)
			{
				if (args[i] == "--frames") frames = int.Parse(args[++i]);
				else if (args[i] == "--press") press = int.Parse(args[++i]);
				else if (args[i] == "--gog") GameOptionsController.Instance.IsGOG = true;
				else if (args[i] == "--workshop") App.Loaders.EnterPointGame.IsWorkshop = true;
				else if (args[i] == "--ui") ui = args[++i];
				else if (args[i] == "--keys") keys = ParseKeys(args[++i]);
				else if (args[i] == "--server") server = new Server(System.IO.File.ReadLines(args[++i]));
			}
			Levels.Register();
			if (level == Levels.CUTSCENE)
			{
				CutsceneController.CutscenesEn cutscene;
				if (!Enum.TryParse(args[1], out cutscene))
				{
					Console.Error.WriteLine("unknown cutscene: " + args[1] + "; one of " + string.Join(", ", Enum.GetNames(typeof(CutsceneController.CutscenesEn))));
					return 2;
				}
				EnterPointCutscene.Cutscene = cutscene;
				keys.Add(Tuple.Create(press, press, KeyCode.Escape));
			}
			PlayerLoop.LoadLevel(level);
			for (var frame = 0; frame < frames; frame++)
			{
				server.HandOn(frame);
				foreach (var key in keys.Select(k => k.Item3).Distinct().ToList())
					Input.SetKey(key, keys.Any(k => k.Item3 == key && k.Item1 <= frame && frame <= k.Item2));
				InterfaceInput.Act(ui, frame);
				PlayerLoop.Step();
				if (Application.loadedLevelName != level)
				{
					Console.WriteLine("Frame " + frame + ": " + level + " finished, " + Application.loadedLevelName + " asked for");
					return 0;
				}
			}
			Console.WriteLine("Frame limit " + frames + " reached" + (level == Levels.CUTSCENE ? "; cutscene finished: " + CutsceneController.IsFinished : string.Empty));
			return 0;
		}

		/// <summary>
		/// "10:D" presses D for frame 10; "10-40:D" holds it from frame 10 to 40.
		/// </summary>
		private static List<Tuple<int, int, KeyCode>> ParseKeys(string script)
		{
			var keys = new List<Tuple<int, int, KeyCode>>();
			foreach (var entry in script.Split(',').Where(e => e.Length > 0))
			{
				var parts = entry.Split(':');
				var range = parts[0].Split('-');
				keys.Add(Tuple.Create(int.Parse(range[0]), int.Parse(range[range.Length - 1]), (KeyCode)Enum.Parse(typeof(KeyCode), parts[1])));
			}
			return keys;
		}
	}
}
