// Stand-in for the game's error-report server client: records each message, sends nothing.
using System.Collections.Generic;

namespace App.Server
{
	public static class ErrorServerRequest
	{
		public static readonly List<string> Sent = new List<string>();

		public static void Log(string message)
		{
			Sent.Add(message);
		}
	}
}
