using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using UnityEngine;
using Xunit;

/// <summary>
/// The level's spawners, its NPCs' life and areas, and its police car (host/Resources/Levels/Level.prefab).
/// </summary>
[Collection("Engine")]
public class LevelSpawnTests : IDisposable
{
	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	private static List<NpcBase> SpawnedBy(string spawnerName)
	{
		return NpcController.GetNpcList().Where(e => e.SpawnedSource != null && e.SpawnedSource.name == spawnerName).ToList();
	}

	private static NpcVehicleBaseAi PoliceCar()
	{
		return GameObject.Find("AssetRoot/Level/Spawners/Car").GetComponentsInChildren<NpcVehicleBaseAi>(true).Single();
	}

	[Fact]
	public void LevelStartSpawnsNpcsThatWalkAnimateAndAreTrackedByArea()
	{
		Level.Start();

		var player = NpcController.GetPlayer(1);
		Assert.Equal(new Vector3(-40, 0, 0), player.GetPostion());
		Assert.Single(NpcController.GetAllPlayersList());
		Assert.Equal(3, SpawnedBy("Guests").Count);
		// The kitchen joint spawns every child: the cook, and one of the table's two at random.
		Assert.Single(SpawnedBy("Cook"));
		Assert.Single(SpawnedBy("Left").Concat(SpawnedBy("Right")));
		Assert.Null(NpcController.GetCop());
		Assert.All(NpcController.GetNpcList(), e => Assert.Equal("NpcContainer", e.GetNpcCompsData().Clip.transform.parent.name));
		Assert.Contains(player, AreaManager.GetNpcsInDirectTargetAreas(AreaManager.Areas.House_Hall));
		Assert.Contains(SpawnedBy("Cook")[0], AreaManager.GetNpcsInDirectTargetAreas(AreaManager.Areas.House_Kitchen));

		// A guest in the kitchen walks to a point of the hall, as the GoToCurrNode task sends it.
		var guest = SpawnedBy("Guests")[0];
		guest.SetPostion(new Vector3(6, 20, 0));
		NpcController.SetNpcTarget(guest, new Vector3(-6, 20, 0));
		var arrived = false;
		guest.GoToDynamicTarget(() => arrived = true, false);
		guest.LaunchAnimation(NpcBase.AnimationTypeE.Walk);
		PlayerLoop.Step();
		Assert.Equal(AreaManager.Areas.House_Kitchen, guest.GetArea());

		// 12 units at the walk's 20 units a second.
		var frames = new HashSet<int>();
		var steps = 1;
		for (; steps < 700 && !arrived; steps++)
		{
			PlayerLoop.Step();
			frames.Add(guest.GetNpcCompsData().AnimatorComp.CurrentFrame);
		}

		Assert.InRange(steps, 30, 32);
		Assert.Equal(new Vector2(-6, 20), (Vector2)guest.GetPostion());
		Assert.True(guest.StatusData.IsFlipped);
		Assert.Equal(0f, guest.Face.transform.eulerAngles.z);
		Assert.True(guest.GetNpcCompsData().AnimatorComp.IsPlaying("Walk"));
		Assert.Equal(4, frames.Count);
		Assert.Contains(guest, NpcController.GetNpcListFromLocation(AreaManager.Areas.House_Hall));
		Assert.DoesNotContain(guest, AreaManager.GetNpcsInDirectTargetAreas(AreaManager.Areas.House_Kitchen));
	}

	[Fact]
	public void TheStartLaunchesTheHallsChildJointWhichSpawnsOneChildAtRandomOrEveryChild()
	{
		// The level start collects, sets up and launches the hall's child joint (SpawnOnAwake).
		Level.Start();
		var hall = GameObject.Find("AssetRoot/Level/Spawners/Hall").GetComponent<SpawnerChildJoint>();
		Assert.Single(SpawnedBy("Sofa").Concat(SpawnedBy("Armchair")));

		hall.SpawnType = SpawnerChildJoint.SpwanTypeE.EveryChild;
		hall.ActivateSpawn();
		Assert.Equal(new Vector3(-150, -60, 0), SpawnedBy("Armchair").Last().GetPostion());
		Assert.Equal(3, SpawnedBy("Sofa").Concat(SpawnedBy("Armchair")).Count());

		// Destructed with the other joints, it spawns nothing more.
		SpawnerController.Destruct();
		hall.ActivateSpawn();
		Assert.Equal(3, SpawnedBy("Sofa").Concat(SpawnedBy("Armchair")).Count());
	}

