/*
 * Gives each test its own temp data folder through GAME_DATA_PATH and clears the save the
 * controller holds in memory, so each test starts as a new process would. The tests then check
 * what Level.Start, game events and SaveGameData methods write to the save file. WriteSave puts a
 * file on disk with DataContractSerializer before the level starts, and ReadBack forces a reload
 * from disk so asserts see what was really saved. Dispose restores the variable and deletes the
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Item;
using Assets.Scripts.Npc;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's save game as the gameplay level's start reads it and the game writes it, in a data
/// folder of its own.
/// </summary>
[Collection("Engine")]
public class SaveGameTests : IDisposable
{
	/// <summary>
	/// Kept so Dispose can put back whatever value the process had.
	/// </summary>
	private readonly string _oldDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
	/// <summary>
	/// A Guid in "N" form gives each test instance its own folder.
	/// </summary>
	private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "savegame-tests-" + Guid.NewGuid().ToString("N"));

	public SaveGameTests()
	{
		// Set before anything loads a save, so the controller's next read comes from the empty new
		// folder.
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", _dataPath);
		EndSession();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
		// Removes any log callback a test registered, so its list is not written to after the
		// test.
		Application.RegisterLogCallback(null);
		EndSession();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", _oldDataPath);
		// Deleted recursively, together with the save and its backup.
		if (Directory.Exists(_dataPath)) Directory.Delete(_dataPath, true);
	}

	/// <summary>
	/// Forgets the save game that the game holds for the life of its process, as a new session would.
	/// </summary>
	private static void EndSession()
	{
		// Reaches the controller's private field by name and sets it to null, so the next
		// GetSaveGameData loads from disk again. Renaming the field would break this with a null
		// reference.
		typeof(SaveGameController).GetField("_saveGameData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(SaveGameController.Instance, null);
	}

	/// <summary>
	/// What a new session reads from the file.
	/// </summary>
	private static SaveGameData ReadBack()
	{
		EndSession();
		return SaveGameController.Instance.GetSaveGameData();
	}

	private static string DataFile(string name)
	{
		// The save file's path in the game's persistent data folder.
		return Path.Combine(Application.persistentDataPath, name);
	}

	private static FieldInfo Field(string name)
	{
		// Gives access to private members such as currentVersion, so a test can write values the
		// public API does not set.
		return typeof(SaveGameData).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
	}

	/// <summary>
	/// A save game as another version or build left it; returns the file's bytes.
	/// </summary>
	private static byte[] WriteSave(Action<SaveGameData> change)
	{
		// Starts from a new save's defaults, applies the test's changes, and writes the result as
		// savegame.xml. The bytes are returned so a backup can be compared with them.
		var save = new SaveGameData();
		change(save);
		using (var stream = File.Create(DataFile("savegame.xml")))
			new DataContractSerializer(typeof(SaveGameData)).WriteObject(stream, save);
		return File.ReadAllBytes(DataFile("savegame.xml"));
	}

	[Fact]
	public void AWonLevelAnOpenedItemAndAnOpenedCharacterAreEachSavedAndReadBackOnANewStart()
	{
		Level.Start();
		// Level 3 is the stage the escape below completes.
		SaveGameController.Instance.GetSaveGameData().CurrentLevelNum = 3;
		Level.Steps(60);
		GameController.Instance.AddScoreEscape(150, "ESCAPE");
		var score = GameController.Instance.GetScore();
		var character = NpcController.GetPlayer(GameController.GetPlayerId()).StatusData.PlayerType;
		TriggerActions.PlayerEnterTriggerBossMike();

		var level = ReadBack().FindLevelData(3);
		Assert.True(level.IsCompleted);
		Assert.Equal(150, level.Score);
		Assert.Equal(73, level.Time);
		Assert.Equal(new List<NpcStatusData.PlayerTypeE> { character }, level.CompletedWithCharacter);
		// Only the played level is marked completed: level 5 is not.
		Assert.False(SaveGameController.Instance.GetSaveGameData().FindLevelData(5).IsCompleted);

		SaveGameController.Instance.GetSaveGameData().OpenItem(ItemTemplate.ItemTidE.Baton);
		Assert.True(ReadBack().IsOpenItem(ItemTemplate.ItemTidE.Baton));
		SaveGameController.Instance.GetSaveGameData().OpenCharacter(NpcStatusData.PlayerTypeE.Ninja);
		Assert.True(ReadBack().IsOpenCharacter(NpcStatusData.PlayerTypeE.Ninja));

		EndSession();
		Level.Start();
		var save = SaveGameController.Instance.GetSaveGameData();
		// Having won level 3, the next start is on level 4.
		Assert.Equal(4, save.CurrentLevelNum);
		Assert.Equal(score, save.FindLevelData(3).Score);
		Assert.True(save.IsOpenItem(ItemTemplate.ItemTidE.Baton));
		Assert.False(save.IsOpenItem(ItemTemplate.ItemTidE.BombWithRemoteControll));
		Assert.True(save.IsOpenCharacter(NpcStatusData.PlayerTypeE.Ninja));
		Assert.False(save.IsOpenCharacter(NpcStatusData.PlayerTypeE.Girl));
	}

	/// <summary>
	/// Issue 11: a new game's stage gives the player its items (ItemsScenario/DevLv08Tutorial);
	/// R uses one.
	/// </summary>
	[Fact]
	public void ANewGamesPlayerStartsWithTheStagesItemsAndRUsesOne()
	{
		Level.Start();
		var player = NpcController.GetPlayer(1);
		var sneakers = player.GetInventory().GetInventoryList().Single();
		Assert.Equal(ItemTemplate.ItemTidE.Sneakers, sneakers.GetItemTid());

		Level.Press(KeyCode.R, 1);
		Assert.Equal(9, sneakers.GetAmmountCnt());
		Assert.NotNull(StatusEffectController.GetInList(player, StatusEffectData.EffectTidE.SneakersSpeed));
	}

	/// <summary>
	/// Issue 11: the round is won when the last NPC that counts is dealt with, here struck by the
	/// player; the save moves on to the next stage.
	/// </summary>
	[Fact]
	public void KillingEveryNpcThatCountsWinsTheRoundAndMovesTheSaveOn()
	{
		Level.Start();
		var guest = Level.GuestBesidePlayer();
		// Kills every NPC except the player and the guest, which leaves the guest as the last one
		// that counts.
		NpcController.GetNpcList().Where(e => !e.StatusData.IsPlayer && e != guest).ToList().ForEach(e => e.Kill());
		Assert.False(GameController.Instance.IsWinGame);

		Level.Press(KeyCode.Space, 10);
		Assert.True(guest.StatusData.IsDead);
		Assert.True(GameController.Instance.IsWinGame);
		// A new game starts at 0, so the win moves the save to 1.
		Assert.Equal(1, ReadBack().CurrentLevelNum);
	}

	[Fact]
	public void ResetClearsStageProgressKeepsTheRestAndIsSavedAtOnce()
	{
		WriteSave(save =>
		{
			save.CurrentLevelNum = 4;
			save.CompleteLevel(2);
			save.FindLevelData(2).Score = 500;
			save.OpenItem(ItemTemplate.ItemTidE.Baton);
			save.OpenCharacter(NpcStatusData.PlayerTypeE.Girl);
		});
		Level.Start();

		// Reset writes the file at once: ReadBack below reads it from disk.
		SaveGameController.Instance.GetSaveGameData().ResetSaveGameToDefault();

		var save = ReadBack();
		Assert.Equal(0, save.CurrentLevelNum);
		// PlayedLevelNum keeps the 4 that CurrentLevelNum had, while stage progress and scores are
		// cleared.
		Assert.Equal(4, save.PlayedLevelNum);
		Assert.False(save.IsLevelOpen(2));
		Assert.Equal(0, save.FindLevelData(2).Score);
		Assert.True(save.IsLevelOpen(LevelManager.Levels.DLC2Getto));
		// The pool holds 29 levels after the reset.
		Assert.Equal(29, save.GetLevelPool().Count);
		Assert.True(save.IsOpenItem(ItemTemplate.ItemTidE.Baton));
		Assert.True(save.IsOpenCharacter(NpcStatusData.PlayerTypeE.Girl));
	}

	/// <summary>
	/// Issue 27 find 3: a save with no version (def) is upgraded as the oldest one.
	/// </summary>
	[Theory]
	[InlineData(SaveGameData.SaveVersionList.v1)]
	[InlineData(SaveGameData.SaveVersionList.def)]
	public void AnOlderSaveIsBackedUpOnceAndBroughtUpToTheCurrentVersion(SaveGameData.SaveVersionList version)
	{
		var original = WriteSave(save =>
		{
			// Sets the private version the upgrade starts from.
			Field("currentVersion").SetValue(save, version);
			// Drops levels 14 and up, so the upgrade must add them back, as the asserts for 14 and
			// 28 show.
			save.LevelPool.RemoveAll(e => e.LevelNumber >= 14);
			save.CompleteLevel(5);
		});
		Level.Start();

		// The backup is byte-for-byte the file as it was before the upgrade.
		Assert.Equal(original, File.ReadAllBytes(DataFile("savegame_copy.xml")));
		Assert.Contains("<currentVersion>v5</currentVersion>", File.ReadAllText(DataFile("savegame.xml")));
		var save = ReadBack();
		Assert.True(save.IsLevelOpen(5));
		Assert.Equal(LevelManager.Levels.DevLv012MetroBonus, save.FindLevelData(14).Level);
		Assert.Equal(LevelManager.Levels.DLC2BonusDesert, save.FindLevelData(28).Level);
		Assert.True(save.IsLevelOpen(LevelManager.Levels.DLC2Getto));
		// Checked again after ReadBack, so loading the upgraded save does not overwrite the
		// backup.
		Assert.Equal(original, File.ReadAllBytes(DataFile("savegame_copy.xml")));
	}

	[Fact]
	public void ASaveOfAnotherBuildIsReportedAsNeedingARewrite()
	{
		var log = new List<string>();
		Application.RegisterLogCallback((condition, stack, type) => log.Add(type + ": " + condition));
		// Writes a save with a different assembly version, 9.
		WriteSave(save => Field("currentAssembleVesion").SetValue(save, 9));
		Level.Start();

		Assert.True(SaveGameController.Instance.GetSaveGameData().NeedRewriteSavegameAndLoosAllProgress());
		Assert.Contains(log, e => e.StartsWith("Warning: ") && e.EndsWith("needs a rewrite"));
		// No backup is made for such a save.
		Assert.False(File.Exists(DataFile("savegame_copy.xml")));
	}

	[Fact]
	public void WithNoSaveFileTheStartBeginsANewGameAndSavesIt()
	{
		Level.Start();

		var save = ReadBack();
		Assert.NotNull(save);
		Assert.Equal(LevelManager.Levels.DevLv08Tutorial, save.GetLevel());
		Assert.False(save.IsLevelOpen(0));
		Assert.True(save.IsOpenCharacter(NpcStatusData.PlayerTypeE.Common));
		Assert.False(save.IsOpenCharacter(NpcStatusData.PlayerTypeE.Policeman));
		// A freshly made save does not report a need for a rewrite.
		Assert.False(save.NeedRewriteSavegameAndLoosAllProgress());
	}
}
