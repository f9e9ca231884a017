using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Npc;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// The gameplay level as the start runs it, with the guests' spawner given a start and a default
/// tree, as the scene's author sets them in the editor (tree assets are engine content and are not
/// shipped, so BehaviourFarm has none of its own).
/// </summary>
[Collection("Engine")]
public class LevelBehaviourTests : IDisposable
{
	/// <summary>
	/// Runs for ever, counting each frame it is updated on the NPC that runs it.
	/// </summary>
	private class Count : BehaviorDesigner.Runtime.Tasks.Action
	{
		public Dictionary<GameObject, int> Updates;

		public override TaskStatus OnUpdate()
		{
			int n;
			Updates.TryGetValue(gameObject, out n);
			Updates[gameObject] = n + 1;
			return TaskStatus.Running;
		}
	}

	private readonly Dictionary<GameObject, int> _start = new Dictionary<GameObject, int>();
	private readonly Dictionary<GameObject, int> _default = new Dictionary<GameObject, int>();

	private static SpawnerNpc Guests
	{
		get { return Resources.Load<GameObject>("Levels/Level").transform.Find("AssetRoot/Level/Spawners/Guests").GetComponent<SpawnerNpc>(); }
	}

	public void Dispose()
	{
		Guests.StartBehaviour = null;
		Guests.DefaultBehaviour = null;
		PlayerLoop.Reset();
	}

	private static ExternalBehavior Tree(string name, Dictionary<GameObject, int> updates)
	{
		var tree = ScriptableObject.CreateInstance<ExternalBehavior>();
		tree.name = name;
		tree.Tasks.Add(new Count { Updates = updates });
		return tree;
	}

	/// <summary>
	/// Starts the level with the test's trees and runs its first five frames; returns the guests.
	/// </summary>
	private List<NpcBase> StartLevel()
	{
		Guests.StartBehaviour = Tree("GuestStart", _start);
		Guests.DefaultBehaviour = Tree("GuestDefault", _default);
		Level.Start();
		Level.Steps(4);
		return NpcController.GetNpcList().Where(n => n.SpawnedSource != null && n.SpawnedSource.name == "Guests").ToList();
	}

	private static int Of(Dictionary<GameObject, int> updates, NpcBase npc)
	{
		int n;
		updates.TryGetValue(npc.GetNpcCompsData().Clip, out n);
		return n;
	}

	[Fact]
	public void EachNpcRunsItsOwnTreeWhichSwitchesPausesResumesAndSkipsAnUnshippedTree()
	{
		var guests = StartLevel();
		Assert.Equal(3, guests.Count);
		Assert.All(guests, g => Assert.Equal(5, Of(_start, g)));
		Assert.Empty(_default);

		var guest = guests[0];
		guest.BaseAiComp.LaunchDefaultBeh();
		Level.Steps(5);
		Assert.Equal(5, Of(_start, guest));
		Assert.Equal(5, Of(_default, guest));
		Assert.All(guests.Skip(1), g => Assert.Equal(10, Of(_start, g)));

		BehaviourController.PauseBehavior(guest.BaseAiComp.BehaviourTree);
		Level.Steps(5);
		Assert.Equal(5, Of(_default, guest));
		BehaviourController.ResumeBehavior(guest.BaseAiComp.BehaviourTree);
		Level.Steps(5);
		Assert.Equal(10, Of(_default, guest));

		// No tree asset is shipped: the NPC goes on with the tree it runs.
		BehaviourController.LoadAndRunTree(guest.BaseAiComp, BehaviourController.TreeBehE.DefaultForAllBeh);
		Level.Steps(5);
		Assert.Equal(15, Of(_default, guest));
		Assert.Equal("GuestDefault", guest.BaseAiComp.BehaviourTree.ExternalBehavior.name);
	}

	[Fact]
	public void AKilledNpcsTreeStopsAndNoNewTreeStartsOnIt()
	{
		var guest = StartLevel()[0];

		NpcController.KillNpc(guest);
		guest.BaseAiComp.LaunchDefaultBeh();
		Level.Steps(5);

		Assert.True(guest.StatusData.IsDead);
		Assert.Equal(5, Of(_start, guest));
		Assert.Equal(0, Of(_default, guest));
	}
}
