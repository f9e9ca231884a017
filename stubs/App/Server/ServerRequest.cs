// Stand-in for the game's server requests: records each request, sends nothing.
using System.Collections.Generic;

namespace App.Server
{
	public static class ServerRequest
	{
		public static readonly List<string> Sent = new List<string>();

		public static void MakeBribe()
		{
			Sent.Add("MakeBribe");
		}

		public static void DecreaseNamedCharacterCount(string userName)
		{
			Sent.Add("DecreaseNamedCharacterCount:" + userName);
		}

		public static void SendMaxAvailableCharacterCount(int count)
		{
			Sent.Add("SendMaxAvailableCharacterCount:" + count);
		}
	}
}
