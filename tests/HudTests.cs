using System;
using System.Linq;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.InputButton;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Item;
using Assets.Scripts.Npc;
using Assets.Scripts.Utilites.Addons;
using UnityEngine;
using Xunit;

/// <summary>
/// The HUD of the gameplay level (score, status bar, inventory screen) and the GUI pieces beside
/// it (screen flash, button, credits, action throttle).
/// </summary>
[Collection("Engine")]
public class HudTests : IDisposable
{
	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	private static Transform Gui(string path)
	{
		return GameObject.Find("GuiContainer").transform.Find(path);
	}

	private static string Text(Transform t)
	{
		return t.GetComponent<tk2dTextMesh>().text;
	}

	/// <summary>
	/// The job: the counter's max is the NPCs spawned, and a kill shows on the kills, the
	/// counter and the score.
	/// </summary>
	[Fact]
	public void TheScoreHudShowsScoreKillsAndTheNpcCounter()
	{
		Level.Start();
		var spawned = NpcController.GetNpcList().Count(e => !e.StatusData.IsPlayer);
		Assert.Equal(spawned.ToString("00"), Text(Gui("MainScreenScore/KillsContainer/Score/MaxText")));
		Assert.Equal("POINTS", Text(Gui("MainScreenScore/PointsContainer/Title/TitleText")));

		Level.KillBesidePlayer();
		Assert.Equal("01", Text(Gui("MainScreenScore/KillsContainer/Score/ScoreText")));
		Assert.Equal('1', Gui("MainScreenScore/count/digit1").GetComponent<tk2dSprite>().spriteId);
		Assert.Equal(GameController.Instance.GetScore().ToString("0000"),
			Text(Gui("MainScreenScore/PointsContainer/Score/ScoreText")));
	}

	/// <summary>
	/// Issue 19: the points show 0 from the level's first frame.
	/// </summary>
	[Fact]
	public void ThePointsShowZeroFromTheFirstFrame()
	{
		Level.Start();
		Assert.Equal("0000", Text(Gui("MainScreenScore/PointsContainer/Score/ScoreText")));
		Assert.Equal('0', Gui("MainScreenScore/digit4").GetComponent<tk2dSprite>().spriteId);
	}

	/// <summary>
	/// Issue 19: when the police car's cop gets out after a kill, the total grows and the kill stays.
	/// </summary>
	[Fact]
	public void TheKillsMadeStayWhenTheCopSpawnsLate()
	{
		Level.Start();
		Level.KillBesidePlayer();
		Level.Steps(150);
		Assert.Equal("07", Text(Gui("MainScreenScore/KillsContainer/Score/MaxText")));
		Assert.Equal("01", Text(Gui("MainScreenScore/KillsContainer/Score/ScoreText")));
		// Issue 23: the counter's sprites show the kills in slot 1 and the total in slots 3 and 4.
		Assert.Equal('1', Gui("MainScreenScore/count/digit1").GetComponent<tk2dSprite>().spriteId);
		Assert.Equal('7', Gui("MainScreenScore/count/digit4").GetComponent<tk2dSprite>().spriteId);
		ScoreGui.IncreaseTotalNpcCountAndUpdateGui(5);
		Assert.Equal('1', Gui("MainScreenScore/count/digit3").GetComponent<tk2dSprite>().spriteId);
		Assert.Equal('2', Gui("MainScreenScore/count/digit4").GetComponent<tk2dSprite>().spriteId);
	}

