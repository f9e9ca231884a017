/*
 * Keeps one list of achievement entries for whichever store platform is active and passes game
 * events on to them. Init picks Steam or GOG from GameOptionsController, finds that platform's
 * controller GameObject in the scene, stores its stats component and builds the matching list.
 * Until that succeeds the list stays empty, and every pass-on call does nothing. Each entry holds
 * a callback that reports its state to the stored stats component. The ProcessAchievement
 * overloads and ProcessAchievementFinishLevel reach the entries only while CanProgressAchievements
 * allows it, whereas the ResetAchievement overloads always pass through.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.Game.AchievementController.GOG;
using Assets.Scripts.Controllers.Game.SaveGame;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game.AchievementController
{
	public class AchievementController : MonoBehaviour
	{
		/// <summary>
		/// Both public stats fields start null and are filled only by Init. Init sets just the one
		/// for the active platform, so the other keeps whatever value it had.
		/// </summary>
		public SteamStatsAndAchievements steamStatsAndAchievements;
		public GOGStatsAndAchievements gogStatsAndAchievements;

		/// <summary>
		/// Set to true at the end of either list builder, only after every entry has been added;
		/// nothing in this class sets it back to false.
		/// </summary>
		private bool isCreated;
		/// <summary>
		/// Changed only through SetInitAchievements and read through IsInitAchievements; this class
		/// never sets it on its own, so it stays false until a caller does.
		/// </summary>
		private bool isInitAchievements;
		/// <summary>
		/// Shared by both platforms. Each builder clears it first, so it holds either the Steam
		/// entries or the GOG entries, never both, and a repeated build replaces the entries rather
		/// than adding to them.
		/// </summary>
		private List<Achievement> achievementList = new List<Achievement>();

		public AchievementController()
		{
		}

		/// <summary>
		/// The singleton is made by this static field initializer through the public constructor,
		/// not looked up in the scene, so Instance returns this object even if other components of
		/// this type are attached to GameObjects.
		/// </summary>
		private static AchievementController instance = new AchievementController();

		public static AchievementController Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// Must run before events are processed; without it the list is empty and the
		/// ProcessAchievement loops run over nothing. If the chosen platform's manager is not
		/// initialized, or no GameObject named SteamController or GOGController is found, Init
		/// returns without logging further and leaves the list and fields as they were.
		/// </summary>
		public void Init()
		{
			// The platform option is read on every call. Running Init again after it changes
			// rebuilds the list for the other platform, provided that platform's manager is ready.
			if (!GameOptionsController.Instance.IsGOG)
			{
				Debug.Log("AchievementController::Init SteamManager.Initialized=" + SteamManager.Initialized);
				if (SteamManager.Initialized)
				{
					GameObject steamController = GameObject.Find("SteamController");
					if (steamController != null)
					{
						// The component is stored before the list is built. The entry callbacks
						// read this field when they run, not when they are created, so they always
						// use the latest value.
						steamStatsAndAchievements = steamController.GetComponent<SteamStatsAndAchievements>();
						CreateAchievementList();
					}
				}
			}
			else
			{
				Debug.Log("AchievementController::Init GOGManager.Initialized=" + GOGManager.Initialized);
				if (GOGManager.Initialized)
				{
					GameObject gogController = GameObject.Find("GOGController");
					if (gogController != null)
					{
						gogStatsAndAchievements = gogController.GetComponent<GOGStatsAndAchievements>();
						CreateAchievementListGOG();
					}
				}
			}
		}

		/// <summary>
		/// Builds the Steam entries in a fixed order. Each entry gets a state, a type of Instant or
		/// FinishLevel, a callback that reports the state to steamStatsAndAchievements, then a flag
		/// and two integers passed unchanged to Achievement. The callbacks reach the component
		/// either through this or through AchievementController.Instance at call time; both routes
		/// reach the same component only when this object is the singleton.
		/// </summary>
		public void CreateAchievementList()
		{
			achievementList.Clear();
			// Like most entries, this one ends with 1. EscapeCop5Times and KillVegasThieves end
			// with 5, and KillWithoutAlarm ends with 30.
			Achievement achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.PlayGame, Achievement.TypeE.Instant, delegate
			{
				this.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.PlayGame);
			}, false, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.UseTrap, Achievement.TypeE.Instant, delegate
			{
				this.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.UseTrap);
			}, true, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.Kill, Achievement.TypeE.Instant, delegate
			{
				// From here on the callbacks read the field through Instance rather than this.
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.Kill);
			}, true, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.HideBody, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.HideBody);
			}, true, 0, 1);
			achievementList.Add(achievement);
			// This entry and CompleteLevelWithoutAlarm are the only ones whose second-to-last
			// integer is 1 instead of 0. Together with CompleteLevelWithFBI and
			// CompleteLevelVanKiller, they are the only entries of the FinishLevel type.
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.PassLevelWithoutTraps, Achievement.TypeE.FinishLevel, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.PassLevelWithoutTraps);
			}, true, 1, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.CompleteLevelWithoutAlarm, Achievement.TypeE.FinishLevel, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.CompleteLevelWithoutAlarm);
			}, true, 1, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.Kill5PeopleInRow, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.Kill5PeopleInRow);
			}, false, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.Kill10PeopleInRow, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.Kill10PeopleInRow);
			}, false, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.Kill15PeopleInRow, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.Kill15PeopleInRow);
			}, false, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.EscapeFromCop, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.EscapeFromCop);
			}, true, 0, 1);
			achievementList.Add(achievement);
			// This entry is built with EscapeFromCop as its state, the same as the entry above,
			// but its callback reports EscapeCop5Times and its last integer is 5.
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.EscapeFromCop, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.EscapeCop5Times);
			}, true, 0, 5);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.Die, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.Die);
			}, true, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.KillCallingCop, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.KillCallingCop);
			}, true, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.KillVegasThieves, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.KillVegasThieves);
			}, false, 0, 5);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.CompleteGame, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.CompleteGame);
			}, false, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.LoseLevelWith1Alive, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.LoseLevelWith1Alive);
			}, false, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.CompleteAllAchievements, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.CompleteAllAchievements);
			}, false, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.GetAssKickingForDance, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.GetAssKickingForDance);
			}, false, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.KillStuned, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.KillStuned);
			}, true, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.KillWithHorse, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.KillWithHorse);
			}, true, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.CompleteLevelIn3Min, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.CompleteLevelIn3Min);
			}, true, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.Kill10PeopleWithCar, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.Kill10PeopleWithCar);
			}, false, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.Poison, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.Poison);
			}, true, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.CompleteLevelWithFBI, Achievement.TypeE.FinishLevel, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.CompleteLevelWithFBI);
			}, true, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.KillWithoutAlarm, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.KillWithoutAlarm);
			}, false, 0, 30);
			achievementList.Add(achievement);
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.CompleteLevelVanKiller, Achievement.TypeE.FinishLevel, delegate
			{
				AchievementController.Instance.steamStatsAndAchievements.OnGameStateChange(SteamStatsAndAchievements.EClientGameState.CompleteLevelVanKiller);
			}, true, 0, 1);
			achievementList.Add(achievement);
			isCreated = true;
		}

		/// <summary>
		/// Mirrors CreateAchievementList entry for entry, in the same order and with the same
		/// types, flags and integers. It differs only in using GOGStatsAndAchievements states and
		/// reporting to gogStatsAndAchievements.
		/// </summary>
		public void CreateAchievementListGOG()
		{
			achievementList.Clear();
			Achievement achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.PlayGame, Achievement.TypeE.Instant, delegate
			{
				this.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.PlayGame);
			}, false, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.UseTrap, Achievement.TypeE.Instant, delegate
			{
				this.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.UseTrap);
			}, true, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.Kill, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.Kill);
			}, true, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.HideBody, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.HideBody);
			}, true, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.PassLevelWithoutTraps, Achievement.TypeE.FinishLevel, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.PassLevelWithoutTraps);
			}, true, 1, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.CompleteLevelWithoutAlarm, Achievement.TypeE.FinishLevel, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.CompleteLevelWithoutAlarm);
			}, true, 1, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.Kill5PeopleInRow, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.Kill5PeopleInRow);
			}, false, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.Kill10PeopleInRow, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.Kill10PeopleInRow);
			}, false, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.Kill15PeopleInRow, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.Kill15PeopleInRow);
			}, false, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.EscapeFromCop, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.EscapeFromCop);
			}, true, 0, 1);
			achievementList.Add(achievement);
			// As in the Steam list, this entry uses EscapeFromCop as its state while its callback
			// reports EscapeCop5Times.
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.EscapeFromCop, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.EscapeCop5Times);
			}, true, 0, 5);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.Die, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.Die);
			}, true, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.KillCallingCop, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.KillCallingCop);
			}, true, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.KillVegasThieves, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.KillVegasThieves);
			}, false, 0, 5);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.CompleteGame, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.CompleteGame);
			}, false, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.LoseLevelWith1Alive, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.LoseLevelWith1Alive);
			}, false, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.CompleteAllAchievements, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.CompleteAllAchievements);
			}, false, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.GetAssKickingForDance, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.GetAssKickingForDance);
			}, false, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.KillStuned, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.KillStuned);
			}, true, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.KillWithHorse, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.KillWithHorse);
			}, true, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.CompleteLevelIn3Min, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.CompleteLevelIn3Min);
			}, true, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.Kill10PeopleWithCar, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.Kill10PeopleWithCar);
			}, false, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.Poison, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.Poison);
			}, true, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.CompleteLevelWithFBI, Achievement.TypeE.FinishLevel, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.CompleteLevelWithFBI);
			}, true, 0, 1);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.KillWithoutAlarm, Achievement.TypeE.Instant, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.KillWithoutAlarm);
			}, false, 0, 30);
			achievementList.Add(achievement);
			achievement = new Achievement(GOGStatsAndAchievements.EClientGameState.CompleteLevelVanKiller, Achievement.TypeE.FinishLevel, delegate
			{
				AchievementController.Instance.gogStatsAndAchievements.OnGameStateChange(GOGStatsAndAchievements.EClientGameState.CompleteLevelVanKiller);
			}, true, 0, 1);
			achievementList.Add(achievement);
			isCreated = true;
		}

		/// <summary>
		/// Same as the two-argument Steam overload called with a value of 1.
		/// </summary>
		public void ProcessAchievement(SteamStatsAndAchievements.EClientGameState id)
		{
			if (!CanProgressAchievements())
			{
				return;
			}
			// No filtering happens here. The state and value go to every entry in list order, and
			// Achievement.ProcessAchievement alone decides what each entry does with them.
			achievementList.ForEach(delegate(Achievement a)
			{
				a.ProcessAchievement(id, 1);
			});
		}

		/// <summary>
		/// Overload resolution picks this version for GOG states. It is gated and loops exactly
		/// like the Steam version and likewise passes a value of 1.
		/// </summary>
		public void ProcessAchievement(GOGStatsAndAchievements.EClientGameState id)
		{
			if (!CanProgressAchievements())
			{
				return;
			}
			achievementList.ForEach(delegate(Achievement a)
			{
				a.ProcessAchievement(id, 1);
			});
		}

		/// <summary>
		/// The value reaches each entry unchanged. For example, ProcessAchievement(state, 3) hands
		/// 3 to every entry. No range check is made here, so zero or negative values also pass
		/// through.
		/// </summary>
		public void ProcessAchievement(SteamStatsAndAchievements.EClientGameState id, int value)
		{
			if (!CanProgressAchievements())
			{
				return;
			}
			achievementList.ForEach(delegate(Achievement a)
			{
				a.ProcessAchievement(id, value);
			});
		}

		/// <summary>
		/// The GOG counterpart of the overload above, with the same gate and the same unchanged
		/// value.
		/// </summary>
		public void ProcessAchievement(GOGStatsAndAchievements.EClientGameState id, int value)
		{
			if (!CanProgressAchievements())
			{
				return;
			}
			achievementList.ForEach(delegate(Achievement a)
			{
				a.ProcessAchievement(id, value);
			});
		}

		/// <summary>
		/// Unlike the process calls, resets are not gated by CanProgressAchievements. They reach
		/// every entry even when the save data is missing or the played level is 0, 7 or 13.
		/// </summary>
		public void ResetAchievement(SteamStatsAndAchievements.EClientGameState id)
		{
			achievementList.ForEach(delegate(Achievement a)
			{
				a.ResetAchievement(id);
			});
		}

		/// <summary>
		/// The GOG counterpart, also ungated, so it reaches every entry in the list.
		/// </summary>
		public void ResetAchievement(GOGStatsAndAchievements.EClientGameState id)
		{
			achievementList.ForEach(delegate(Achievement a)
			{
				a.ResetAchievement(id);
			});
		}

		/// <summary>
		/// Calls every entry with no state argument; which entries react to the end of a level is
		/// left to Achievement. It is gated like the other process calls.
		/// </summary>
		public void ProcessAchievementFinishLevel()
		{
			if (!CanProgressAchievements())
			{
				return;
			}
			achievementList.ForEach(delegate(Achievement a)
			{
				a.ProcessAchievementFinishLevel();
			});
		}

		/// <summary>
		/// Write-only; read the value back through IsInitAchievements.
		/// </summary>
		public bool SetInitAchievements
		{
			set
			{
				isInitAchievements = value;
			}
		}

		public bool IsInitAchievements()
		{
			return isInitAchievements;
		}

		/// <summary>
		/// Fetches the save data up to four times. It returns false when the data is null, so a
		/// missing save blocks all progress, and also when PlayedLevelNum is 0, 7 or 13. For
		/// example, PlayedLevelNum 7 makes every ProcessAchievement call return at once, while 8
		/// lets it through. The &amp;&amp; chain stops at the null check, so PlayedLevelNum is
		/// never read from a null object.
		/// </summary>
		private bool CanProgressAchievements()
		{
			return SaveGameController.Instance.GetSaveGameData() != null && SaveGameController.Instance.GetSaveGameData().PlayedLevelNum != 0 && SaveGameController.Instance.GetSaveGameData().PlayedLevelNum != 7 && SaveGameController.Instance.GetSaveGameData().PlayedLevelNum != 13;
		}
	}
}
