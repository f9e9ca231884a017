using System;
using System.Linq;
using Assets.Scripts.Char;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Item;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using InControl;
using UnityEngine;
using Xunit;

/// <summary>
/// The player in the gameplay level, driven by the keys (and the pad) as the start takes them.
/// </summary>
[Collection("Engine")]
public class LevelPlayerTests : IDisposable
{
	private NpcBase _player;
	private NpcBase _guest;

	/// <summary>
	/// The loop's reset lets go of the keys; the pad is the test's own.
	/// </summary>
	public void Dispose()
	{
		InputManager.ActiveDevice.LeftStickX.SetValue(0f);
		InputManager.ActiveDevice.Action3.SetState(false);
		InputManager.ActiveDevice.IsAttached = false;
		PlayerLoop.Reset();
	}

	/// <summary>
	/// Starts the level with one bystander beside the player and the others far away, and the
	/// player without the stage's items.
	/// </summary>
	private void StartLevel()
	{
		Level.Start();
		_player = NpcController.GetPlayer(1);
		_player.GetInventory().ClearInventory();
		_guest = Level.GuestBesidePlayer();
	}

	private string Clip(NpcBase npc)
	{
		return npc.GetNpcCompsData().AnimatorComp.CurrentClip.name;
	}

	/// <summary>
	/// The job: walk on D, kill the bystander with Space, pick the body up with F, hide it
	/// in the scene's trash bin with F, use sneakers with R, dance on X.
	/// </summary>
	[Fact]
	public void WalksKillsCarriesAndHidesABodyUsesAnItemAndDances()
	{
		StartLevel();
		var start = _player.GetPostion();
		Input.SetKey(KeyCode.D, true);
		Level.Steps(20);
		Assert.Equal("Walk", Clip(_player));
		Input.SetKey(KeyCode.D, false);
		Assert.True(_player.GetPostion().x > start.x + 5f);
		Assert.Equal(start.y, _player.GetPostion().y);

		_guest.SetPostion(_player.GetPostion() + new Vector3(10, 0, 0));
		Level.Press(KeyCode.Space, 1);
		Assert.Equal("Attack", Clip(_player));
		Level.Steps(10);
		Assert.True(_guest.StatusData.IsDead);

		Level.Press(KeyCode.F, 25);
		Assert.Same(_guest, _player.StatusData.CarriedBody);
		Assert.Same(_player.Face.transform, _guest.GetNpcCompsData().Clip.transform.parent);

		var trashBin = GameObject.Find("AssetRoot/Level/UObjectsContainer/DynamicZ/TrashBin").GetComponent<UObjectBase>();
		Level.Press(KeyCode.F, 10);
		Assert.Null(_player.StatusData.CarriedBody);
		Assert.False(_guest.GetNpcCompsData().Clip.activeSelf);
		Assert.True(_guest.StatusData.IsCovered);
		Assert.True(trashBin.IsUsed);

		_player.GetInventory().AddItem(ItemTemplate.ItemTidE.Sneakers);
		Level.Press(KeyCode.R, 1);
		Assert.Equal(9, _player.GetInventory().GetInventoryList().Single().GetAmmountCnt());
		Assert.NotNull(StatusEffectController.GetInList(_player, StatusEffectData.EffectTidE.SneakersSpeed));

		Input.SetKey(KeyCode.X, true);
		Level.Steps(5);
		Assert.Equal("Dance", Clip(_player));
		Assert.True(_player.GetNpcCompsData().WinStar.activeSelf);
	}

	/// <summary>
	/// Player 1 reads both: a stick off centre wins over the keys, which steer again once it is
	/// back; the pad's attack button strikes.
	/// </summary>
	[Fact]
	public void ThePadStickWinsOverTheKeysAndItsButtonAttacks()
	{
		StartLevel();
		InputManager.ActiveDevice.IsAttached = true;
		InputManager.ActiveDevice.LeftStickX.SetValue(-1f);
		Input.SetKey(KeyCode.D, true);
		var start = _player.GetPostion();
		Level.Steps(20);
		Assert.True(_player.GetPostion().x < start.x - 5f);
		Assert.True(_player.StatusData.IsFlipped);

		InputManager.ActiveDevice.LeftStickX.SetValue(0f);
		start = _player.GetPostion();
		Level.Steps(20);
		Input.SetKey(KeyCode.D, false);
		Assert.True(_player.GetPostion().x > start.x + 5f);

		_guest.SetPostion(_player.GetPostion() + new Vector3(10, 0, 0));
		InputManager.ActiveDevice.Action3.SetState(true);
		Level.Steps(10);
		InputManager.ActiveDevice.Action3.SetState(false);
		Assert.True(_guest.StatusData.IsDead);
	}