	/// <summary>
	/// The job: each prompt shows in its slot with its text from the next frame and hides
	/// again; the reload prompt takes the interaction slot.
	/// </summary>
	[Fact]
	public void TheStatusBarShowsAndHidesItsPrompts()
	{
		Level.Start();
		var bar = GameController.Instance.GetStatusBarConroller();
		var use = GameObject.Find("StatusBarInteraction").transform.GetChild(0);
		var body = GameObject.Find("StatusBarBodyInteraction").transform.GetChild(0);
		var item = GameObject.Find("StatusBarItem").transform.GetChild(0);
		// The stage's sneakers show their item prompt from the start.
		Assert.True(item.gameObject.activeSelf);
		Assert.False(use.gameObject.activeSelf || body.gameObject.activeSelf);

		bar.ShowIteractionSign("open");
		bar.ShowIteractionBodySign("pick up");
		bar.ShowItemSign("throw");
		PlayerLoop.Step();
		Assert.True(use.gameObject.activeSelf && body.gameObject.activeSelf && item.gameObject.activeSelf);
		Assert.Equal(new[] { "open", "pick up", "throw" }, new[] { use, body, item }.Select(e => Text(e.Find("Text"))));
		Assert.Equal(InputButtonSignController.Instance.GetPickButtonSign().ToString(), body.Find("UObjSign").GetComponent<tk2dSpriteAnimator>().CurrentClip.name);

		bar.HideIteractionSign();
		bar.HideIteractionBodySign();
		bar.HideItemSign();
		PlayerLoop.Step();
		Assert.False(use.gameObject.activeSelf || body.gameObject.activeSelf || item.gameObject.activeSelf);

		bar.ShowReloadLevelSign("restart");
		PlayerLoop.Step();
		Assert.Equal("restart", Text(use.Find("Text")));
		bar.HideReloadLevelSign();
		PlayerLoop.Step();
		Assert.False(use.gameObject.activeSelf);
	}

	/// <summary>
	/// The job: the prompts follow what the player meets: the use prompt while the trash
	/// bin beside it is highlighted, the item prompt while it holds an item with a status text, the
	/// body prompt while a body is in its reach; each hides when that passes.
	/// </summary>
	[Fact]
	public void TheStatusBarPromptsFollowTheObjectTheItemAndTheBodyThePlayerMeets()
	{
		Level.Start();
		NpcController.GetPlayer(1).GetInventory().ClearInventory();
		var use = GameObject.Find("StatusBarInteraction").transform.GetChild(0);
		var body = GameObject.Find("StatusBarBodyInteraction").transform.GetChild(0);
		var item = GameObject.Find("StatusBarItem").transform.GetChild(0);
		Level.Steps(12);
		Assert.True(use.gameObject.activeSelf);
		Assert.Equal("USE", Text(use.Find("Text")));
		Input.SetKey(KeyCode.S, true);
		Level.Steps(40);
		Input.SetKey(KeyCode.S, false);
		Assert.False(use.gameObject.activeSelf);

		NpcController.GetPlayer(1).GetInventory().AddItem(ItemTemplate.ItemTidE.Pizza);
		PlayerLoop.Step();
		Assert.Equal("PUT DOWN PIZZA", Text(item.Find("Text")));
		Assert.True(item.gameObject.activeSelf);
		Level.Press(KeyCode.R, 1);
		Assert.False(item.gameObject.activeSelf);

		Level.KillBesidePlayer();
		Level.Steps(2);
		Assert.True(body.gameObject.activeSelf);
		Level.Press(KeyCode.F, 25);
		Assert.NotNull(NpcController.GetPlayer(1).StatusData.CarriedBody);
		Assert.False(body.gameObject.activeSelf);
	}

	/// <summary>
	/// Issue 19: the sneakers' prompt hides while they reload after R and shows again once ready.
	/// </summary>
	[Fact]
	public void TheItemPromptHidesWhileTheUsedItemReloads()
	{
		Level.Start();
		var item = GameObject.Find("StatusBarItem").transform.GetChild(0);
		Level.Press(KeyCode.R, 1);
		Assert.False(item.gameObject.activeSelf);
		// Sneakers reload for 3000 fixed frames.
		Level.Steps(3000);
		Assert.True(item.gameObject.activeSelf);
	}

