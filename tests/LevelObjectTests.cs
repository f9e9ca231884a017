using System;
using Assets.Scripts.Controllers.Game.TriggerController;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Item;
using Assets.Scripts.SceneObjects;
using UnityEngine;
using Xunit;

/// <summary>
/// The level's scene objects (the door that the object spawner places) and its triggers, as the
/// start boots the level and the player acts.
/// </summary>
[Collection("Engine")]
public class LevelObjectTests : IDisposable
{
	public void Dispose()
	{
		GameAnalyticsController.Events.Clear();
		PlayerLoop.Reset();
	}

	private static bool Shown(UObjectBase uObj, string child)
	{
		return uObj.Clip.transform.Find(child).gameObject.activeSelf;
	}

	[Fact]
	public void PlayerOpensAndClosesTheSpawnedDoorAndAKillFiresTheTutorialTrigger()
	{
		Level.Start();
		GameAnalyticsController.Events.Clear();
		// The tutorial's tree sets its trigger going when the level starts: the first kill moves
		// the arrow on.
		TriggerController.Instance.CreateTriggerListener(string.Empty, "kill", string.Empty, 1,
			TriggerActions.TrigerActionType.TutorialFirstKill, 0);
		var door = (UObjDoorsAi)UObjectsController.GetUObjFromListByType(UObjectBase.ObjectAiTypeE.DoorsNormal);
		Assert.Equal("House_Hall", door.Tag);
		Assert.True(Shown(door, "Normal") && Shown(door, "Collider") && !Shown(door, "Active") && !Shown(door, "HighLight"));

		// Out of the door's reach the use key does nothing to it.
		Level.Press(KeyCode.E);
		Assert.True(Shown(door, "Normal") && !Shown(door, "Active"));

		Input.SetKey(KeyCode.W, true);
		Input.SetKey(KeyCode.D, true);
		for (var frame = 0; frame < 200 && !door.IsPlayerInRange; frame++) PlayerLoop.Step();
		Input.SetKey(KeyCode.W, false);
		Input.SetKey(KeyCode.D, false);
		Assert.True(door.IsPlayerInRange);
		Level.Steps(15);
		Assert.True(Shown(door, "HighLight"));

		Level.Press(KeyCode.E);
		Assert.True(Shown(door, "Active") && !Shown(door, "Normal") && !Shown(door, "Collider"));
		Level.Press(KeyCode.E);
		Assert.True(Shown(door, "Normal") && Shown(door, "Collider") && !Shown(door, "Active"));

		Assert.True(GameObject.Find("TutorialArrow1").activeSelf);
		Level.KillBesidePlayer();
		Assert.Single(NpcController.GetNpcList(), e => e.StatusData.IsDead);
		Assert.Null(GameObject.Find("TutorialArrow1"));
		Assert.NotNull(GameObject.Find("TutorialArrow3/Active"));
		Assert.NotNull(GameObject.Find("TutorialArrow3/InfoSign"));
		Assert.Equal(new[] { "PlayTutorial:1" }, GameAnalyticsController.Events);
	}

	[Fact]
	public void ATriggerCountsItsOwnEventsAndFiresOnceAfterItsDelay()
	{
		Level.Start();
		GameAnalyticsController.Events.Clear();
		// Two cop kills, then 5 fixed frames; the same listener made again is the same one.
		for (var i = 0; i < 2; i++)
			TriggerController.Instance.CreateTriggerListener("arrow", "kill_cop", string.Empty, 2,
				TriggerActions.TrigerActionType.TutorialFirstKill, 5);

		Assert.False(TriggerController.Instance.ProcessTriggerListener("kill"));
		Assert.True(TriggerController.Instance.ProcessTriggerListener("kill_cop"));
		Level.Steps(10);
		Assert.NotNull(GameObject.Find("TutorialArrow1"));

		TriggerController.Instance.ProcessTriggerListener("kill_cop", "Cop1");
		Level.Steps(4);
		Assert.NotNull(GameObject.Find("TutorialArrow1"));
		Level.Steps(2);
		Assert.Null(GameObject.Find("TutorialArrow1"));

		TriggerController.Instance.ProcessTriggerListener("kill_cop");
		TriggerController.Instance.ProcessTriggerListener("kill_cop");
		Level.Steps(10);
		Assert.Equal(new[] { "PlayTutorial:1" }, GameAnalyticsController.Events);
	}

	[Fact]
	public void TheTriggersStartAgainWhenTheLevelIsPlayedAgain()
	{
		Level.Start();
		GameAnalyticsController.Events.Clear();
		for (var play = 0; play < 2; play++)
		{
			TriggerController.Instance.CreateTriggerListener(string.Empty, "kill", string.Empty, 1,
				TriggerActions.TrigerActionType.TutorialFirstKill, 0);
			Level.KillBesidePlayer();
			Assert.Single(NpcController.GetNpcList(), e => e.StatusData.IsDead);
			Assert.Null(GameObject.Find("TutorialArrow1"));
			Application.LoadLevel(Host.Levels.LEVEL);
			Level.Steps(2);
		}

		Assert.Equal(new[] { "PlayTutorial:1", "PlayTutorial:1" }, GameAnalyticsController.Events);
	}

	[Fact]
	public void ADoorThatNeedsAKeyStaysShutUntilThePlayerHoldsOne()
	{
		Level.Start();
		var player = NpcController.GetPlayer(1);
		var door = UObjectsController.CreateUObj(player.GetPostion() + new Vector3(-20, 20, 0), null, "Door",
			UObjectBase.ObjectAiTypeE.DoorsNormal, ItemTemplate.ItemTidE.Key1, ItemTemplate.ItemTidE.no, null, true, 0f, null, "KeyDoor");
		// The key's sign shows only while the player is at the door without the key.
		Assert.False(Shown(door, "ItemTemplate(Clone)"));
		Level.Steps(15);
		Assert.True(door.IsPlayerInRange);
		Assert.True(Shown(door, "ItemTemplate(Clone)"));

		Level.Press(KeyCode.E);
		Assert.True(Shown(door, "Normal") && !Shown(door, "Active"));

		player.GetInventory().AddItem(ItemTemplate.ItemTidE.Key1);
		Level.Press(KeyCode.E);
		Assert.True(Shown(door, "Active") && !Shown(door, "Normal"));
		Assert.False(Shown(door, "ItemTemplate(Clone)"));
	}

	/// <summary>
	/// A plain animated object (it has no use sign) is highlighted while the player is in reach and
	/// loses the highlight when the player goes.
	/// </summary>
	[Fact]
	public void APlainAnimatedObjectLosesItsHighlightWhenThePlayerGoes()
	{
		Level.Start();
		var player = NpcController.GetPlayer(1);
		var start = player.GetPostion();
		var uObj = UObjectsController.CreateUObj(start + new Vector3(-20, 20, 0), null, "TrashBin",
			UObjectBase.ObjectAiTypeE.AnimatedObject, ItemTemplate.ItemTidE.no, ItemTemplate.ItemTidE.no, null, true, 0f, null, "Plant");
		Level.Steps(15);
		Assert.True(Shown(uObj, "HighLight"));

		player.SetPostion(start + new Vector3(300, 0, 0));
		Level.Steps(15);
		Assert.False(Shown(uObj, "HighLight"));
	}
}
