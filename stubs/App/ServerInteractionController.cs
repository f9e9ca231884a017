// Stand-in for the game's server connection: keeps the state the server reports and records and prints each requested action; connects to nothing.
using System.Collections.Generic;

namespace App
{
	public static class ServerInteractionController
	{
		public enum ServerConnectionActionE
		{
			Reconnect,
			Disconect
		}

		public enum ServerConnectionStateE
		{
			Disconected,
			Connected
		}

		public static readonly List<ServerConnectionActionE> Actions = new List<ServerConnectionActionE>();
		public static ServerConnectionStateE State = ServerConnectionStateE.Disconected;

		public static void ChangeConnectionAction(ServerConnectionActionE action)
		{
			Actions.Add(action);
			System.Console.WriteLine("Server connection action: " + action);
		}

		public static void ChangeConnectionState(ServerConnectionStateE state)
		{
			State = state;
		}
	}
}
