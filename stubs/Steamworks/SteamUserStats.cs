// Stand-in for the Steam user-stats service: not signed in, so every request fails and nothing is read or kept.
namespace Steamworks
{
	public static class SteamUserStats
	{
		public static bool RequestCurrentStats()
		{
			return false;
		}

		public static bool GetAchievement(string name, out bool achieved)
		{
			achieved = false;
			return false;
		}

		public static string GetAchievementDisplayAttribute(string name, string key)
		{
			return string.Empty;
		}

		public static bool GetStat(string name, out int data)
		{
			data = 0;
			return false;
		}

		public static bool SetStat(string name, int data)
		{
			return false;
		}

		public static bool SetAchievement(string name)
		{
			return false;
		}

		public static bool StoreStats()
		{
			return false;
		}
	}
}
