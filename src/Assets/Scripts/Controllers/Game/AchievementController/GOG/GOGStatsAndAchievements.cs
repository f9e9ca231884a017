/*
 * Keeps running counts of gameplay events for the GOG platform, turns them into achievement
 * unlocks, and keeps both in step with GOG user stats. OnEnable initialises GOGUserStats and loads
 * each achievement's completed flag, its display text and every counter. Gameplay code then
 * reports events through OnGameStateChange, which bumps one counter and marks the stats dirty.
 * Every frame, Update compares each uncompleted achievement's counter with its R_ threshold,
 * unlocks it through UnlockAchievement, and while the dirty flag is set writes all counters back
 * and calls StoreStats. An unlock feeds back into OnGameStateChange to advance the
 * all-achievements counter, and four unlocks also open a playable character in the local save
 * data; OnEnable, Update and the loader do nothing unless GOGManager.Initialized is true, while
 * OnGameStateChange counts regardless.
 */
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Npc;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game.AchievementController.GOG
{
	/// <summary>
	/// The gog_Achievements entries are matched by id in switch statements, not by array position,
	/// and they are visited in array order. Their name and description start as the literals in the
	/// initialiser and are replaced by GOG display text once the achievement lookup succeeds.
	/// </summary>
	public class GOGStatsAndAchievements : MonoBehaviour
	{
		// Achievement array which will hold data about the achievements and their state
		public GOGAchievement_t[] gog_Achievements = new GOGAchievement_t[] {
			new GOGAchievement_t(AchievementGOG.ACH_START_PARTY_HARD,		   "Start Party Hard",			   "Start Party Hard",								 R_ACH_START_PARTY_HARD),
			new GOGAchievement_t(AchievementGOG.ACH_PLAY_100_TIMES,			   "Clubber",					   "Play Party Hard 100 times",						 R_ACH_PLAY_100_TIMES),
			new GOGAchievement_t(AchievementGOG.ACH_KILL_1K_PEOPLE,			   "Butcher",					   "Kill 1000 people",								 R_ACH_KILL_1K_PEOPLE),
			new GOGAchievement_t(AchievementGOG.ACH_USE_TRAPS_50_TIMES,		   "Wait, It Will Be Fun",		   "Use traps 50 times",							 R_ACH_USE_TRAPS_50_TIMES),
			new GOGAchievement_t(AchievementGOG.ACH_HIDE_30_BODIES,			   "Garbage Collector",			   "Hide body 30 times",							 R_ACH_HIDE_BODY_30_TIMES),
			new GOGAchievement_t(AchievementGOG.ACH_PASS_LEVEL_WITHOUT_TRAPS,  "Blind",					   "Pass level without traps 3 times",				 R_ACH_PASS_LEVEL_WITHOUT_TRAPS),
			new GOGAchievement_t(AchievementGOG.ACH_KILL_5_PEOPLE_IN_ROW,	   "Murderer",				       "Kill 10 people in a row",						 R_ACH_KILL_5_PEOPLE_IN_ROW),
			new GOGAchievement_t(AchievementGOG.ACH_KILL_10_PEOPLE_IN_ROW,	   "Slayer",					   "Kill 15 people in a row",						 R_ACH_KILL_10_PEOPLE_IN_ROW),
			new GOGAchievement_t(AchievementGOG.ACH_KILL_15_PEOPLE_IN_ROW,	   "Hellhound",					   "Kill 20 people in a row",						 R_ACH_KILL_15_PEOPLE_IN_ROW),
			new GOGAchievement_t(AchievementGOG.ACH_ESCAPE_FROM_COP,		   "Catch me if you can",		   "Escape from cop",								 R_ACH_ESCAPE_FROM_COP),
			new GOGAchievement_t(AchievementGOG.ACH_DIE_100_TIMES,			   "Unbowed",					   "Die 100 times",									 R_ACH_DIE_100_TIMES),
			new GOGAchievement_t(AchievementGOG.ACH_KILL_CALLING_COP,		   "Hey, Stop!",				   "Kill person who runs to call police 15 times",	 R_ACH_KILL_CALLING_COP),
			new GOGAchievement_t(AchievementGOG.ACH_KILL_VEGAS_THIEVES,		   "Retribution",				   "Kill all robers in Casino level",				 R_ACH_KILL_VEGAS_THIEVES),
			new GOGAchievement_t(AchievementGOG.ACH_COMPLETE_GAME,			   "Mmmaniac!",					   "Complete the game",								 R_ACH_COMPLETE_GAME),
			new GOGAchievement_t(AchievementGOG.ACH_LOSE_LEVEL_1_ALIVE,		   "Loser",					       "Lose level with 1 alive person",				 R_ACH_LOSE_LEVEL_1_ALIVE),
			new GOGAchievement_t(AchievementGOG.ACH_COMPLETE_ALL_ACHIEVEMENTS, "Lol, Really?",				   "Complete all achievements",						 R_ACH_COMPLETE_ALL_ACHIEVEMENTS),
			new GOGAchievement_t(AchievementGOG.ACH_GET_ASS_KICKING_FOR_DANCE, "I'm sexy and i know it!",	   "Get your ass kicked for dance",					 R_ACH_GET_ASS_KICKING_FOR_DANCE),
			new GOGAchievement_t(AchievementGOG.ACH_KILL_30_STUNNED,		   "Sweet dreams",				   "Kill 50 stunned persons",						 R_ACH_KILL_30_STUNNED),
			new GOGAchievement_t(AchievementGOG.ACH_KILL_50_WITH_HORSE,		   "Jokey",						   "Kill 50 persons with horse",					 R_ACH_KILL_50_WITH_HORSE),
			new GOGAchievement_t(AchievementGOG.ACH_COMPLETE_LEVEL_IN_3_MIN,	   "Runner",					   "Complete level in 3 minutes",					 R_ACH_COMPLETE_LEVEL_IN_3_MIN),
			new GOGAchievement_t(AchievementGOG.ACH_KILL_10_PEOPLE_WITH_CAR,   "Rider on the storm",		   "Kill 15 persons with one car",					 R_ACH_KILL_10_PEOPLE_WITH_CAR),
			new GOGAchievement_t(AchievementGOG.ACH_POISON_100_PEOPLE,		   "Venomous rush",				   "Poison 100 people",								 R_ACH_POISON_100_PEOPLE),
			new GOGAchievement_t(AchievementGOG.ACH_COMPLETE_LEVEL_WITH_FBI,   "Cunning",					   "Complete level with FBI",						 R_ACH_COMPLETE_LEVEL_WITH_FBI),
			new GOGAchievement_t(AchievementGOG.ACH_KILL_20_PEOPLE_WITHOUT_ALARM, "Shadow master",			   "Kill 30 people without alarm in one level",		 R_ACH_KILL_20_PEOPLE_WITHOUT_ALARM),
			new GOGAchievement_t(AchievementGOG.ACH_COMPLETE_LEVEL_WITHOUT_FOUND_BODY, "Ninja",				   "Complete level without found boody",			 R_ACH_COMPLETE_LEVEL_WITHOUT_FOUND_BODY),
			new GOGAchievement_t(AchievementGOG.ACH_ESCAPE_COP_5_TIMES,		   "Chase breakers",			   "Escape cop 5 times",							 R_ACH_ESCAPE_COP_5_TIMES),
		};

		// Defining our achievements
		public enum AchievementGOG : int
		{
			/// <summary>
			/// Each member's name, via ToString(), is the key passed to
			/// GOGUserStats.GetAchievement, SetAchievement and GetAchievementDisplayAttribute, so
			/// renaming a member changes which GOG achievement it maps to. The values follow the
			/// order of gog_Achievements, but nothing in this class looks an achievement up by its
			/// numeric value.
			/// </summary>
			ACH_START_PARTY_HARD			  = 0,
			ACH_PLAY_100_TIMES				  = 1,
			ACH_KILL_1K_PEOPLE				  = 2,
			ACH_USE_TRAPS_50_TIMES			  = 3,
			ACH_HIDE_30_BODIES				  = 4,
			ACH_PASS_LEVEL_WITHOUT_TRAPS	  = 5,
			ACH_KILL_5_PEOPLE_IN_ROW		  = 6,
			ACH_KILL_10_PEOPLE_IN_ROW		  = 7,
			ACH_KILL_15_PEOPLE_IN_ROW		  = 8,
			ACH_ESCAPE_FROM_COP				  = 9,
			ACH_DIE_100_TIMES				  = 10,
			ACH_KILL_CALLING_COP			  = 11,
			ACH_KILL_VEGAS_THIEVES			  = 12,
			ACH_COMPLETE_GAME				  = 13,
			ACH_LOSE_LEVEL_1_ALIVE			  = 14,
			ACH_COMPLETE_ALL_ACHIEVEMENTS	  = 15,
			ACH_GET_ASS_KICKING_FOR_DANCE	  = 16,
			ACH_KILL_30_STUNNED				  = 17,
			ACH_KILL_50_WITH_HORSE			  = 18,
			ACH_COMPLETE_LEVEL_IN_3_MIN		  = 19,
			ACH_KILL_10_PEOPLE_WITH_CAR		  = 20,
			ACH_POISON_100_PEOPLE			  = 21,
			ACH_COMPLETE_LEVEL_WITH_FBI		  = 22,
			ACH_KILL_20_PEOPLE_WITHOUT_ALARM  = 23,
			ACH_COMPLETE_LEVEL_WITHOUT_FOUND_BODY = 24,
			ACH_ESCAPE_COP_5_TIMES			  = 25
		}

		// Defining our runtime achievement info
		public class GOGAchievement_t
		{
			/// <summary>
			/// Compared in the switch statements and turned into the GOG achievement key with
			/// ToString().
			/// </summary>
			public AchievementGOG id;
			/// <summary>
			/// Name and description are what AchievementPopUp receives; both are overwritten from
			/// the GOG "name" and "desc" display attributes when GetAchievement succeeds.
			/// </summary>
			public string name;
			/// <summary>
			/// Set by UnlockAchievement or loaded from GOG; once true, Update skips the entry,
			/// which is what keeps an unlock and its side effects from firing twice.
			/// </summary>
			public bool completed;
			public string description;
			/// <summary>
			/// Holds the matching R_ threshold, but Update compares counters against the R_ fields
			/// directly, not against this copy.
			/// </summary>
			public int maxCount;

			/// <summary>
			/// Every entry starts locked; its real state comes from OnUserStatsReceived.
			/// </summary>
			public GOGAchievement_t(AchievementGOG id, string name, string desc, int max)
			{
				this.id = id;
				this.name = name;
				this.description = desc;
				this.maxCount = max;
				this.completed = false;
			}
		}

		/// <summary>
		/// Event kinds passed to OnGameStateChange. k_EClientGameActive, k_EClientGameWinner,
		/// k_EClientGameLoser and CompleteAchievement have no case there, so they change no counter
		/// but still mark the stats for storing. Values after the explicit 0 are implicit and
		/// sequential, so inserting a member shifts every later value.
		/// </summary>
		public enum EClientGameState
		{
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
		/// Number of achievements GOG reported as already completed during loading; used only to
		/// raise totalCompleteAllAchievements to at least this value.
		/// </summary>
		private int totalAchevements;

		/// <summary>
		/// Dirty flag: set whenever a counter or achievement changes, and cleared in Update only
		/// after StoreStats reports success, so a failed store is retried on the next frame.
		/// </summary>
		private bool m_bStoreStats = false;

		/// <summary>
		/// The counters are filled from GOG stats on load, incremented by OnGameStateChange, and
		/// written back under the same key strings in Update. A key must be spelled the same in
		/// both places or its value will not round-trip.
		/// </summary>
		private int totalGames;
		private int totalUseTraps;

		private int totalKills;
		private int totalHideBodies;
		private int totalPassedLevelWithoutTraps;

		/// <summary>
		/// These three count how often callers reported the streak event, not the streak length, so
		/// a threshold of 1 means the first report unlocks.
		/// </summary>
		private int totalKill5InRow;
		private int totalKill10InRow;
		private int totalKill15InRow;
		private int totalEscapeFromCop;
		private int totalDie;
		private int totalKillCollingCop;
		private int totalKillVegasThieves;
		private int totalCompleteGame;
		private int totalLoseLevel1Alive;
		/// <summary>
		/// Advanced once per unlock through UnlockAchievement, and raised on load to the number of
		/// already completed achievements.
		/// </summary>
		private int totalCompleteAllAchievements;

		private int totalAssKickingForDance;
		private int totalKillStuned;
		private int totalKillWithHorse;
		private int totalCompleteLevelIn3Min;
		private int totalKill10PeopleWithOneCar;
		private int totalPoison;
		private int totalCompleteLevelWithFBI;
		private int totalKillWithoutAlarm;
		private int totalEscapeFromCop5Times;
		private int totalCompleteLevelWithoutAlarm;
		/// <summary>
		/// Stored and loaded under ACH_COMPLETE_VAN_KILLER_LEVEL, but no entry in gog_Achievements
		/// checks it.
		/// </summary>
		private int totalCompleteLevelVanKiller;

		/// <summary>
		/// Unlock thresholds, compared with &gt;= in Update. Being static, they are initialised
		/// before the instance field initialiser of gog_Achievements reads them, which is why that
		/// array can reference fields declared further down.
		/// </summary>
		private static int R_ACH_START_PARTY_HARD = 1;
		private static int R_ACH_PLAY_100_TIMES = 100;
		private static int R_ACH_KILL_1K_PEOPLE = 1000;
		private static int R_ACH_USE_TRAPS_50_TIMES = 50;
		private static int R_ACH_HIDE_BODY_30_TIMES = 30;
		private static int R_ACH_PASS_LEVEL_WITHOUT_TRAPS = 3;
		private static int R_ACH_KILL_10_PEOPLE = 10;
		private static int R_ACH_KILL_15_PEOPLE = 15;
		/// <summary>
		/// The in-a-row and single-event thresholds are 1 because each such occurrence arrives as
		/// one OnGameStateChange call.
		/// </summary>
		private static int R_ACH_KILL_5_PEOPLE_IN_ROW = 1;
		private static int R_ACH_KILL_10_PEOPLE_IN_ROW = 1;
		private static int R_ACH_KILL_15_PEOPLE_IN_ROW = 1;
		private static int R_ACH_ESCAPE_FROM_COP = 1;
		private static int R_ACH_DIE_100_TIMES = 100;
		private static int R_ACH_KILL_CALLING_COP = 15;
		private static int R_ACH_KILL_VEGAS_THIEVES = 1;
		private static int R_ACH_COMPLETE_GAME = 1;
		private static int R_ACH_LOSE_LEVEL_1_ALIVE = 1;
		/// <summary>
		/// Every unlock adds one to the all-achievements counter through OnGameStateChange, so this
		/// needs the 25 other unlocks.
		/// </summary>
		private static int R_ACH_COMPLETE_ALL_ACHIEVEMENTS = 25;
		private static int R_ACH_GET_ASS_KICKING_FOR_DANCE = 1;
		private static int R_ACH_KILL_30_STUNNED = 50;
		private static int R_ACH_KILL_50_WITH_HORSE = 50;
		private static int R_ACH_COMPLETE_LEVEL_IN_3_MIN = 1;
		private static int R_ACH_KILL_10_PEOPLE_WITH_CAR = 1;
		private static int R_ACH_POISON_100_PEOPLE = 100;
		private static int R_ACH_COMPLETE_LEVEL_WITH_FBI = 1;
		private static int R_ACH_KILL_20_PEOPLE_WITHOUT_ALARM = 1;
		private static int R_ACH_COMPLETE_LEVEL_WITHOUT_FOUND_BODY = 1;
		private static int R_ACH_ESCAPE_COP_5_TIMES = 1;

		void OnEnable()
		{
			// If GOG is not initialised, no GOG state is loaded and Update returns early on every
			// frame.
			Debug.Log("GOGtatsAndAchievements::OnEnable=" + GOGManager.Initialized);
			if (!GOGManager.Initialized)
				return;


			// Init must run before OnUserStatsReceived reads achievements and stats. Because this
			// runs on every enable, each re-enable reloads the counters from GOG and overwrites
			// any in-memory values.
			GOGUserStats.Init();
			OnUserStatsReceived();
		}

		// Update is called once per frame
		void Update()
		{
			// Without GOG nothing is checked or stored, although events reported through
			// OnGameStateChange keep accumulating in memory.
			if (!GOGManager.Initialized)
				return;

			// Achievements are checked every frame rather than when an event arrives, so an unlock
			// follows at most one frame after its counter crosses the threshold. Each unlock
			// increments totalCompleteAllAchievements during this loop. Entries before
			// ACH_COMPLETE_ALL_ACHIEVEMENTS can therefore push it to 25 within the same pass,
			// while unlocks after it only count from the next frame.
			foreach (GOGAchievement_t achievement in gog_Achievements)
			{
				// Completed entries are skipped so each unlock, with its character opening and
				// popup, happens once.
				if (achievement.completed)
					continue;

				switch (achievement.id)
				{
					case AchievementGOG.ACH_START_PARTY_HARD:
						// Fires as soon as any game has been counted, e.g. totalGames going from 0
						// to 1 after the first PlayGame event; R_ACH_START_PARTY_HARD is not
						// consulted.
						if (totalGames != 0)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_PLAY_100_TIMES:
						if (totalGames >= R_ACH_PLAY_100_TIMES)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_KILL_1K_PEOPLE:
						if (totalKills >= R_ACH_KILL_1K_PEOPLE)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_USE_TRAPS_50_TIMES:
						if (totalUseTraps >= R_ACH_USE_TRAPS_50_TIMES)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_HIDE_30_BODIES:
						if (totalHideBodies >= R_ACH_HIDE_BODY_30_TIMES)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_PASS_LEVEL_WITHOUT_TRAPS:
						if (totalPassedLevelWithoutTraps >= R_ACH_PASS_LEVEL_WITHOUT_TRAPS)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_KILL_5_PEOPLE_IN_ROW:
						if (totalKill5InRow >= R_ACH_KILL_5_PEOPLE_IN_ROW)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_KILL_10_PEOPLE_IN_ROW:
						if (totalKill10InRow >= R_ACH_KILL_10_PEOPLE_IN_ROW)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_KILL_15_PEOPLE_IN_ROW:
						if (totalKill15InRow >= R_ACH_KILL_15_PEOPLE_IN_ROW)
						{
							UnlockAchievement(achievement);
							// Besides the GOG unlock, this opens the Woodman character in the
							// save. CheckOpenCharacterAndCompleteAchievement repeats this on load
							// for entries that were already completed, since this loop skips them.
							SaveGameController.Instance.GetSaveGameData().
								OpenCharacter(NpcStatusData.PlayerTypeE.Woodman);
						}
						break;
					case AchievementGOG.ACH_ESCAPE_FROM_COP:
						if (totalEscapeFromCop >= R_ACH_ESCAPE_FROM_COP)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_ESCAPE_COP_5_TIMES:
						if (totalEscapeFromCop5Times >= R_ACH_ESCAPE_COP_5_TIMES)
						{
							UnlockAchievement(achievement);
							// Unlocking also opens the Girl character in the save data.
							SaveGameController.Instance.GetSaveGameData().
								OpenCharacter(NpcStatusData.PlayerTypeE.Girl);
						}
						break;
					case AchievementGOG.ACH_DIE_100_TIMES:
						if (totalDie >= R_ACH_DIE_100_TIMES)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_KILL_CALLING_COP:
						if (totalKillCollingCop >= R_ACH_KILL_CALLING_COP)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_KILL_VEGAS_THIEVES:
						if (totalKillVegasThieves >= R_ACH_KILL_VEGAS_THIEVES)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_COMPLETE_GAME:
						if (totalCompleteGame >= R_ACH_COMPLETE_GAME)
						{
							UnlockAchievement(achievement);
							// Unlocking also opens the Policeman character in the save data.
							SaveGameController.Instance.GetSaveGameData().
								OpenCharacter(NpcStatusData.PlayerTypeE.Policeman);
						}
						break;
					case AchievementGOG.ACH_LOSE_LEVEL_1_ALIVE:
						if (totalLoseLevel1Alive >= R_ACH_LOSE_LEVEL_1_ALIVE)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_COMPLETE_ALL_ACHIEVEMENTS:
						// The counter rises with each unlock, so with threshold 25 this unlocks
						// once 25 unlocks have been counted, including any count carried in from
						// the load.
						if (totalCompleteAllAchievements >= R_ACH_COMPLETE_ALL_ACHIEVEMENTS)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_GET_ASS_KICKING_FOR_DANCE:
						if (totalAssKickingForDance >= R_ACH_GET_ASS_KICKING_FOR_DANCE)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_KILL_30_STUNNED:
						if (totalKillStuned >= R_ACH_KILL_30_STUNNED)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_KILL_50_WITH_HORSE:
						if (totalKillWithHorse >= R_ACH_KILL_50_WITH_HORSE)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_COMPLETE_LEVEL_IN_3_MIN:
						if (totalCompleteLevelIn3Min >= R_ACH_COMPLETE_LEVEL_IN_3_MIN)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_KILL_10_PEOPLE_WITH_CAR:
						if (totalKill10PeopleWithOneCar >= R_ACH_KILL_10_PEOPLE_WITH_CAR)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_POISON_100_PEOPLE:
						if (totalPoison >= R_ACH_POISON_100_PEOPLE)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_COMPLETE_LEVEL_WITH_FBI:
						if (totalCompleteLevelWithFBI >= R_ACH_COMPLETE_LEVEL_WITH_FBI)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_KILL_20_PEOPLE_WITHOUT_ALARM:
						if (totalKillWithoutAlarm >= R_ACH_KILL_20_PEOPLE_WITHOUT_ALARM)
							UnlockAchievement(achievement);
						break;
					case AchievementGOG.ACH_COMPLETE_LEVEL_WITHOUT_FOUND_BODY:
						// Driven by the counter that the CompleteLevelWithoutAlarm event feeds;
						// unlocking also opens the Ninja character.
						if (totalCompleteLevelWithoutAlarm >= R_ACH_COMPLETE_LEVEL_WITHOUT_FOUND_BODY)
						{
							UnlockAchievement(achievement);
							SaveGameController.Instance.GetSaveGameData().
								OpenCharacter(NpcStatusData.PlayerTypeE.Ninja);
						}
						break;
				}
			}

			// Each store pushes the full set of counters, not just the ones that changed; the key
			// strings must match those read in OnUserStatsReceived.
			if (m_bStoreStats)
			{
				GOGUserStats.SetStat("ACH_PLAY_100_TIMES", totalGames);
				GOGUserStats.SetStat("ACH_KILL_1K_PEOPLE", totalKills);
				GOGUserStats.SetStat("ACH_USE_TRAPS_50_TIMES", totalUseTraps);
				GOGUserStats.SetStat("ACH_HIDE_30_BODIES", totalHideBodies);
				GOGUserStats.SetStat("ACH_PASS_LEVEL_WITHOUT_TRAPS", totalPassedLevelWithoutTraps);
				GOGUserStats.SetStat("ACH_KILL_5_PEOPLE_IN_ROW", totalKill5InRow);
				GOGUserStats.SetStat("ACH_KILL_10_PEOPLE_IN_ROW", totalKill10InRow);
				GOGUserStats.SetStat("ACH_KILL_15_PEOPLE_IN_ROW", totalKill15InRow);
				GOGUserStats.SetStat("ACH_ESCAPE_FROM_COP", totalEscapeFromCop);
				GOGUserStats.SetStat("ACH_DIE_100_TIMES", totalDie);
				GOGUserStats.SetStat("ACH_KILL_CALLING_COP", totalKillCollingCop);
				GOGUserStats.SetStat("ACH_KILL_VEGAS_THIEVES", totalKillVegasThieves);
				GOGUserStats.SetStat("ACH_COMPLETE_GAME", totalCompleteGame);
				GOGUserStats.SetStat("ACH_LOSE_LEVEL_1_ALIVE", totalLoseLevel1Alive);
				GOGUserStats.SetStat("ACH_COMPLETE_ALL_ACHIEVEMENTS", totalCompleteAllAchievements);
				GOGUserStats.SetStat("ACH_GET_ASS_KICKING_FOR_DANCE", totalAssKickingForDance);
				GOGUserStats.SetStat("ACH_KILL_30_STUNNED", totalKillStuned);
				GOGUserStats.SetStat("ACH_KILL_50_WITH_HORSE", totalKillWithHorse);
				GOGUserStats.SetStat("ACH_COMPLETE_LEVEL_IN_3_MIN", totalCompleteLevelIn3Min);
				GOGUserStats.SetStat("ACH_KILL_10_PEOPLE_WITH_CAR", totalKill10PeopleWithOneCar);
				GOGUserStats.SetStat("ACH_POISON_100_PEOPLE", totalPoison);
				GOGUserStats.SetStat("ACH_COMPLETE_LEVEL_WITH_FBI", totalCompleteLevelWithFBI);
				GOGUserStats.SetStat("ACH_KILL_20_PEOPLE_WITHOUT_ALARM", totalKillWithoutAlarm);
				GOGUserStats.SetStat("ACH_COMPLETE_LEVEL_WITHOUT_FOUND_BODY", totalCompleteLevelWithoutAlarm);
				GOGUserStats.SetStat("ACH_ESCAPE_COP_5_TIMES", totalEscapeFromCop5Times);
				GOGUserStats.SetStat("ACH_COMPLETE_VAN_KILLER_LEVEL", totalCompleteLevelVanKiller);
				// If StoreStats fails, the flag stays true and the whole block, SetStat calls
				// included, runs again next frame; success clears it until the next change.
				bool success = GOGUserStats.StoreStats();
				m_bStoreStats = !success;
			}
		}

		/// <summary>
		/// Unlocking the achievements.
		/// </summary>
		private void UnlockAchievement(GOGAchievement_t achievement)
		{
			Debug.Log("UnlockAchievement " + achievement.id);
			// Marked completed first so this entry is never unlocked again, even though the calls
			// below run inside Update's loop.
			achievement.completed = true;
			
			// set by user in GOG website
			GOGUserStats.SetAchievement(achievement.id.ToString());
			// Each unlock counts toward the all-achievements meta achievement; this call also sets
			// m_bStoreStats, which the assignment below sets again.
			OnGameStateChange(EClientGameState.CompleteAllAchievements);

			// Reported to analytics under the same enum-name key used for GOG.
			GameAnalyticsController.CompleteAchievementEvent(achievement.id.ToString());

			m_bStoreStats = true;

			// The popup gets the entry itself, so it shows the GOG display text when loading
			// replaced it, and otherwise the literals from gog_Achievements.
			App.View.Gui.AchievementPopUp.ShowAchievement(achievement);
		}

		public void OnGameStateChange(EClientGameState eNewState)
		{
			// Each handled event increments exactly one counter. Counters only grow here; only a
			// reload from GOG replaces them.
			switch (eNewState)
			{
				case EClientGameState.PlayGame:
					totalGames++;
					break;
				case EClientGameState.Kill:
					totalKills++;
					break;
				case EClientGameState.UseTrap:
					totalUseTraps++;
					break;
				case EClientGameState.HideBody:
					totalHideBodies++;
					break;
				case EClientGameState.PassLevelWithoutTraps:
					totalPassedLevelWithoutTraps++;
					break;
				case EClientGameState.Kill5PeopleInRow:
					totalKill5InRow++;
					break;
				case EClientGameState.Kill10PeopleInRow:
					totalKill10InRow++;
					break;
				case EClientGameState.Kill15PeopleInRow:
					totalKill15InRow++;
					break;
				case EClientGameState.EscapeFromCop:
					totalEscapeFromCop++;
					break;
				case EClientGameState.Die:
					totalDie++;
					break;
				case EClientGameState.KillCallingCop:
					totalKillCollingCop++;
					break;
				case EClientGameState.KillVegasThieves:
					totalKillVegasThieves++;
					break;
				case EClientGameState.CompleteGame:
					totalCompleteGame++;
					break;
				case EClientGameState.LoseLevelWith1Alive:
					totalLoseLevel1Alive++;
					break;
				case EClientGameState.CompleteAllAchievements:
					totalCompleteAllAchievements++;
					break;
				case EClientGameState.GetAssKickingForDance:
					totalAssKickingForDance++;
					break;
				case EClientGameState.KillStuned:
					totalKillStuned++;
					break;
				case EClientGameState.KillWithHorse:
					totalKillWithHorse++;
					break;
				case EClientGameState.CompleteLevelIn3Min:
					totalCompleteLevelIn3Min++;
					break;
				case EClientGameState.Kill10PeopleWithCar:
					totalKill10PeopleWithOneCar++;
					break;
				case EClientGameState.Poison:
					totalPoison++;
					break;
				case EClientGameState.CompleteLevelWithFBI:
					totalCompleteLevelWithFBI++;
					break;
				case EClientGameState.KillWithoutAlarm:
					totalKillWithoutAlarm++;
					break;
				case EClientGameState.CompleteLevelWithoutAlarm:
					totalCompleteLevelWithoutAlarm++;
					break;
				case EClientGameState.EscapeCop5Times:
					totalEscapeFromCop5Times++;
					break;
				case EClientGameState.CompleteLevelVanKiller:
					totalCompleteLevelVanKiller++;
					break;
			}

			// Set for every event, including those with no case above, so Update writes all stats
			// on its next initialised frame.
			m_bStoreStats = true;
		}

		private void OnUserStatsReceived()
		{
			Debug.Log("OnUserStatsReceived" + GOGManager.Initialized);
			if (!GOGManager.Initialized)
				return;

			// load achievements
			foreach (GOGAchievement_t ach in gog_Achievements)
			{
				// The out parameter writes straight into the entry's completed field. Because out
				// must be assigned, completed is overwritten even when the call returns false.
				bool bRet = GOGUserStats.GetAchievement(ach.id.ToString(), out ach.completed);
				if (bRet)
				{
					// GOG display text replaces the hard-coded name and description only when the
					// achievement lookup succeeded.
					ach.name = GOGUserStats.GetAchievementDisplayAttribute(ach.id.ToString(), "name");
					ach.description = GOGUserStats.GetAchievementDisplayAttribute(ach.id.ToString(), "desc");

					// Counts already completed achievements for the meta-counter correction below.
					if (ach.completed)
						totalAchevements++;

					// Restores characters for already completed achievements, because Update skips
					// completed entries and would never open them.
					CheckOpenCharacterAndCompleteAchievement(ach);
				}
				else
				{
					// On failure the entry keeps its default text; whether Update checks it later
					// depends on the completed value the call wrote.
					Debug.LogWarning("GOGUserStats.GetAchievement failed for Achievement " + ach.id +
						"\nIs it registered in the GOG Partner site?");
				}
			}

			// Each GetStat assigns its counter through out, so loaded values replace any counts
			// gathered before loading; the return values are ignored.
			GOGUserStats.GetStat("ACH_PLAY_100_TIMES", out totalGames);
			GOGUserStats.GetStat("ACH_KILL_1K_PEOPLE", out totalKills);
			GOGUserStats.GetStat("ACH_USE_TRAPS_50_TIMES", out totalUseTraps);
			GOGUserStats.GetStat("ACH_HIDE_30_BODIES", out totalHideBodies);
			GOGUserStats.GetStat("ACH_PASS_LEVEL_WITHOUT_TRAPS", out totalPassedLevelWithoutTraps);
			GOGUserStats.GetStat("ACH_KILL_5_PEOPLE_IN_ROW", out totalKill5InRow);
			GOGUserStats.GetStat("ACH_KILL_10_PEOPLE_IN_ROW", out totalKill10InRow);
			GOGUserStats.GetStat("ACH_KILL_15_PEOPLE_IN_ROW", out totalKill15InRow);
			GOGUserStats.GetStat("ACH_ESCAPE_FROM_COP", out totalEscapeFromCop);
			GOGUserStats.GetStat("ACH_DIE_100_TIMES", out totalDie);
			GOGUserStats.GetStat("ACH_KILL_CALLING_COP", out totalKillCollingCop);
			GOGUserStats.GetStat("ACH_KILL_VEGAS_THIEVES", out totalKillVegasThieves);
			GOGUserStats.GetStat("ACH_COMPLETE_GAME", out totalCompleteGame);
			GOGUserStats.GetStat("ACH_LOSE_LEVEL_1_ALIVE", out totalLoseLevel1Alive);
			GOGUserStats.GetStat("ACH_COMPLETE_ALL_ACHIEVEMENTS", out totalCompleteAllAchievements);
			GOGUserStats.GetStat("ACH_GET_ASS_KICKING_FOR_DANCE", out totalAssKickingForDance);
			GOGUserStats.GetStat("ACH_KILL_30_STUNNED", out totalKillStuned);
			GOGUserStats.GetStat("ACH_KILL_50_WITH_HORSE", out totalKillWithHorse);
			GOGUserStats.GetStat("ACH_COMPLETE_LEVEL_IN_3_MIN", out totalCompleteLevelIn3Min);
			GOGUserStats.GetStat("ACH_KILL_10_PEOPLE_WITH_CAR", out totalKill10PeopleWithOneCar);
			GOGUserStats.GetStat("ACH_POISON_100_PEOPLE", out totalPoison);
			GOGUserStats.GetStat("ACH_COMPLETE_LEVEL_WITH_FBI", out totalCompleteLevelWithFBI);
			GOGUserStats.GetStat("ACH_KILL_20_PEOPLE_WITHOUT_ALARM", out totalKillWithoutAlarm);
			GOGUserStats.GetStat("ACH_COMPLETE_LEVEL_WITHOUT_FOUND_BODY", out totalCompleteLevelWithoutAlarm);
			GOGUserStats.GetStat("ACH_ESCAPE_COP_5_TIMES", out totalEscapeFromCop5Times);
			GOGUserStats.GetStat("ACH_COMPLETE_VAN_KILLER_LEVEL", out totalCompleteLevelVanKiller);

			// Raises the meta counter to at least the number of completed achievements, e.g. 5
			// stored but 7 reported completed gives 7, and marks stats dirty so Update stores the
			// new value. This runs after the stats load so the stored value cannot overwrite the
			// correction.
			if (totalCompleteAllAchievements < totalAchevements)
			{
				totalCompleteAllAchievements = totalAchevements;
				m_bStoreStats = true;
			}

			// Set only after achievements and stats are both loaded; the early return above leaves
			// it unset.
			AchievementController.Instance.SetInitAchievements = true;
		}

		private void CheckOpenCharacterAndCompleteAchievement(GOGAchievement_t ach)
		{
			// Only achievements already earned on GOG open characters here.
			if (!ach.completed)
				return;

			switch (ach.id)
			{
				case AchievementGOG.ACH_COMPLETE_GAME:
					// Each case requires existing save data and a still-closed character before
					// opening it, so repeated loads open nothing twice and a missing save opens
					// nothing. Maps to Policeman, as the unlock in Update does.
					if (SaveGameController.Instance.SaveGameDataExists() &&
						!SaveGameController.Instance.GetSaveGameData().IsOpenCharacter(NpcStatusData.PlayerTypeE.Policeman))
						SaveGameController.Instance.GetSaveGameData().OpenCharacter(NpcStatusData.PlayerTypeE.Policeman);
					break;
				case AchievementGOG.ACH_COMPLETE_LEVEL_WITHOUT_FOUND_BODY:
					// Maps to Ninja, matching the unlock in Update.
					if (SaveGameController.Instance.SaveGameDataExists() &&
						!SaveGameController.Instance.GetSaveGameData().IsOpenCharacter(NpcStatusData.PlayerTypeE.Ninja))
						SaveGameController.Instance.GetSaveGameData().OpenCharacter(NpcStatusData.PlayerTypeE.Ninja);
					break;
				case AchievementGOG.ACH_ESCAPE_COP_5_TIMES:
					// Maps to Girl, matching the unlock in Update.
					if (SaveGameController.Instance.SaveGameDataExists() && 
						!SaveGameController.Instance.GetSaveGameData().IsOpenCharacter(NpcStatusData.PlayerTypeE.Girl))
						SaveGameController.Instance.GetSaveGameData().OpenCharacter(NpcStatusData.PlayerTypeE.Girl);
					break;
				// Maps to Woodman, matching the unlock in Update.
				case AchievementGOG.ACH_KILL_15_PEOPLE_IN_ROW:
					if (SaveGameController.Instance.SaveGameDataExists() &&
						!SaveGameController.Instance.GetSaveGameData().IsOpenCharacter(NpcStatusData.PlayerTypeE.Woodman))
						SaveGameController.Instance.GetSaveGameData().OpenCharacter(NpcStatusData.PlayerTypeE.Woodman);
					break;
			}
		}
	}
}
