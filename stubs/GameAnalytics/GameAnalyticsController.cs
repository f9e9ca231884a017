// Stand-in for the analytics service: records each event it is sent, sends nothing.
using System;
using System.Collections.Generic;

public static class GameAnalyticsController
{
	public static readonly List<string> Events = new List<string>();

	public static void CompleteAchievementEvent(string achievement)
	{
		Events.Add("CompleteAchievement:" + achievement);
	}

	public static void PlayTutorialEvent(int step)
	{
		Events.Add("PlayTutorial:" + step);
	}

	public static void OpenCharacterEvent(Enum character)
	{
		Events.Add("OpenCharacter:" + character);
	}
}
