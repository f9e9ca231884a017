using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using App.View.Gui;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.View.Menu;
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu as the start loads it, in a data folder of its own that holds the player's save.
/// </summary>
[Collection("Engine")]
public class BoardTests : IDisposable
{
	private readonly string _oldDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
	private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "board-tests-" + Guid.NewGuid().ToString("N"));

	public BoardTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", _dataPath);
		Directory.CreateDirectory(_dataPath);
		ForgetSave();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
		ForgetSave();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", _oldDataPath);
		Directory.Delete(_dataPath, true);
	}

	private static void ForgetSave()
	{
		typeof(SaveGameController).GetField("_saveGameData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(SaveGameController.Instance, null);
	}

	private static string Text(GameObject board, string path)
	{
		return board.transform.Find(path).GetComponent<tk2dTextMesh>().text;
	}

	[Fact]
	public void MainMenuShowsTheBoardAsTheSaveSaysAndContinueGoesOnToPlay()
	{
		var save = new SaveGameData();
		save.CurrentLevelNum = 3;
		for (var level = 1; level <= 3; level++) save.CompleteLevel(level);
		save.GetCurrentLevelData().Score = 1234;
		save.GetCurrentLevelData().Time = 216000;
		using (var stream = File.Create(Path.Combine(_dataPath, "savegame.xml")))
			new DataContractSerializer(typeof(SaveGameData)).WriteObject(stream, save);

		PlayerLoop.Reset();
		Host.Levels.Register();
		PlayerLoop.LoadLevel(Host.Levels.MainMenu);
		PlayerLoop.Step();

		var board = GameObject.Find("BoardScreen");
		Assert.True(board.activeSelf);
		Assert.True(board.transform.Find("FlyersContainer/Flyer3/Enabled").gameObject.activeSelf);
		Assert.False(board.transform.Find("FlyersContainer/Flyer4/Enabled").gameObject.activeSelf);
		Assert.True(board.transform.Find("FlyersContainer/Flyer4/Disabled").gameObject.activeSelf);
		Assert.True(board.transform.Find("PinsContainer/Pin3").gameObject.activeSelf);
		Assert.False(board.transform.Find("PinsContainer/Pin4").gameObject.activeSelf);
		var trail = board.transform.Find("PinsContainer/Pin3clipped").GetComponent<tk2dClippedSprite>();
		Assert.Equal(0f, trail.ClipRect.width);
		Assert.Equal("1234", Text(board, "ScoreContainer/ScoreTextContainer/Value"));
		Assert.Equal("01:00:00", Text(board, "ScoreContainer/TimeTextContainer/Value"));
		Assert.Equal("COMMON", Text(board, "ItemsContainer/ItemNameContainer/ItemsTitle"));
		// The current level's trail grows after a 1 s delay, over 0.3 s.
		for (var frame = 0; frame < 70; frame++) PlayerLoop.Step();
		Assert.Equal(1f, trail.ClipRect.width);

		GamePauseScrn.Board.SelectItemsMenu();
		Assert.True(board.transform.Find("ItemsContainer").gameObject.activeSelf);
		Assert.IsType<BoardItemsMenu>(MenuInputManager.Instance.MenuContext);
		var items = GameObject.Find("BoardItemsMenu");
		Assert.True(items.transform.Find("SkinCommon/Selected").gameObject.activeSelf);
		Assert.True(items.transform.Find("SkinNinja/Disabled").gameObject.activeSelf);

		GameController.Instance.Paused = true;
		GamePauseScrn.Board.Continue();
		Assert.False(GameController.Instance.Paused);
		Assert.False(board.activeSelf);
		Assert.False(items.activeSelf);
		Assert.Null(MenuInputManager.Instance.MenuContext);

		GamePauseScrn.Board.Destruct();
		Assert.True(board == null);
		Assert.True(items == null);
		Assert.Null(GameObject.Find("BoardWorkshopMenu"));
	}
}
