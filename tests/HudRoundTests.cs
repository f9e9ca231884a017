using System;
using System.Linq;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using UnityEngine;
using Xunit;

/// <summary>
/// The end-of-round overlay of the gameplay level: the bust and death intros, the kill counter, the
/// status title, the police lights and the press that starts the level again.
/// </summary>
[Collection("Engine")]
public class HudRoundTests : IDisposable
{
	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	private static Transform Overlay(string path)
	{
		return GameObject.Find("GuiContainer").GetComponentsInChildren<WordsGuiManager>(true).Single().transform.Find(path);
	}

	private static string Text(string path)
	{
		return Overlay(path).GetComponent<tk2dTextMesh>().text;
	}

	/// <summary>
	/// The job: the player dies after a kill; the blood wipes in, the death stamp plays, the
	/// kills count up to "1/total", the status title and the continue text show, and a press starts
	/// the level again.
	/// </summary>
	[Fact]
	public void TheDeathOverlayCountsTheKillsShowsTheStatusAndAPressRestarts()
	{
		Level.Start();
		Level.KillBesidePlayer();
		var total = ScoreGui.GetTotalNpcCount();
		var game = GameController.Instance;
		NpcController.KillNpc(NpcController.GetPlayer(1));
		Level.Steps(65);
		Assert.True(game.IsLoosedGame);
		Assert.False(Overlay("Points").gameObject.activeSelf);

		Level.Steps(30);
		Assert.True(Overlay("Dead").GetComponent<tk2dSpriteAnimator>().Playing);
		Assert.False(Overlay("Blood").gameObject.activeSelf);
		Level.Steps(40);
		Assert.Equal("1/" + total, Text("Points"));
		Assert.True(Overlay("Status").gameObject.activeSelf && Overlay("ContinueText").gameObject.activeSelf);
		Assert.Equal(Text("Status"), Text("Status/StatusShadow"));
		Assert.Equal(Text("Status").ToUpper(), Text("Status"));
		Assert.NotEmpty(Text("Status"));

		Level.Press(KeyCode.Space, 1);
		Assert.NotSame(game, GameController.Instance);
		Assert.False(GameController.Instance.IsLoosedGame);
	}

	/// <summary>
	/// The job: the bust intro drops the lattice and flashes the police lights, red up while
	/// blue goes down, then counts the kills; the press that ends it stops and hides the lights.
	/// </summary>
	[Fact]
	public void TheBustOverlayFlashesThePoliceLightsAndHidesThemOnStop()
	{
		Level.Start();
		GameController.Instance.ShowMessage(GameController.ShowMessageE.Busted);
		var lights = Overlay("BustedPoliceLights");
		var red = lights.Find("Red/Up").GetComponent<tk2dSprite>();
		var blue = lights.Find("Blue/Down").GetComponent<tk2dSprite>();
		Assert.Equal((0f, 1f), (red.color.a, blue.color.a));

		Level.Steps(25);
		Assert.InRange(red.color.a, 0.2f, 0.9f);
		Assert.InRange(blue.color.a, 0.1f, 0.8f);
		Assert.Equal(Color.red.r, red.color.r);
		Assert.Equal(Color.blue.b, blue.color.b);
		Assert.InRange(Overlay("Lattice").localPosition.y, 0f, 350f);

		Level.Steps(40);
		Assert.True(Overlay("Busted").gameObject.activeSelf);
		Assert.StartsWith("0/", Text("Points"));
		Assert.True(Overlay("ContinueText").gameObject.activeSelf);
		Assert.True(red.gameObject.activeSelf);

		Level.Press(KeyCode.Space, 0);
		Assert.False(red.gameObject.activeSelf || blue.gameObject.activeSelf);
	}

	/// <summary>
	/// Issue 27: a key held from the player's death on does not skip the overlay, also once
	/// the count has completed and the continue text shows; a new press starts the level again.
	/// </summary>
	[Fact]
	public void AKeyHeldThroughADeathDoesNotRestartButANewPressDoes()
	{
		Level.Start();
		var game = GameController.Instance;
		Input.SetKey(KeyCode.Space, true);
		NpcController.KillNpc(NpcController.GetPlayer(1));
		Level.Steps(110);
		Assert.Same(game, GameController.Instance);
		Assert.False(Overlay("ContinueText").gameObject.activeSelf);
		Level.Steps(10);
		Assert.True(Overlay("ContinueText").gameObject.activeSelf);
		Assert.Same(game, GameController.Instance);
		Input.SetKey(KeyCode.Space, false);
		Level.Steps(1);
		Assert.Same(game, GameController.Instance);
		Level.Press(KeyCode.Space, 1);
		Assert.NotSame(game, GameController.Instance);
	}

	/// <summary>
	/// Issue 27: the overlay ended during the bust intro stops shaking the GUI camera.
	/// </summary>
	[Fact]
	public void TheBustOverlayEndedDuringItsShakeStopsShakingTheCamera()
	{
		Level.Start();
		GameController.Instance.ShowMessage(GameController.ShowMessageE.Busted);
		Level.Steps(40);
		GameObject.Find("GuiContainer").GetComponentsInChildren<WordsGuiManager>(true).Single().Destruct();
		var camera = GameObject.Find("tk2dGuiCamera").transform;
		var position = camera.position;
		Level.Steps(5);
		Assert.Equal(position, camera.position);
	}

	/// <summary>
	/// The job: the death overlay shows no bust art, its stamp hidden and its police lights
	/// clear.
	/// </summary>
	[Fact]
	public void TheDeathOverlayShowsNoBustArt()
	{
		Level.Start();
		NpcController.KillNpc(NpcController.GetPlayer(1));
		Level.Steps(120);
		Assert.True(Overlay("ContinueText").gameObject.activeSelf);
		Assert.False(Overlay("Busted").gameObject.activeSelf);
		Assert.All(Overlay("BustedPoliceLights").gameObject.GetComponentsInChildren<tk2dSprite>(true), e => Assert.Equal(0f, e.color.a));
	}

	/// <summary>
	/// The job: the player's death flashes the HUD's red flash, which fades out over 25
	/// fixed frames.
	/// </summary>
	[Fact]
	public void ThePlayersDeathFlashesTheScreenRed()
	{
		Level.Start();
		var flash = GameObject.Find("GuiContainer").transform.Find("RedFlash");
		Assert.False(flash.gameObject.activeSelf);
		NpcController.KillNpc(NpcController.GetPlayer(1));
		Level.Steps(13);
		Assert.True(flash.gameObject.activeSelf);
		Assert.InRange(flash.GetComponent<tk2dSprite>().color.a, 0.4f, 0.6f);
		Level.Steps(12);
		Assert.False(flash.gameObject.activeSelf);
	}
}
