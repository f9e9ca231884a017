/*
 * Keeps a count for each game event in memory and a fixed table of achievements, each tied to one
 * counter and a threshold. Game code reports events through OnGameStateChange. Each frame, Update
 * turns met thresholds into unlocks: it opens the linked character in the save game, shows the
 * pop-up and reports to analytics. It then writes every mapped counter to the service, retrying
 * until the service accepts them. At load, the service's completed flags and stat values replace
 * the in-memory state, and AchievementController is told the achievements are ready.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Npc;
using Steamworks;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game.AchievementController
{
	/// <summary>
	/// The Steam edition's twin of GOGStatsAndAchievements: mirrors the achievements and counters
	/// held by the Steam user-stats service. OnEnable loads them, OnGameStateChange counts events,
	/// Update unlocks achievements whose thresholds are met and pushes the counters back. Without
	/// an initialized SteamManager nothing loads and Update does nothing.
	/// </summary>
	public class SteamStatsAndAchievements : MonoBehaviour
	{
		/// <summary>
		/// Events passed to OnGameStateChange; the same members as the GOG edition's.
		/// </summary>
		public enum EClientGameState
		{
			/// <summary>
			/// The values follow declaration order, so inserting a member shifts the values of
			/// every member after it.
			/// </summary>
			k_EClientGameActive = 0,
			k_EClientGameWinner,
			k_EClientGameLoser,
			PlayGame,
			UseTrap,
			Kill,
			HideBody,
			PassLevelWithoutTraps,
			Kill5PeopleInRow,
			Kill10PeopleInRow,
			Kill15PeopleInRow,
			EscapeFromCop,
			Die,
			KillCallingCop,
			KillVegasThieves,
			CompleteGame,
			LoseLevelWith1Alive,
			CompleteAllAchievements,
			GetAssKickingForDance,
			KillStuned,
			KillWithHorse,
			CompleteLevelIn3Min,
			Kill10PeopleWithCar,
			Poison,
			CompleteLevelWithFBI,
			KillWithoutAlarm,
			EscapeCop5Times,
			CompleteLevelWithoutAlarm,
			CompleteAchievement,
			CompleteLevelVanKiller
		}

		/// <summary>
		/// One achievement: its key on the service, the counter that unlocks it at a threshold, and
		/// the character that unlocking opens, if any.
		/// </summary>
		public class SteamAchievement_t
		{
			public string id;
			public string name;
			public string description;
			/// <summary>
			/// Filled from the service at load and set by UnlockAchievement; Update skips entries
			/// where it is true, so each unlocks once per session.
			/// </summary>
			public bool completed;
			public EClientGameState counter;
			public int threshold;
			public NpcStatusData.PlayerTypeE? character;

			/// <summary>
			/// character defaults to null, meaning the achievement opens no character.
			/// </summary>
			public SteamAchievement_t(string id, string name, string desc, EClientGameState counter, int threshold, NpcStatusData.PlayerTypeE? character = null)
			{
				this.id = id;
				this.name = name;
				this.description = desc;
				this.counter = counter;
				this.threshold = threshold;
				this.character = character;
			}
		}

		/// <summary>
		/// Several entries can share one counter: PlayGame unlocks the first entry at 1 and the
		/// second at 100. The names and descriptions here are replaced by the service's display
		/// text when the load succeeds. The all-achievements entry needs 25, one for each of the
		/// other 25 entries, because every unlock adds one to its counter.
		/// </summary>
		public SteamAchievement_t[] steam_Achievements = new SteamAchievement_t[] {
			new SteamAchievement_t("ACH_START_PARTY_HARD", "Start Party Hard", "Start Party Hard", EClientGameState.PlayGame, 1),
			new SteamAchievement_t("ACH_PLAY_100_TIMES", "Clubber", "Play Party Hard 100 times", EClientGameState.PlayGame, 100),
			new SteamAchievement_t("ACH_KILL_1K_PEOPLE", "Butcher", "Kill 1000 people", EClientGameState.Kill, 1000),
			new SteamAchievement_t("ACH_USE_TRAPS_50_TIMES", "Wait, It Will Be Fun", "Use traps 50 times", EClientGameState.UseTrap, 50),
			new SteamAchievement_t("ACH_HIDE_30_BODIES", "Garbage Collector", "Hide body 30 times", EClientGameState.HideBody, 30),
			new SteamAchievement_t("ACH_PASS_LEVEL_WITHOUT_TRAPS", "Blind", "Pass level without traps 3 times", EClientGameState.PassLevelWithoutTraps, 3),
			new SteamAchievement_t("ACH_KILL_5_PEOPLE_IN_ROW", "Murderer", "Kill 10 people in a row", EClientGameState.Kill5PeopleInRow, 1),
			new SteamAchievement_t("ACH_KILL_10_PEOPLE_IN_ROW", "Slayer", "Kill 15 people in a row", EClientGameState.Kill10PeopleInRow, 1),
			new SteamAchievement_t("ACH_KILL_15_PEOPLE_IN_ROW", "Hellhound", "Kill 20 people in a row", EClientGameState.Kill15PeopleInRow, 1, NpcStatusData.PlayerTypeE.Woodman),
			new SteamAchievement_t("ACH_ESCAPE_FROM_COP", "Catch me if you can", "Escape from cop", EClientGameState.EscapeFromCop, 1),
			new SteamAchievement_t("ACH_DIE_100_TIMES", "Unbowed", "Die 100 times", EClientGameState.Die, 100),
			new SteamAchievement_t("ACH_KILL_CALLING_COP", "Hey, Stop!", "Kill person who runs to call police 15 times", EClientGameState.KillCallingCop, 15),
			new SteamAchievement_t("ACH_KILL_VEGAS_THIEVES", "Retribution", "Kill all robers in Casino level", EClientGameState.KillVegasThieves, 1),
			new SteamAchievement_t("ACH_COMPLETE_GAME", "Mmmaniac!", "Complete the game", EClientGameState.CompleteGame, 1, NpcStatusData.PlayerTypeE.Policeman),
			new SteamAchievement_t("ACH_LOSE_LEVEL_1_ALIVE", "Loser", "Lose level with 1 alive person", EClientGameState.LoseLevelWith1Alive, 1),
			new SteamAchievement_t("ACH_COMPLETE_ALL_ACHIEVEMENTS", "Lol, Really?", "Complete all achievements", EClientGameState.CompleteAllAchievements, 25),
			new SteamAchievement_t("ACH_GET_ASS_KICKING_FOR_DANCE", "I'm sexy and i know it!", "Get your ass kicked for dance", EClientGameState.GetAssKickingForDance, 1),
			new SteamAchievement_t("ACH_KILL_30_STUNNED", "Sweet dreams", "Kill 50 stunned persons", EClientGameState.KillStuned, 50),
			new SteamAchievement_t("ACH_KILL_50_WITH_HORSE", "Jokey", "Kill 50 persons with horse", EClientGameState.KillWithHorse, 50),
			new SteamAchievement_t("ACH_COMPLETE_LEVEL_IN_3_MIN", "Runner", "Complete level in 3 minutes", EClientGameState.CompleteLevelIn3Min, 1),
			new SteamAchievement_t("ACH_KILL_10_PEOPLE_WITH_CAR", "Rider on the storm", "Kill 15 persons with one car", EClientGameState.Kill10PeopleWithCar, 1),
			new SteamAchievement_t("ACH_POISON_100_PEOPLE", "Venomous rush", "Poison 100 people", EClientGameState.Poison, 100),
			new SteamAchievement_t("ACH_COMPLETE_LEVEL_WITH_FBI", "Cunning", "Complete level with FBI", EClientGameState.CompleteLevelWithFBI, 1),
			new SteamAchievement_t("ACH_KILL_20_PEOPLE_WITHOUT_ALARM", "Shadow master", "Kill 30 people without alarm in one level", EClientGameState.KillWithoutAlarm, 1),
			new SteamAchievement_t("ACH_COMPLETE_LEVEL_WITHOUT_FOUND_BODY", "Ninja", "Complete level without found body", EClientGameState.CompleteLevelWithoutAlarm, 1, NpcStatusData.PlayerTypeE.Ninja),
			new SteamAchievement_t("ACH_ESCAPE_COP_5_TIMES", "Chase breakers", "Escape cop 5 times", EClientGameState.EscapeCop5Times, 1, NpcStatusData.PlayerTypeE.Girl),
		};

		/// <summary>
		/// The stat key each counter is stored under on the service, as in the GOG edition. Events
		/// missing here (the first three, CompleteAchievement) have no counter.
		/// </summary>
		private static readonly Dictionary<EClientGameState, string> statKeys = new Dictionary<EClientGameState, string> {
			{ EClientGameState.PlayGame, "ACH_PLAY_100_TIMES" },
			{ EClientGameState.Kill, "ACH_KILL_1K_PEOPLE" },
			{ EClientGameState.UseTrap, "ACH_USE_TRAPS_50_TIMES" },
			{ EClientGameState.HideBody, "ACH_HIDE_30_BODIES" },
			{ EClientGameState.PassLevelWithoutTraps, "ACH_PASS_LEVEL_WITHOUT_TRAPS" },
			{ EClientGameState.Kill5PeopleInRow, "ACH_KILL_5_PEOPLE_IN_ROW" },
			{ EClientGameState.Kill10PeopleInRow, "ACH_KILL_10_PEOPLE_IN_ROW" },
			{ EClientGameState.Kill15PeopleInRow, "ACH_KILL_15_PEOPLE_IN_ROW" },
			{ EClientGameState.EscapeFromCop, "ACH_ESCAPE_FROM_COP" },
			{ EClientGameState.Die, "ACH_DIE_100_TIMES" },
			{ EClientGameState.KillCallingCop, "ACH_KILL_CALLING_COP" },
			{ EClientGameState.KillVegasThieves, "ACH_KILL_VEGAS_THIEVES" },
			{ EClientGameState.CompleteGame, "ACH_COMPLETE_GAME" },
			{ EClientGameState.LoseLevelWith1Alive, "ACH_LOSE_LEVEL_1_ALIVE" },
			{ EClientGameState.CompleteAllAchievements, "ACH_COMPLETE_ALL_ACHIEVEMENTS" },
			{ EClientGameState.GetAssKickingForDance, "ACH_GET_ASS_KICKING_FOR_DANCE" },
			{ EClientGameState.KillStuned, "ACH_KILL_30_STUNNED" },
			{ EClientGameState.KillWithHorse, "ACH_KILL_50_WITH_HORSE" },
			{ EClientGameState.CompleteLevelIn3Min, "ACH_COMPLETE_LEVEL_IN_3_MIN" },
			{ EClientGameState.Kill10PeopleWithCar, "ACH_KILL_10_PEOPLE_WITH_CAR" },
			{ EClientGameState.Poison, "ACH_POISON_100_PEOPLE" },
			{ EClientGameState.CompleteLevelWithFBI, "ACH_COMPLETE_LEVEL_WITH_FBI" },
			{ EClientGameState.KillWithoutAlarm, "ACH_KILL_20_PEOPLE_WITHOUT_ALARM" },
			{ EClientGameState.CompleteLevelWithoutAlarm, "ACH_COMPLETE_LEVEL_WITHOUT_FOUND_BODY" },
			{ EClientGameState.EscapeCop5Times, "ACH_ESCAPE_COP_5_TIMES" },
			{ EClientGameState.CompleteLevelVanKiller, "ACH_COMPLETE_VAN_KILLER_LEVEL" },
		};

		/// <summary>
		/// A counter missing from this map reads as zero through Total. Until stats load, or
		/// without Steam, every count starts from zero.
		/// </summary>
		private readonly Dictionary<EClientGameState, int> totals = new Dictionary<EClientGameState, int>();

		/// <summary>
		/// Number of achievements the service reported as completed at load; it seeds the
		/// all-achievements counter.
		/// </summary>
		private int totalAchievements;

		/// <summary>
		/// True while counters have changed but are not stored yet; Update retries every frame.
		/// </summary>
		private bool m_bStoreStats;

		/// <summary>
		/// Runs on every enable, so the load is attempted again each time the component is enabled.
		/// </summary>
		void OnEnable()
		{
			Debug.Log("SteamStatsAndAchievements::OnEnable=" + SteamManager.Initialized);
			if (!SteamManager.Initialized)
				return;

			// The stats are read right after a successful request, not in a later callback; if the
			// request fails, nothing is loaded.
			if (SteamUserStats.RequestCurrentStats())
				OnUserStatsReceived();
		}

		void Update()
		{
			if (!SteamManager.Initialized)
				return;

			foreach (SteamAchievement_t achievement in steam_Achievements)
			{
				// Example: with Kill at 999 and a threshold of 1000, the entry waits; the 1000th
				// kill unlocks it on the next frame.
				if (achievement.completed || Total(achievement.counter) < achievement.threshold)
					continue;

				// Unlocking raises the all-achievements counter, so that entry may unlock later in
				// this same pass or on the next frame.
				UnlockAchievement(achievement);
				if (achievement.character.HasValue)
					SaveGameController.Instance.GetSaveGameData().OpenCharacter(achievement.character.Value);
			}

			// Every mapped counter is written each time, including those that did not change,
			// before one store call.
			if (m_bStoreStats)
			{
				foreach (KeyValuePair<EClientGameState, string> stat in statKeys)
					SteamUserStats.SetStat(stat.Value, Total(stat.Key));
				// If the store fails, the flag stays set and Update tries again on the next frame.
				m_bStoreStats = !SteamUserStats.StoreStats();
			}
		}

		private int Total(EClientGameState counter)
		{
			int total;
			// TryGetValue leaves total at zero when the counter has no entry.
			totals.TryGetValue(counter, out total);
			return total;
		}

		private void UnlockAchievement(SteamAchievement_t achievement)
		{
			Debug.Log("UnlockAchievement " + achievement.id);
			// Marked completed before anything else, so the next Update does not unlock it again.
			achievement.completed = true;

			SteamUserStats.SetAchievement(achievement.id);
			// Counting each unlock here is what drives the all-achievements entry toward its
			// threshold of 25.
			OnGameStateChange(EClientGameState.CompleteAllAchievements);

			GameAnalyticsController.CompleteAchievementEvent(achievement.id);

			// Makes the next Update store the achievement together with the counters.
			m_bStoreStats = true;

			App.View.Gui.AchievementPopUp.ShowAchievement(achievement);
		}

		/// <summary>
		/// Only increments the in-memory counter; thresholds are checked, and values stored, on the
		/// next Update.
		/// </summary>
		public void OnGameStateChange(EClientGameState eNewState)
		{
			// Events without a stat key, such as CompleteAchievement, change no counter, but they
			// still set the store flag below.
			if (statKeys.ContainsKey(eNewState))
				totals[eNewState] = Total(eNewState) + 1;

			m_bStoreStats = true;
		}

		private void OnUserStatsReceived()
		{
			foreach (SteamAchievement_t ach in steam_Achievements)
			{
				// GetAchievement writes the service's completed flag straight into the entry; if
				// the call fails, the flag keeps its previous value and a warning is logged.
				if (SteamUserStats.GetAchievement(ach.id, out ach.completed))
				{
					ach.name = SteamUserStats.GetAchievementDisplayAttribute(ach.id, "name");
					ach.description = SteamUserStats.GetAchievementDisplayAttribute(ach.id, "desc");

					if (ach.completed)
					{
						// Only achievements completed on the service count here, and the count
						// seeds the all-achievements counter below.
						totalAchievements++;
						CheckOpenCharacter(ach);
					}
				}
				else
				{
					Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.id);
				}
			}

			// Stat values from the service overwrite any counts made in memory before the load.
			foreach (KeyValuePair<EClientGameState, string> stat in statKeys)
			{
				int total;
				SteamUserStats.GetStat(stat.Value, out total);
				// CompleteLevelVanKiller is loaded and stored like the other counters, although no
				// achievement in the table reads it.
				totals[stat.Key] = total;
			}

			// Example: if the service holds 3 for this counter but 5 achievements are completed,
			// the counter becomes 5 and the next Update stores it.
			if (Total(EClientGameState.CompleteAllAchievements) < totalAchievements)
			{
				totals[EClientGameState.CompleteAllAchievements] = totalAchievements;
				m_bStoreStats = true;
			}

			// Signals AchievementController that the loaded state is available.
			AchievementController.Instance.SetInitAchievements = true;
		}

		/// <summary>
		/// Re-opens the character of an achievement unlocked earlier, for saves made after it.
		/// </summary>
		private void CheckOpenCharacter(SteamAchievement_t ach)
		{
			// Opens the character only when save data exists and the character is not already
			// open.
			if (ach.character.HasValue && SaveGameController.Instance.SaveGameDataExists() &&
				!SaveGameController.Instance.GetSaveGameData().IsOpenCharacter(ach.character.Value))
				SaveGameController.Instance.GetSaveGameData().OpenCharacter(ach.character.Value);
		}
	}
}