	/// <summary>
	/// The job: the player's items fill the slots, the shared items follow them, and a used
	/// item shows its reload and lock until it is ready again.
	/// </summary>
	[Fact]
	public void TheInventoryScreenShowsThePlayersAndTheSharedItemsWithReloadAndLock()
	{
		Level.Start();
		var player = NpcController.GetPlayer(1);
		player.GetInventory().ClearInventory();
		player.GetInventory().AddItem(ItemTemplate.ItemTidE.Money);
		player.GetInventory().AddItem(ItemTemplate.ItemTidE.Sneakers);
		var slots = Enumerable.Range(0, 3).Select(i => Gui("ScreenInventory/Slot" + i).GetChild(0)).ToArray();
		Assert.True(slots[0].gameObject.activeSelf && slots[1].gameObject.activeSelf);
		Assert.False(slots[2].gameObject.activeSelf);
		Assert.Equal("Sneakers", slots[0].Find("Face").GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.Equal("Money", slots[1].Find("Face").GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.Equal("10", Text(slots[0].Find("Count")));

		Level.Press(KeyCode.R, 1);
		Assert.Equal("9", Text(slots[0].Find("Count")));
		Assert.True(slots[0].Find("Locked").gameObject.activeSelf);
		// Sneakers reload for 3000 fixed frames.
		Level.Steps(1500);
		var bar = slots[0].Find("ReloadBar").GetComponent<tk2dSlicedSprite>();
		Assert.InRange(bar.dimensions.x, 20f, 30f);
		Level.Steps(1500);
		Assert.False(slots[0].Find("Locked").gameObject.activeSelf);
		Assert.Equal(50f, bar.dimensions.x);
	}

	/// <summary>
	/// The job: the flash fades in to half opacity, 0.01 a fixed frame, and its hue turns
	/// 0.01 a frame and wraps past 1.
	/// </summary>
	[Fact]
	public void TheScreenFlashFadesInAndCyclesItsHue()
	{
		PlayerLoop.Reset();
		var flash = new GameObject("Flash");
		flash.AddComponent<tk2dSprite>().color = Color.red;
		flash.AddComponent<Screenflash>();
		Level.Steps(30);
		var sprite = flash.GetComponent<tk2dSprite>();
		Assert.InRange(sprite.color.a, 0.29f, 0.31f);
		Assert.InRange(HSBColor.FromColor(sprite.color).h, 0.29f, 0.31f);
		Level.Steps(70);
		Assert.InRange(sprite.color.a, 0.5f, 0.51f);
		Level.Steps(2);
		Assert.InRange(HSBColor.FromColor(sprite.color).h, 0f, 0.03f);
	}

	/// <summary>
	/// The job: hover selects, a click swaps the toggle's sprites (and its highlight), and
	/// the press and release actions run.
	/// </summary>
	[Fact]
	public void AButtonSelectsOnHoverSwapsItsSpritesOnClickAndRunsItsActions()
	{
		PlayerLoop.Reset();
		var go = new GameObject("Sound");
		var selected = new GameObject("selected");
		selected.transform.SetParent(go.transform, false);
		selected.AddComponent<tk2dSprite>();
		var normal = new GameObject("normal");
		normal.transform.SetParent(go.transform, false);
		normal.AddComponent<tk2dSprite>();
		var button = go.AddComponent<Button>();
		PlayerLoop.Step();
		Assert.False(selected.activeSelf);

		button.OnMouseEnter();
		Assert.True(selected.activeSelf && button.IsSelected());
		button.OnMouseExit();
		Assert.False(selected.activeSelf || button.IsSelected());

		var presses = 0;
		var releases = 0;
		button.ChangeOnClick("soundOn", "soundOff");
		button.ActOnMouseDown(() => presses++);
		button.ActOnMouseUp(() => releases++);
		button.OnMouseDown();
		button.OnMouseUp();
		Assert.Equal("soundOff", normal.GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.Equal("soundOffHighlight", selected.GetComponent<tk2dSprite>().CurrentSprite.name);
		button.OnMouseDown();
		Assert.Equal("soundOn", normal.GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.Equal((2, 1), (presses, releases));
	}

	/// <summary>
	/// The job: the credits scene, as the start loads it, raises the text 1400 units over
	/// 55 s, then fades out and asks for the main menu.
	/// </summary>
	[Fact]
	public void TheCreditsScrollOnceFadeOutAndReturnToTheMainMenu()
	{
		PlayerLoop.Reset();
		Host.Levels.Register();
		PlayerLoop.LoadLevel(Host.Levels.CREDITS);
		var background = GameObject.Find("Credits/Background");
		var text = GameObject.Find("Credits/Background/Text");

		Level.Steps(1376);
		Assert.InRange(text.transform.localPosition.y, 690f, 710f);
		Level.Steps(1380);
		Assert.False(text.activeSelf);
		Assert.True(background.activeSelf);
		Assert.Equal(Host.Levels.CREDITS, Application.loadedLevelName);
		Level.Steps(25);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	/// <summary>
	/// The job: with max 2 an action is allowed on every third call.
	/// </summary>
	[Fact]
	public void DelayActionControllerAllowsAnActionOnceEveryMaxPlusOneCalls()
	{
		var delay = new DelayActionController(2);
		var calls = Enumerable.Range(0, 6).Select(i => delay.ActionAvailable()).ToArray();
		Assert.Equal(new[] { false, false, true, false, false, true }, calls);
	}
}