	[Fact]
	public void SpawnerLaunchedByNameSpawnsAgainButNoSecondPlayer()
	{
		Level.Start();

		SpawnerController.Instance.LaunchCustomSpawner("Guests");
		SpawnerController.Instance.LaunchCustomSpawner("Player");

		Assert.Equal(6, SpawnedBy("Guests").Count);
		Assert.Single(NpcController.GetAllPlayersList());
	}

	[Fact]
	public void PoliceCarDrivesInAlongItsWaypointsAndLetsItsCrewOut()
	{
		Level.Start();
		var car = PoliceCar();
		var way = GameObject.Find("AssetRoot/Level/Spawners/Car/Way").GetComponent<NpcVehicleWaypoint>();
		Assert.True(car.gameObject.activeSelf);
		Assert.True(way.IsBusy);
		Assert.True(NpcVehicleController.Instance.CheckIfPoliceIsOnTheWay());

		var route = new List<Vector2>();
		for (var frame = 0; frame < 300 && NpcController.GetCop() == null; frame++)
		{
			Assert.Empty(SpawnedBy("GettoPoliceSpawner"));
			PlayerLoop.Step();
			route.Add(car.transform.position);
		}

		// Start (-400, -150) -> Middle (-200, -100) -> Arrival (0, -150) at 150 units a second.
		Assert.Contains(new Vector2(-200, -100), route);
		Assert.Equal(-100f, route.Max(e => e.y));
		Assert.InRange(route.Count, 136, 140);
		Assert.Equal(new Vector2(0, -150), (Vector2)car.transform.position);
		var cop = NpcController.GetCop();
		Assert.Equal(SpawnedBy("GettoPoliceSpawner").Single(), cop);
		Assert.Equal(new Vector2(0, -150), (Vector2)cop.GetPostion());
		Assert.Equal(AreaManager.Areas.All, cop.GetArea());
		Assert.False(NpcVehicleController.Instance.CheckIfPoliceIsOnTheWay());
	}

	[Fact]
	public void PoliceCarOfTheStartLeavesOnceItsCrewIsGoneAndComesAgainOnTheNextCall()
	{
		Level.Start();
		var car = PoliceCar();
		var way = GameObject.Find("AssetRoot/Level/Spawners/Car/Way").GetComponent<NpcVehicleWaypoint>();
		var witness = SpawnedBy("Guests")[0];

		// A witness calls the police while the car is still driving in: no car is free to come.
		for (var frame = 0; frame < 10; frame++)
			PlayerLoop.Step();
		var position = car.transform.position;
		witness.BaseAiComp.CallCopAct();
		Assert.Equal(position, car.transform.position);

		// The car that drove in at the start stays while its cop is there, and leaves after it.
		for (var frame = 0; frame < 300 && NpcController.GetCop() == null; frame++)
			PlayerLoop.Step();
		for (var frame = 0; frame < 20; frame++)
			PlayerLoop.Step();
		Assert.Equal(new Vector2(0, -150), (Vector2)car.transform.position);

		NpcController.DestructNpc(NpcController.GetCop());
		for (var frame = 0; frame < 300 && car.gameObject.activeSelf; frame++)
			PlayerLoop.Step();
		Assert.Equal(new Vector2(400, -150), (Vector2)car.transform.position);
		Assert.True(car.IsWaiting);
		Assert.False(way.IsBusy);

		// Now the call brings the waiting car in from its start, and it leaves again after its crew.
		witness.BaseAiComp.CallCopAct();
		Assert.Equal(new Vector2(-400, -150), (Vector2)car.transform.position);
		Assert.True(NpcVehicleController.Instance.CheckIfPoliceIsOnTheWay());
		for (var frame = 0; frame < 300 && NpcController.GetCop() == null; frame++)
			PlayerLoop.Step();
		NpcController.DestructNpc(NpcController.GetCop());
		for (var frame = 0; frame < 300 && car.gameObject.activeSelf; frame++)
			PlayerLoop.Step();
		Assert.True(car.IsWaiting);
	}
}
