using System;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The start: loads the level named on the command line and steps frames until it ends or the
	/// frame limit passes.
	/// Cutscene: Cutscene NAME [--frames N] [--press FRAME] (the press is the Escape key).
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 2 || args[0] != Levels.Cutscene)
			{
				Console.Error.WriteLine("usage: Cutscene <name> [--frames N] [--press FRAME]");
				return 2;
			}
			var frames = 5000;
			var press = -1;
			for (var i = 2; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
				else if (args[i] == "--press") press = int.Parse(args[i + 1]);
			}
			CutsceneController.CutscenesEn cutscene;
			if (!Enum.TryParse(args[1], out cutscene))
			{
				Console.Error.WriteLine("unknown cutscene: " + args[1] + "; one of " + string.Join(", ", Enum.GetNames(typeof(CutsceneController.CutscenesEn))));
				return 2;
			}
			Levels.Register();
			EnterPointCutscene.Cutscene = cutscene;
			PlayerLoop.LoadLevel(Levels.Cutscene);
			for (var frame = 0; frame < frames; frame++)
			{
				Input.SetKey(KeyCode.Escape, frame == press);
				PlayerLoop.Step();
				if (Application.loadedLevelName != Levels.Cutscene)
				{
					Console.WriteLine("Frame " + frame + ": cutscene finished, " + Application.loadedLevelName + " asked for");
					return 0;
				}
			}
			Console.WriteLine("Frame limit " + frames + " reached; cutscene finished: " + CutsceneController.IsFinished);
			return 0;
		}
	}
}
