using System;
using System.Linq;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.Combo;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Npc;
using UnityEngine;
using Xunit;

/// <summary>
/// Kill combos in the gameplay level: the player's kills, the combo multiplier of the HUD, the points
/// of a closed combo and the streak banners.
/// </summary>
[Collection("Engine")]
public class HudComboTests : IDisposable
{
	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	/// <summary>
	/// The player kills a living bystander put beside it (Space).
	/// </summary>
	private static void Kill()
	{
		var player = NpcController.GetPlayer(1);
		var others = NpcController.GetNpcList().Where(e => e != player && !e.StatusData.IsDead).ToList();
		var guest = others.First(e => e.StatusData.NpcAiType == NpcAiController.NpcAiTypeE.Normal);
		others.ForEach(e => e.SetPostion(new Vector3(600, 400, 0)));
		guest.SetPostion(player.GetPostion() + new Vector3(10, 0, 0));
		Level.Steps(20);
		Level.Press(KeyCode.Space, 0);
		for (var frame = 0; frame < 10 && !guest.StatusData.IsDead; frame++) PlayerLoop.Step();
		Assert.True(guest.StatusData.IsDead);
	}

	private static string Text(string path)
	{
		return GameObject.Find("GuiContainer").transform.Find(path).GetComponent<tk2dTextMesh>().text;
	}

	private static string[] PointsShown()
	{
		return NpcController.GetPlayer(1).GetNpcCompsData().Clip.GetComponentsInChildren<tk2dTextMesh>(true)
			.Select(e => e.text).ToArray();
	}

	/// <summary>
	/// Issue 19: the round's last kill is counted before the win, which ends the streak: the save
	/// holds the points the HUD ends on.
	/// </summary>
	[Fact]
	public void TheWonRoundCountsItsLastKillAndSavesTheStreaksPoints()
	{
		Level.Start();
		var level = SaveGameController.Instance.GetSaveGameData().GetCurrentLevelData();
		NpcController.GetNpcList().Where(e => !e.StatusData.IsPlayer).Skip(2).ToList().ForEach(e => e.Kill());
		Kill();
		Kill();
		Level.Steps(1);
		Assert.True(GameController.Instance.IsWinGame);
		Assert.Equal(2, GameController.Instance.GetKilled());
		Assert.Equal("0024", Text("MainScreenScore/PointsContainer/Score/ScoreText"));
		Assert.Equal(24, level.Score);
	}

	/// <summary>
	/// The job: two kills in the window show "2X"; when the window (100 fixed frames after the
	/// last kill) closes, the combo awards 12 points a kill with its "X2" label.
	/// </summary>
	[Fact]
	public void KillsInTheWindowBuildACombo_ItsClosingAwardsPointsTimesKills()
	{
		Level.Start();
		Kill();
		Kill();
		Assert.Equal("2X", Text("ComboMult/Score/ScoreText"));
		Assert.True(GameObject.Find("GuiContainer").transform.Find("ComboMult").gameObject.activeSelf);
		var score = GameController.Instance.GetScore();

		Level.Steps(60);
		Assert.Equal(score, GameController.Instance.GetScore());
		Level.Steps(50);
		Assert.Equal(score + 24, GameController.Instance.GetScore());
		Assert.Contains("+24 X2  multiple kill", PointsShown());

		// The next streak starts again at 1X and shows the last one beside it.
		Kill();
		Assert.Equal("1X", Text("ComboMult/Score/ScoreText"));
		Assert.Equal("2X", Text("ComboMult/PrevScore/ScoreText"));
	}

	/// <summary>
	/// A mass-kill combo has its own window (2000 fixed frames) and 50 points a kill, also for the
	/// streak after a completed one (issue 27).
	/// </summary>
	[Fact]
	public void AMassKillComboKeepsItsLongerWindowAndPoints()
	{
		Level.Start();
		var score = GameController.Instance.GetScore();
		ComboController.Instance.UpdateCombo(ComboBase.ComboTypeE.MultipleKill);
		ComboController.Instance.UpdateCombo(ComboBase.ComboTypeE.MultipleKill);
		Level.Steps(150);
		Assert.Equal(score, GameController.Instance.GetScore());
		ComboController.Instance.CompleteComboPrematurely(ComboBase.ComboTypeE.MultipleKill);
		Assert.Equal(score + 100, GameController.Instance.GetScore());
		Assert.Contains("+100 X2 mass kill", PointsShown());

		ComboController.Instance.UpdateCombo(ComboBase.ComboTypeE.MultipleKill);
		ComboController.Instance.UpdateCombo(ComboBase.ComboTypeE.MultipleKill);
		Level.Steps(150);
		Assert.Equal(score + 100, GameController.Instance.GetScore());
	}

	/// <summary>
	/// A premature end closes the combo of that type and subtype at once; a kill of another subtype
	/// builds its own combo, and a single kill scores nothing.
	/// </summary>
	[Fact]
	public void APrematureEndCompletesOnlyTheComboOfThatTypeAndSubtype()
	{
		Level.Start();
		var score = GameController.Instance.GetScore();
		ComboController.Instance.UpdateCombo(ComboBase.ComboTypeE.ByRoom, "Kitchen");
		ComboController.Instance.UpdateCombo(ComboBase.ComboTypeE.ByRoom, "Kitchen");
		ComboController.Instance.UpdateCombo(ComboBase.ComboTypeE.ByRoom, "Hall");

		ComboController.Instance.CompleteComboPrematurely(ComboBase.ComboTypeE.ByRoom, "Hall");
		Assert.Equal(score, GameController.Instance.GetScore());
		ComboController.Instance.CompleteComboPrematurely(ComboBase.ComboTypeE.ByRoom, "Kitchen");
		Assert.Equal(score + 24, GameController.Instance.GetScore());
		Assert.Contains("+24 X2 in Kitchen", PointsShown());
	}

	/// <summary>
	/// The job: the fifth kill of a streak plays the "Combo" banner, the tenth queues it again
	/// behind the first, and the queued one plays only after the pause between banners.
	/// </summary>
	[Fact]
	public void TheComboTablePlaysItsStreakBannersOneAfterAnother()
	{
		Level.Start();
		var banner = GameObject.Find("GuiContainer").GetComponentsInChildren<tk2dSpriteAnimator>(true)
			.First(e => e.name == "Combo");
		var danger = GameObject.Find("GuiContainer").GetComponentsInChildren<tk2dSpriteAnimator>(true)
			.First(e => e.name == "Danger");
		for (var kill = 0; kill < 4; kill++) ComboController.Instance.UpdateCombo(ComboBase.ComboTypeE.SingleKill);
		Assert.False(banner.gameObject.activeSelf);

		ComboController.Instance.UpdateCombo(ComboBase.ComboTypeE.SingleKill);
		Assert.True(banner.gameObject.activeSelf && banner.Playing);
		GameController.Instance.ComboTableController.ShowComboTableAnimation(ComboTableController.ComboTableE.Danger);
		Level.Steps(5);
		Assert.False(danger.gameObject.activeSelf);
		Level.Steps(10);
		Assert.True(danger.gameObject.activeSelf && danger.Playing);

		// The banner fades out after its clip (5 frames at 10 fps) and 110 fixed frames, and hides,
		// at full alpha again for its next play.
		Level.Steps(150);
		Assert.False(banner.gameObject.activeSelf);
		Assert.Equal(1f, banner.GetComponent<tk2dSprite>().color.a);
	}
}
