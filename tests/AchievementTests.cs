using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.Game.AchievementController.GOG;
using Assets.Scripts.Controllers.Game.SaveGame;
using UnityEngine;
using Xunit;
using AchievementGOG = Assets.Scripts.Controllers.Game.AchievementController.GOG.GOGStatsAndAchievements.AchievementGOG;

/// <summary>
/// The GOG edition of the gameplay level as the start runs it, in a data folder of its own that
/// holds the player's save game and the GOG achievement file left by an earlier session.
/// </summary>
[Collection("Engine")]
public class AchievementTests : IDisposable
{
	private const string GogFile = "stnemeveihca.gd";

	private readonly string _oldDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
	private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "achievement-tests-" + Guid.NewGuid().ToString("N"));

	public AchievementTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", _dataPath);
		GameAnalyticsController.Events.Clear();
		EndSession();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
		GameOptionsController.Instance.IsGOG = false;
		GameAnalyticsController.Events.Clear();
		EndSession();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", _oldDataPath);
		if (Directory.Exists(_dataPath)) Directory.Delete(_dataPath, true);
	}

	/// <summary>
	/// Forgets what the game keeps for the life of its process (the save game read, the GOG
	/// service started once, the achievement file loaded once), as a new session of the game would.
	/// </summary>
	private static void EndSession()
	{
		const BindingFlags statics = BindingFlags.Static | BindingFlags.NonPublic;
		typeof(SaveGameController).GetField("_saveGameData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(SaveGameController.Instance, null);
		typeof(GOGUserStats).Assembly.GetType(typeof(GOGUserStats).Namespace + ".GOGManager").GetField("s_EverInialized", statics).SetValue(null, false);
		typeof(GOGUserStats).GetField("isInited", statics).SetValue(null, false);
		GOGUserStats.g_achievements = new Dictionary<AchievementGOG, GOGAchievement_Save>();
		GOGUserStats.ach_file = new GOGAchievement_File(new Dictionary<AchievementGOG, GOGAchievement_Save>());
	}

	private static string DataFile(string name)
	{
		return Path.Combine(Application.persistentDataPath, name);
	}

	/// <summary>
	/// The player's save game, at the given level.
	/// </summary>
	private static void WriteSave(int level)
	{
		var save = new SaveGameData();
		save.CurrentLevelNum = level;
		using (var stream = File.Create(DataFile("savegame.xml")))
			new DataContractSerializer(typeof(SaveGameData)).WriteObject(stream, save);
	}

	private static void WriteGogFile(Dictionary<AchievementGOG, int> progress, params AchievementGOG[] completed)
	{
		var records = GOGUserStats.gog_Achievements.ToDictionary(a => a.id,
			a => new GOGAchievement_Save(a.id, a.name, a.description, progress.ContainsKey(a.id) ? progress[a.id] : 0, a.maxCount));
		foreach (var id in completed) records[id].completed = true;
		using (var stream = File.Create(DataFile(GogFile)))
			new BinaryFormatter().Serialize(stream, new GOGAchievement_File(records));
	}

	private static Dictionary<AchievementGOG, GOGAchievement_Save> ReadGogFile()
	{
		using (var stream = File.OpenRead(DataFile(GogFile)))
			return ((GOGAchievement_File)new BinaryFormatter().Deserialize(stream)).g_achievements;
	}

	private static void StartGogLevel()
	{
		GameOptionsController.Instance.IsGOG = true;
		Level.Start();
	}

	/// <summary>
	/// The player kills the guest beside it, then one more frame lets the achievements poll.
	/// </summary>
	private static void KillAGuest()
	{
		var guest = Level.KillBesidePlayer();
		Assert.True(guest.StatusData.IsDead);
		PlayerLoop.Step();
	}

	[Fact]
	public void AKillIsCountedOnTheLoadedTotalsUnlocksAndIsSavedToTheGogFile()
	{
		WriteSave(1);
		WriteGogFile(new Dictionary<AchievementGOG, int> { { AchievementGOG.ACH_KILL_1K_PEOPLE, 999 }, { AchievementGOG.ACH_PLAY_100_TIMES, 5 } },
			AchievementGOG.ACH_START_PARTY_HARD);
		StartGogLevel();

		KillAGuest();

		var saved = ReadGogFile();
		Assert.Equal(1000, saved[AchievementGOG.ACH_KILL_1K_PEOPLE].progress);
		Assert.True(saved[AchievementGOG.ACH_KILL_1K_PEOPLE].completed);
		Assert.True(saved[AchievementGOG.ACH_START_PARTY_HARD].completed);
		Assert.Equal(5, saved[AchievementGOG.ACH_PLAY_100_TIMES].progress);
		Assert.False(saved[AchievementGOG.ACH_PLAY_100_TIMES].completed);
		// Only the new unlock is reported and shown: the one already in the file is not unlocked again.
		Assert.Equal(new[] { "CompleteAchievement:ACH_KILL_1K_PEOPLE" }, GameAnalyticsController.Events);
		PlayerLoop.Step();
		Assert.Equal("Butcher", GameObject.Find("AchievementPopUp").transform.Find("Panel/Title").GetComponent<tk2dTextMesh>().text);
	}

	/// <summary>
	/// Issue 27 find 15: the kill that completes the last of the other 25 achievements also unlocks
	/// "Complete all achievements".
	/// </summary>
	[Fact]
	public void UnlockingTheLastOtherAchievementUnlocksTheAllAchievementsOne()
	{
		WriteSave(1);
		WriteGogFile(new Dictionary<AchievementGOG, int> { { AchievementGOG.ACH_KILL_1K_PEOPLE, 999 } },
			Enum.GetValues<AchievementGOG>().Except(new[] { AchievementGOG.ACH_KILL_1K_PEOPLE, AchievementGOG.ACH_COMPLETE_ALL_ACHIEVEMENTS }).ToArray());
		StartGogLevel();

		KillAGuest();

		Assert.True(ReadGogFile()[AchievementGOG.ACH_COMPLETE_ALL_ACHIEVEMENTS].completed);
	}

	[Fact]
	public void OnALevelWithoutAchievementsAKillIsNotCounted()
	{
		WriteSave(7);
		WriteGogFile(new Dictionary<AchievementGOG, int> { { AchievementGOG.ACH_KILL_1K_PEOPLE, 999 } });
		StartGogLevel();

		KillAGuest();

		Assert.Equal(999, ReadGogFile()[AchievementGOG.ACH_KILL_1K_PEOPLE].progress);
		Assert.Empty(GameAnalyticsController.Events);
	}
}