	/// <summary>
	/// Far from the trash bin: while a body is carried the dance and item keys do nothing, and the
	/// pick key lays the body back on the ground.
	/// </summary>
	[Fact]
	public void ACarriedBodyBarsDanceAndItemsAndIsLaidDownAwayFromAHidingPlace()
	{
		StartLevel();
		_player.SetPostion(new Vector3(200, -100, 0));
		_guest.SetPostion(new Vector3(210, -100, 0));
		Level.Press(KeyCode.Space, 10);
		Level.Press(KeyCode.F, 25);
		Assert.Same(_guest, _player.StatusData.CarriedBody);
		Assert.NotNull(StatusEffectController.GetInList(_player, StatusEffectData.EffectTidE.Overweighten));

		_player.GetInventory().AddItem(ItemTemplate.ItemTidE.Sneakers);
		Input.SetKey(KeyCode.X, true);
		Level.Press(KeyCode.R, 1);
		Input.SetKey(KeyCode.X, false);
		Assert.Equal(10, _player.GetInventory().GetInventoryList().Single().GetAmmountCnt());
		Assert.NotEqual("Dance", Clip(_player));

		Level.Press(KeyCode.F, 10);
		Assert.Null(_player.StatusData.CarriedBody);
		Assert.Null(_guest.StatusData.CarryingNpc);
		Assert.True(_guest.GetNpcCompsData().Clip.activeSelf);
		Assert.Equal("NpcContainer", _guest.GetNpcCompsData().Clip.transform.parent.name);
		Assert.Null(StatusEffectController.GetInList(_player, StatusEffectData.EffectTidE.Overweighten));
		Assert.True(_player.StatusData.CanBeControlled);
	}

	/// <summary>
	/// A Hellsing player picks up only a body at hand (a farther one is left for the hellhound), and
	/// lays the carried body down although another body lies in the level.
	/// </summary>
	[Fact]
	public void AHellsingPicksUpOnlyABodyAtHandAndLaysItDownBesideOtherBodies()
	{
		StartLevel();
		_player.StatusData.PlayerType = NpcStatusData.PlayerTypeE.Hellsing;
		_player.SetPostion(new Vector3(200, -100, 0));
		_guest.SetPostion(new Vector3(215, -100, 0));
		NpcController.KillNpc(_guest);
		Level.Press(KeyCode.F, 25);
		Assert.Null(_player.StatusData.CarriedBody);

		_guest.SetPostion(new Vector3(205, -100, 0));
		Level.Press(KeyCode.F, 25);
		Assert.Same(_guest, _player.StatusData.CarriedBody);

		NpcController.KillNpc(NpcController.GetNpcList().First(e => e != _player && e != _guest && e.StatusData.NpcAiType == NpcAiController.NpcAiTypeE.Normal));
		Level.Press(KeyCode.F, 10);
		Assert.Null(_player.StatusData.CarriedBody);
		Assert.Null(_guest.StatusData.CarryingNpc);
	}

	/// <summary>
	/// A second pair of sneakers adds its charges; a used item reloads, so the next press uses the
	/// next item (spare clothes: the player is no longer reported), whose only charge takes it out.
	/// </summary>
	[Fact]
	public void AReloadingItemWaitsAndTheLastChargeTakesTheItemOut()
	{
		StartLevel();
		var inventory = _player.GetInventory();
		inventory.AddItem(ItemTemplate.ItemTidE.Sneakers);
		inventory.AddItem(ItemTemplate.ItemTidE.Sneakers);
		inventory.AddItem(ItemTemplate.ItemTidE.Clothes);
		var sneakers = inventory.GetInventoryList().First();
		_player.StatusData.IsReportedToCops = true;
		Assert.Equal(20, sneakers.GetAmmountCnt());

		Level.Press(KeyCode.R, 1);
		Assert.Equal(19, sneakers.GetAmmountCnt());
		Assert.True(sneakers.IsLocked());

		Level.Press(KeyCode.R, 1);
		Assert.Equal(19, sneakers.GetAmmountCnt());
		Assert.Same(sneakers, inventory.GetInventoryList().Single());
		Assert.False(_player.StatusData.IsReportedToCops);
	}

