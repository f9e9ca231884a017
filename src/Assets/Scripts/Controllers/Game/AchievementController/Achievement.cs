using System;
using Assets.Scripts.Controllers.Game.AchievementController.GOG;

namespace Assets.Scripts.Controllers.Game.AchievementController
{
	/// <summary>
	/// One entry of AchievementController's list. It counts the events that carry its own id (a
	/// Steam id and a GOG id never match each other) and calls its storefront callback once the
	/// count reaches the goal: an Instant entry at once, a FinishLevel entry when the level ends.
	/// A repeatable entry then starts again from its start count; any other reports only once.
	/// </summary>
	public class Achievement
	{
		public enum TypeE
		{
			Instant,
			FinishLevel
		}

		private readonly Enum id;
		private readonly TypeE type;
		private readonly Action onComplete;
		private readonly bool repeatable;
		private readonly int startCount;
		private readonly int goal;
		private int count;
		private bool done;

		public Achievement(SteamStatsAndAchievements.EClientGameState id, TypeE type, Action onComplete, bool repeatable, int startCount, int goal)
			: this((Enum)id, type, onComplete, repeatable, startCount, goal)
		{
		}

		public Achievement(GOGStatsAndAchievements.EClientGameState id, TypeE type, Action onComplete, bool repeatable, int startCount, int goal)
			: this((Enum)id, type, onComplete, repeatable, startCount, goal)
		{
		}

		private Achievement(Enum id, TypeE type, Action onComplete, bool repeatable, int startCount, int goal)
		{
			this.id = id;
			this.type = type;
			this.onComplete = onComplete;
			this.repeatable = repeatable;
			this.startCount = startCount;
			this.goal = goal;
			this.count = startCount;
		}

		public void ProcessAchievement(SteamStatsAndAchievements.EClientGameState eventId, int value)
		{
			Process(eventId, value);
		}

		public void ProcessAchievement(GOGStatsAndAchievements.EClientGameState eventId, int value)
		{
			Process(eventId, value);
		}

		public void ResetAchievement(SteamStatsAndAchievements.EClientGameState eventId)
		{
			Reset(eventId);
		}

		public void ResetAchievement(GOGStatsAndAchievements.EClientGameState eventId)
		{
			Reset(eventId);
		}

		/// <summary>
		/// Only FinishLevel entries act here; what they counted during the level decides.
		/// </summary>
		public void ProcessAchievementFinishLevel()
		{
			if (type == TypeE.FinishLevel)
			{
				TryComplete();
			}
		}

		/// <summary>
		/// A negative value takes progress back, as an alarm does for CompleteLevelWithoutAlarm.
		/// </summary>
		private void Process(Enum eventId, int value)
		{
			if (done || !id.Equals(eventId))
			{
				return;
			}
			count += value;
			if (type == TypeE.Instant)
			{
				TryComplete();
			}
		}

		private void Reset(Enum eventId)
		{
			if (id.Equals(eventId))
			{
				count = startCount;
			}
		}

		private void TryComplete()
		{
			if (done || count < goal)
			{
				return;
			}
			if (repeatable)
			{
				count = startCount;
			}
			else
			{
				done = true;
			}
			onComplete();
		}
	}
}
