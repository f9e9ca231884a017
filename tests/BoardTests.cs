/*
 * Loads the main menu's board through the player loop, using a save written into a data folder
 * made for each test. It checks the flyers, pins, trail and texts the board shows, the items menu,
 * and what Continue and Destruct do. It also covers how won rounds, the second add-on content and
 * key presses change the board and the level. The constructor points GAME_DATA_PATH at the fresh
 * folder and drops the cached save. Dispose undoes both, resets the player loop and the board's
 * static content, and deletes the folder. Each test writes its save, if it has one, before it
 * starts the menu or the level.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using App.View.Gui;
using App.View.Interface;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Item;
using Assets.Scripts.SceneObjects;
using Assets.Scripts.View.Menu;
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu as the start loads it, in a data folder of its own that holds the player's save.
/// </summary>
[Collection("Engine")]
public class BoardTests : IDisposable
{
	/// <summary>
	/// Restored in Dispose, so later test classes see the data path as it was.
	/// </summary>
	private readonly string _oldDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets a folder of its own.
	/// </summary>
	private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "board-tests-" + Guid.NewGuid().ToString("N"));

	public BoardTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", _dataPath);
		// Made up front because WriteSave writes straight into the folder and Dispose deletes it
		// without checking that it exists.
		Directory.CreateDirectory(_dataPath);
		// Drops any save the controller singleton still holds from an earlier test, so the next
		// read comes from this folder.
		ForgetSave();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
		ForgetSave();
		// currentContent is static, so without this a test that picks DLC2 would leave the next
		// test's board on that content.
		BoardSceeen.currentContent = BoardSceeen.BoardScreenContentE.MainContent;
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", _oldDataPath);
		Directory.Delete(_dataPath, true);
	}

	private static void ForgetSave()
	{
		// Sets the singleton's private cached save to null through reflection, so the controller
		// cannot hand back the old data.
		typeof(SaveGameController).GetField("_saveGameData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(SaveGameController.Instance, null);
	}

	private void WriteSave(SaveGameData save)
	{
		using (var stream = File.Create(Path.Combine(_dataPath, "savegame.xml")))
			new DataContractSerializer(typeof(SaveGameData)).WriteObject(stream, save);
	}

	private static GameObject StartMainMenu()
	{
		// The scene is reset before the levels are registered and the menu is loaded. One step
		// then lets the loaded level run before BoardScreen is looked up.
		PlayerLoop.Reset();
		Host.Levels.Register();
		PlayerLoop.LoadLevel(Host.Levels.MAIN_MENU);
		PlayerLoop.Step();
		return GameObject.Find("BoardScreen");
	}

	private static bool Active(GameObject board, string path)
	{
		// activeSelf is the object's own flag, not whether its parents are active.
		return board.transform.Find(path).gameObject.activeSelf;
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
		// Levels 1 to 3 are completed and level 3 is current, so flyer and pin 3 are expected lit
		// and 4 is not.
		for (var level = 1; level <= 3; level++) save.CompleteLevel(level);
		save.GetCurrentLevelData().Score = 1234;
		// 216000 is expected to read as 01:00:00, which is 216000 / 3600 s = 60 units a second.
		save.GetCurrentLevelData().Time = 216000;
		WriteSave(save);

		var board = StartMainMenu();
		Assert.True(board.activeSelf);
		Assert.True(Active(board, "FlyersContainer/Flyer3/Enabled"));
		Assert.False(Active(board, "FlyersContainer/Flyer4/Enabled"));
		Assert.True(Active(board, "FlyersContainer/Flyer4/Disabled"));
		Assert.True(Active(board, "PinsContainer/Pin3"));
		Assert.False(Active(board, "PinsContainer/Pin4"));
		var trail = board.transform.Find("PinsContainer/Pin3clipped").GetComponent<tk2dClippedSprite>();
		// The current pin's trail starts fully clipped, at width 0.
		Assert.Equal(0f, trail.ClipRect.width);
		Assert.Equal("1234", Text(board, "ScoreContainer/ScoreTextContainer/Value"));
		Assert.Equal("01:00:00", Text(board, "ScoreContainer/TimeTextContainer/Value"));
		Assert.Equal("COMMON", Text(board, "ItemsContainer/ItemNameContainer/ItemsTitle"));
		// The current level's trail grows after a 1 s delay, over 0.3 s.
		for (var frame = 0; frame < 70; frame++) PlayerLoop.Step();
		// Seventy frames are enough for the delay and the growth to finish, which leaves the clip
		// at its full width of 1.
		Assert.Equal(1f, trail.ClipRect.width);

		// Choosing items shows ItemsContainer and hands menu input to BoardItemsMenu. Its Common
		// skin starts selected and Ninja starts locked.
		GamePauseScrn.Board.SelectItemsMenu();
		Assert.True(Active(board, "ItemsContainer"));
		Assert.IsType<BoardItemsMenu>(MenuInputManager.Instance.MenuContext);
		var items = GameObject.Find("BoardItemsMenu");
		Assert.True(Active(items, "SkinCommon/Selected"));
		Assert.True(Active(items, "SkinNinja/Disabled"));

		// Paused is set first, so the test can see that Continue clears it, hides both screens and
		// drops the menu context.
		GameController.Instance.Paused = true;
		GamePauseScrn.Board.Continue();
		Assert.False(GameController.Instance.Paused);
		Assert.False(board.activeSelf);
		Assert.False(items.activeSelf);
		Assert.Null(MenuInputManager.Instance.MenuContext);

		GamePauseScrn.Board.Destruct();
		// Unity's overloaded == makes a destroyed object equal null, which Assert.Null would not
		// detect.
		Assert.True(board == null);
		Assert.True(items == null);
		Assert.Null(GameObject.Find("BoardWorkshopMenu"));
	}

	[Fact]
	public void TheFirstStartWritesANewSaveWhoseBoardShowsOnlyTheFirstPin()
	{
		// With no save written, starting the menu creates savegame.xml in the folder.
		var board = StartMainMenu();

		Assert.True(File.Exists(Path.Combine(_dataPath, "savegame.xml")));
		Assert.True(Active(board, "PinsContainer/Pin1"));
		Assert.False(Active(board, "PinsContainer/Pin2"));
		Assert.False(Active(board, "FlyersContainer/Flyer1/Enabled"));
	}

	/// <summary>
	/// Issue 11: the level plays the save's stage; a won round moves the save on, so the next
	/// start plays the next stage, with its items, and the board lights the next pin.
	/// </summary>
	[Fact]
	public void TheLevelPlaysTheSavesStageAndAWonRoundLightsTheNextPin()
	{
		// With no save file, the first level played is the tutorial.
		Level.Start();
		Assert.Equal(LevelManager.Levels.DevLv08Tutorial, LevelManager.Level);
		GameController.Instance.WinGame();

		// The cached save is dropped so the next start reads what WinGame wrote, as a new session
		// would.
		ForgetSave();
		Level.Start();
		Assert.Equal(LevelManager.Levels.Lvl01, LevelManager.Level);
		Assert.Equal(1, SaveGameController.Instance.GetSaveGameData().PlayedLevelNum);
		var items = NpcController.GetPlayer(1).GetInventory().GetInventoryList().Select(e => e.GetItemTid());
		Assert.Equal(new[] { ItemTemplate.ItemTidE.Sneakers, ItemTemplate.ItemTidE.Clothes }, items);
		GameController.Instance.WinGame();

		ForgetSave();
		var board = StartMainMenu();
		Assert.True(Active(board, "PinsContainer/Pin2"));
		Assert.True(Active(board, "FlyersContainer/Flyer2/Enabled"));
	}

	/// <summary>
	/// Issue 11: the won stage's score and time show on the board as played (3.5 s: 00:00:03).
	/// </summary>
	[Fact]
	public void TheBoardShowsTheWonStagesScoreAndTimeAsPlayed()
	{
		Level.Start();
		Level.Steps(175);
		// The round's only added score is this escape, so the board is expected to show exactly
		// 150.
		GameController.Instance.AddScoreEscape(150, "ESCAPE");
		GameController.Instance.WinGame();

		ForgetSave();
		var board = StartMainMenu();
		Assert.Equal("150", Text(board, "ScoreContainer/ScoreTextContainer/Value"));
		Assert.Equal("00:00:03", Text(board, "ScoreContainer/TimeTextContainer/Value"));
	}

	[Fact]
	public void TheSecondAddOnsBoardCountsItsPinsFromLevel22()
	{
		var save = new SaveGameData();
		// The board counts from level 22, so level 25 gives 25 - 22 = 3: Pin3 is lit and Pin4 is
		// not.
		save.CurrentLevelNum = 25;
		WriteSave(save);
		// Set before the menu loads so the board starts on the DLC2 content. Dispose puts the
		// value back.
		BoardSceeen.currentContent = BoardSceeen.BoardScreenContentE.DLC2;

		var board = StartMainMenu();

		Assert.False(Active(board, "PinsContainer"));
		Assert.True(Active(board, "PinsContainer-DLC2/Pin3"));
		Assert.False(Active(board, "PinsContainer-DLC2/Pin4"));
		Assert.True(GameObject.Find("BoardDLC2Menu").activeSelf);
		// GameObject.Find skips inactive objects, so null means no active BoardLevelsMenu exists.
		Assert.Null(GameObject.Find("BoardLevelsMenu"));
	}

	[Fact]
	public void OnTheMainMenuTheChangeButtonOpensTheSkinListWhereAMoveChangesTheTitleAndPlayLoadsTheLevel()
	{
		var board = StartMainMenu();
		// Tab opens the skin list and changes the sign's text. D then moves on to the next skin.
		Level.Press(KeyCode.Tab);
		Assert.True(Active(board, "ItemsContainer"));
		Assert.Equal("SELECT SKIN", Text(board, "InfoSigns/ChangeSign/Text"));
		Level.Press(KeyCode.D);
		Assert.Equal("POLICEMAN", Text(board, "ItemsContainer/ItemNameContainer/ItemsTitle"));

		Level.Press(KeyCode.Tab);
		Assert.False(Active(board, "ItemsContainer"));
		Assert.Equal("SELECT LEVEL", Text(board, "InfoSigns/ChangeSign/Text"));
		Level.Press(KeyCode.E, 0);
		Assert.Equal(Host.Levels.LEVEL, Application.loadedLevelName);
	}

	/// <summary>
	/// Escape pauses the level under the board; E resumes it and is not also the player's use: the
	/// door beside the player stays shut.
	/// </summary>
	[Fact]
	public void InALevelEscapeShowsTheBoardOverThePausedGameAndPlayResumesIt()
	{
		Level.Start();
		var player = Assets.Scripts.Controllers.Npc.NpcController.GetPlayer(1);
		var door = UObjectsController.GetUObjFromListByType(UObjectBase.ObjectAiTypeE.DoorsNormal);
		// The player is placed 20 units right of and 20 below the door's clip, beside the door,
		// and given 15 steps to settle.
		player.SetPostion(door.Clip.transform.position + new Vector3(20, -20, 0));
		Level.Steps(15);
		// D is held through the pause, so the player moves again once the game resumes.
		Input.SetKey(KeyCode.D, true);
		Level.Press(KeyCode.Escape);
		var board = GameObject.Find("BoardScreen");
		Assert.True(GameController.Instance.Paused);
		var paused = player.GetPostion();
		Level.Steps(5);
		// Five paused steps with D held leave the position unchanged.
		Assert.Equal(paused, player.GetPostion());

		Level.Press(KeyCode.E, 5);
		Assert.False(board.activeSelf);
		Assert.False(GameController.Instance.Paused);
		Assert.True(player.GetPostion().x > paused.x);
		// The door's Normal child is still active, so the E that resumed the game did not use the
		// door.
		Assert.True(door.Clip.transform.Find("Normal").gameObject.activeSelf);
	}
}