	/// <summary>
	/// Bystanders search for bodies from their spawn: one with its back to the body goes on, and
	/// turned towards it reports it within a search period.
	/// </summary>
	[Fact]
	public void ABystanderTurnedTowardsABodyReportsIt()
	{
		StartLevel();
		var witness = NpcController.GetNpcList().First(e => e != _player && e != _guest && e.StatusData.NpcAiType == NpcAiController.NpcAiTypeE.Normal);
		Level.Press(KeyCode.Space, 10);
		Assert.True(_guest.StatusData.IsDead);

		witness.SetPostion(_guest.GetPostion() + new Vector3(50, 0, 0));
		Level.Steps(50);
		Assert.False(_guest.StatusData.IsReportedToCops);

		witness.GetNpcCompsData().Clip.transform.eulerAngles = new Vector3(0, 0, 180);
		Level.Steps(50);
		Assert.True(witness.StatusData.IsFlipped);
		Assert.True(_guest.StatusData.IsReportedToCops);
	}

	/// <summary>
	/// A killed bystander drops its item; the player's use key (E) beside the drop puts the item, with
	/// the charges it had left, in the player's inventory and the drop goes.
	/// </summary>
	[Fact]
	public void ThePlayerPicksUpADroppedItemWithItsChargesWithTheUseKey()
	{
		StartLevel();
		_guest.GetInventory().AddItem(ItemTemplate.ItemTidE.Sneakers);
		_guest.GetInventory().UseItem(ItemTemplate.ItemTidE.Sneakers);
		Level.Press(KeyCode.Space, 10);
		var drop = GameObject.Find("DropItemSpawner");
		Assert.NotNull(drop);

		Level.Press(KeyCode.E, 1);
		var item = _player.GetInventory().GetInventoryList().Single();
		Assert.Equal(ItemTemplate.ItemTidE.Sneakers, item.GetItemTid());
		Assert.Equal(9, item.GetAmmountCnt());
		Assert.True(drop == null);
	}

	/// <summary>
	/// Only MASSACRE_TIMEOUT frames of unbroken dance draw a watcher: the nearest bystander that
	/// stands (as its tree would have it), not a nearer one that walks.
	/// </summary>
	[Fact]
	public void AnUnbrokenDanceDrawsTheNearestStandingBystander()
	{
		StartLevel();
		var others = NpcController.GetNpcList().Where(e => e != _player && e != _guest && e.StatusData.NpcAiType == NpcAiController.NpcAiTypeE.Normal).ToList();
		var walker = others[0];
		var watcher = others[1];
		walker.SetPostion(_player.GetPostion() + new Vector3(-20, 0, 0));
		watcher.SetPostion(_player.GetPostion() + new Vector3(0, 60, 0));
		walker.LaunchAnimation(NpcBase.AnimationTypeE.Walk);
		watcher.LaunchAnimation(NpcBase.AnimationTypeE.Stand);

		Input.SetKey(KeyCode.X, true);
		Level.Steps(CharLogic.MASSACRE_TIMEOUT - 10);
		Input.SetKey(KeyCode.X, false);
		PlayerLoop.Step();
		Input.SetKey(KeyCode.X, true);
		Level.Steps(CharLogic.MASSACRE_TIMEOUT - 10);
		Assert.True(watcher.StatusData.CanReactToDance);

		Level.Steps(10);
		Assert.False(watcher.StatusData.CanReactToDance);
		Assert.Equal(1, watcher.ParamsData.GetDanceWatchCnt());
		Assert.True(walker.StatusData.CanReactToDance);
	}
}
