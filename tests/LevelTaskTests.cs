/*
 * Builds a behaviour-tree asset in code from the tasks under test, fills its shared NPC list and
 * starts it on a level guest through the game's own tree runner. Each test then steps frames and
 * checks the NPCs, objects and controllers the tasks changed. StartLevel must come before Run,
 * because Run reads _guest and the list falls back to it. Every test starts the level itself, and
 * Dispose resets the player loop. Asserts are made only after stepping frames, never right after
 * Run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Runtime.Variables;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.TargetTween;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Item;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Xunit;
using TaskE = RunTriggerListener.TaskE;

/// <summary>
/// The level's behaviour-tree tasks, each run in a tree on a level NPC as the game starts a tree on
/// it; the tree's NPC list (the "NpcBaseScript" variable) holds the NPCs the tasks act on, as the
/// tree editor sets it (tree assets are engine content and are not shipped).
/// </summary>
[Collection("Engine")]
public class LevelTaskTests : IDisposable
{
	/// <summary>
	/// The name the tree's shared NPC list is stored under. CacheVar gives tasks a variable of this
	/// same name, and the empty-list test reads the list back by it through GetVariable.
	/// </summary>
	private const string Cache = "NpcBaseScript";

	/// <summary>
	/// The NPC that every tree runs on, and the one its tasks act on when Run is given no NPCs. It
	/// is only set by StartLevel and stays null before it.
	/// </summary>
	private NpcBase _guest;
	/// <summary>
	/// A second NPC, used to tell whether a task touched only the listed NPCs or every NPC.
	/// </summary>
	private NpcBase _other;

	/// <summary>
	/// Resets the player loop after each test in the shared "Engine" collection, so the next test's
	/// Level.Start begins from a fresh loop.
	/// </summary>
	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	/// <summary>
	/// Starts the level; two of its bystanders side by side, the others far away.
	/// </summary>
	private void StartLevel()
	{
		Level.Start();
		_guest = Level.GuestBesidePlayer();
		// Takes the first listed NPC that is not the guest and whose AI type is Normal. First
		// throws if the level has no such NPC.
		_other = NpcController.GetNpcList().First(e => e != _guest && e.StatusData.NpcAiType == NpcAiController.NpcAiTypeE.Normal);
		// Puts the other NPC 50 units to the guest's right. The ToTarget flip check depends on
		// this: turning toward it leaves the guest unflipped.
		_other.SetPostion(_guest.GetPostion() + new Vector3(50, 0, 0));
	}

	/// <summary>
	/// Starts the tasks as a tree on the guest (the tree starts on the next frame), acting on the
	/// given NPCs, or on the guest.
	/// </summary>
	private BehaviorTree Run(Task[] tasks, params NpcBase[] cached)
	{
		// Each call makes a new asset, so tasks from an earlier Run are never part of a later
		// tree.
		var tree = ScriptableObject.CreateInstance<ExternalBehavior>();
		tree.name = "LevelTask";
		// With no NPCs given, the list is just [guest]. Given NPCs are kept in order, so
		// Run(tasks, _guest, _other) yields [guest's AI, other's AI]. The list holds each NPC's
		// BaseAiComp, not the NpcBase.
		var list = (cached.Length > 0 ? cached : new[] { _guest }).Select(e => e.BaseAiComp).ToList();
		tree.Variables.Add(new SharedNpcBaseAi { Name = Cache, Value = list });
		tree.Tasks.AddRange(tasks);
		// The tree is read back from the guest's AI after the runner has set it. Tests use it to
		// read ExecutionStatus and variables, and to re-enable it.
		BehaviourController.RunNewBehTree(_guest.BaseAiComp, tree);
		return _guest.BaseAiComp.BehaviourTree;
	}

	private static SharedVariable CacheVar()
	{
		// Has a name but no value. The tests rely on a task variable with this name binding to the
		// tree's list, so such a task acts on whatever NPCs Run stored.
		return new SharedNpcBaseAi { Name = Cache };
	}

	private static string Clip(NpcBase npc)
	{
		// The name of the clip the NPC's animator is playing now, e.g. "Stand" after a stop.
		return npc.GetNpcCompsData().AnimatorComp.CurrentClip.name;
	}

	[Fact]
	public void StopNpcMovementHaltsTheCachedNpcsWhoStandAndKeepTheirTarget()
	{
		StartLevel();
		// A target 100 units above the guest. Both NPCs hold it as their path and current target,
		// and they walk toward it before the task runs.
		var target = new GameObject("Sofa", typeof(TargetMono)).GetComponent<TargetMono>();
		target.transform.position = _guest.GetPostion() + new Vector3(0, 100, 0);
		foreach (var npc in new[] { _guest, _other })
		{
			npc.SetPathTarget(target);
			NpcController.SetNpcTarget(npc, target.gameObject, true, false);
			npc.SetCurrSpeed(NpcParamsData.SpeedE.Walk);
			npc.LaunchAnimation(NpcBase.AnimationTypeE.Walk);
		}

		Run(new Task[] { new StopNpcMovement() }, _guest, _other);
		// The first two frames start the tree and run the task. The position sampled then is
		// compared after 20 more frames to show the guest no longer moves.
		Level.Steps(2);
		var stopped = _guest.GetPostion();
		Level.Steps(20);

		Assert.Equal(stopped, _guest.GetPostion());
		Assert.All(new[] { _guest, _other }, e =>
		{
			Assert.Equal(0f, e.GetNpcCompsData().AiPathScript.Speed);
			Assert.Equal("Stand", Clip(e));
			Assert.Same(target, e.GetCurrentTarget());
		});
		// The target stays occupied and assigned, so the stop halts movement without releasing
		// what the NPCs were heading to.
		Assert.True(target.Occupied);
	}

	[Fact]
	public void SpawnNewObjectLaunchesTheNamedSpawners()
	{
		StartLevel();
		var before = NpcController.GetNpcList().Count;

		// Both names are launched through one task, each spawner once.
		Run(new Task[] { new SpawnNewObject { spawnerNameList = new[] { "Guests", "Cook" } } });
		Level.Steps(2);

		// Guests adds three NPCs and Cook adds one, so there are four more and two cooks in all.
		Assert.Equal(before + 4, NpcController.GetNpcList().Count);
		Assert.Equal(2, NpcController.GetNpcList().Count(e => e.SpawnedSource != null && e.SpawnedSource.name == "Cook"));
	}

	[Fact]
	public void SetNpcStatusSetsAndClearsItsFlagsAndLeavesTheOthers()
	{
		StartLevel();
		// The task sets IsStuned and IsDrunkSleep and clears IsBusyWithTask on every NPC in its
		// list. InLove is not given in the initializer, and the asserts show such flags keep
		// whatever value they had.
		Run(new Task[]
		{
			new SetNpcStatus
			{
				IsStuned = SetNpcStatus.BoolStateE.isTrue,
				IsBusyWithTask = SetNpcStatus.BoolStateE.isFalse,
				IsDrunkSleep = SetNpcStatus.BoolStateE.isTrue,
			}
		}, _guest, _other);
		// Set after the tree's start resets the status, before its first task runs.
		_guest.StatusData.IsBusyWithTask = true;
		// Only the guest gets InLove, so the check afterwards shows the other NPC was not given it
		// either.
		_guest.StatusData.InLove = true;
		_guest.StatusData.SuspVal = 90;
		Level.Steps(1);

		Assert.All(new[] { _guest, _other }, e => Assert.True(e.StatusData.IsStuned && e.StatusData.IsDrunkSleep && !e.StatusData.IsBusyWithTask));
		Assert.True(_guest.StatusData.InLove);
		Assert.False(_other.StatusData.InLove);
		Assert.Equal(10, _guest.StatusData.SuspVal);
	}

	[Fact]
	public void SetNpcSpeedGivesTheCachedNpcsThePresetSpeed()
	{
		StartLevel();
		Run(new Task[] { new SetNpcSpeed { SpeedPredefined = NpcParamsData.SpeedE.Run } });
		// One frame is enough for a single task to start and run.
		Level.Steps(1);

		Assert.Equal(NpcParamsData.SpeedE.Run, _guest.GetNpcCompsData().AiPathScript.CurrSpeedType);
		// The run speed is checked only against bounds: at least 0.3 above this NPC's walk speed
		// and below 100.
		Assert.InRange(_guest.GetNpcCompsData().AiPathScript.Speed, _guest.ParamsData.GetSpeedByTid(NpcParamsData.SpeedE.Walk) + 0.3f, 100f);
	}

	[Fact]
	public void ShowNpcDialogSaysTheLocalisedLineOverTheNpc()
	{
		StartLevel();
		// The key is looked up through the game's localisation, and the text shown is the
		// localised line, not the key.
		var line = new Localisator.LocalisationData { Key = "i will take a bribe" };
		Run(new Task[] { new ShowNpcDialog { DialogDataList = { line } } });
		Level.Steps(1);

		var dialog = _guest.GetDialogController();
		Assert.True(dialog.gameObject.activeInHierarchy);
		Assert.Equal("I will take a bribe", dialog.transform.Find("Text").GetComponent<tk2dTextMesh>().text);
		// The list defaults to the guest only, so the other NPC's dialog stays hidden.
		Assert.False(_other.GetDialogController().gameObject.activeSelf);
	}

	[Fact]
	public void SetNpcEffectPutsAStatusEffectOnAndTakesItOff()
	{
		StartLevel();
		Run(new Task[] { new SetNpcEffect { Effect = StatusEffectData.EffectTidE.Invisible, State = SetNpcEffect.ActE.Add } });
		Level.Steps(2);
		Assert.NotNull(StatusEffectController.GetInList(_guest, StatusEffectData.EffectTidE.Invisible));
		Assert.True(_guest.StatusData.Invisible);

		// A second tree with Remove takes off the effect the first one added. The Invisible status
		// flag follows the effect both ways.
		Run(new Task[] { new SetNpcEffect { Effect = StatusEffectData.EffectTidE.Invisible, State = SetNpcEffect.ActE.Remove } });
		Level.Steps(2);
		Assert.Null(StatusEffectController.GetInList(_guest, StatusEffectData.EffectTidE.Invisible));
		Assert.False(_guest.StatusData.Invisible);
	}

	[Fact]
	public void UseItemUsesTheItemFromTheNpcsOwnInventory()
	{
		StartLevel();
		// The item goes into the guest's own inventory, not the player's. The task uses it from
		// there.
		_guest.GetInventory().AddItem(ItemTemplate.ItemTidE.Sneakers);

		Run(new Task[] { new UseItem { tid = ItemTemplate.ItemTidE.Sneakers } });
		Level.Steps(1);

		// After the use, the inventory still holds that single entry, with its count at 9.
		Assert.Equal(9, _guest.GetInventory().GetInventoryList().Single().GetAmmountCnt());
		Assert.NotNull(StatusEffectController.GetInList(_guest, StatusEffectData.EffectTidE.SneakersSpeed));
	}

	[Fact]
	public void ShiftNpcSignAndCenterMoveAndResetAndSetNpcFlipTurnsTheNpc()
	{
		StartLevel();
		var sign = _guest.GetNpcCompsData().SignAncor.transform;
		var signAt = sign.localPosition;
		var rayAt = _guest.GetReyCastPosition();

		// Each task uses CacheVar, so it acts on the tree's list, which here is just the guest.
		Run(new Task[]
		{
			new ShiftNpcSign { Cache = CacheVar(), CenterShift = new Vector3(0, 10, 0) },
			new ShiftNpcCenter { Cache = CacheVar(), CenterShift = new Vector3(5, 0, 0) },
			new SetNpcFlip { Cache = CacheVar(), FlipDirection = SetNpcFlip.FlipTypeE.Left },
		});
		Level.Steps(2);
		// The sign anchor moves in local space by its shift, and the ray-cast position moves by
		// the centre shift.
		Assert.Equal(signAt + new Vector3(0, 10, 0), sign.localPosition);
		Assert.Equal(rayAt + new Vector3(5, 0, 0), _guest.GetReyCastPosition());
		Assert.True(_guest.StatusData.IsFlipped);

		// Shifted and put back (a new tree starts from the defaults too), turned to the NPC on its right.
		var faced = new SharedNpcBaseAi { Value = new List<NpcBaseAi> { _other.BaseAiComp } };
		Run(new Task[]
		{
			new ShiftNpcSign { Cache = CacheVar(), CenterShift = new Vector3(0, 10, 0) },
			new ShiftNpcCenter { Cache = CacheVar(), CenterShift = new Vector3(5, 0, 0) },
			new ShiftNpcSign { Cache = CacheVar(), ShiftToDefault = true },
			new ShiftNpcCenter { Cache = CacheVar(), CenterShift = new Vector3(5, 0, 0), ShiftToDefault = true },
			new SetNpcFlip { Cache = CacheVar(), TargettoFlip = faced, FlipDirection = SetNpcFlip.FlipTypeE.ToTarget },
		});
		Level.Steps(2);
		Assert.Equal(signAt, sign.localPosition);
		Assert.Equal(rayAt, _guest.GetReyCastPosition());
		Assert.False(_guest.StatusData.IsFlipped);
	}

	/// <summary>
	/// SetNpcFlip skips a null entry of its list and turns the NPCs after it.
	/// </summary>
	[Fact]
	public void SetNpcFlipSkipsANullEntryOfItsList()
	{
		StartLevel();
		// Given by value, with a null first entry ahead of the guest. The guest still ends
		// flipped.
		var cached = new SharedNpcBaseAi { Value = new List<NpcBaseAi> { null, _guest.BaseAiComp } };
		Run(new Task[] { new SetNpcFlip { Cache = cached, FlipDirection = SetNpcFlip.FlipTypeE.Left } });
		Level.Steps(2);

		Assert.True(_guest.StatusData.IsFlipped);
	}

	/// <summary>
	/// ResetControllerToDefaultPos takes the turn about z off the body, and a body so reset can
	/// be flipped again.
	/// </summary>
	[Fact]
	public void AFlippedBodyResetToItsDefaultPosCanBeFlippedAgain()
	{
		StartLevel();
		var clip = _guest.GetNpcCompsData().Clip.transform;
		// FlipBodyLeft turns the clip. ResetControllerToDefaultPos then brings its right axis back
		// to world right.
		Run(new Task[] { new RunNewAiAction { act = RunNewAiAction.ActionE.FlipBodyLeft } });
		Level.Steps(2);
		_guest.ResetControllerToDefaultPos();
		Assert.Equal(Vector3.right, clip.right);

		Run(new Task[] { new RunNewAiAction { act = RunNewAiAction.ActionE.FlipBody } });
		Level.Steps(2);
		// After a plain FlipBody, the clip's right axis points along -x. It is compared to three
		// decimals because the turn leaves float error.
		Assert.Equal(-1f, clip.right.x, 3);
	}

	/// <summary>
	/// The actions ChangeCopTargetToPlayer, LaunchIteratedSuspSearch and OpenPortal complete, the
	/// first making the player the one the police arrest.
	/// </summary>
	[Fact]
	public void RunNewAiActionCompletesTheCopTargetSuspSearchAndPortalActions()
	{
		StartLevel();
		var tree = Run(new Task[]
		{
			new RunNewAiAction { act = RunNewAiAction.ActionE.ChangeCopTargetToPlayer },
			new RunNewAiAction { act = RunNewAiAction.ActionE.LaunchIteratedSuspSearch },
			new RunNewAiAction { act = RunNewAiAction.ActionE.OpenPortal },
		});
		Level.Steps(2);

		// Success after two frames means none of the three actions is still running.
		Assert.Equal(TaskStatus.Success, tree.ExecutionStatus);
		Assert.Same(NpcController.GetPlayer(1), GameController.Instance.PoliceArrestNpc);
	}

	[Fact]
	public void RunNewAiActionReachesTheNodeThePlayerTheObjectsAndTheNpcControllers()
	{
		StartLevel();
		var player = NpcController.GetPlayer(1);
		player.GetInventory().AddItem(ItemTemplate.ItemTidE.Bullet);
		// A conveyer 40 units above the guest. Later, the dropped drugs are expected at its
		// ray-cast position.
		var conveyer = UObjectsController.CreateUObj(_guest.GetPostion() + new Vector3(0, 40, 0), null, "Conveyer",
			UObjectBase.ObjectAiTypeE.Conveyer, ItemTemplate.ItemTidE.no, ItemTemplate.ItemTidE.no, null, true, 0f, null, null);
		// The guest's node, 40 units to its right, reached by walking at walk speed.
		var node = _guest.GetPostion() + new Vector3(40, 0, 0);
		NpcController.SetNpcTarget(_guest, node);
		_guest.SetCurrSpeed(NpcParamsData.SpeedE.Walk);

		var tree = Run(new Task[]
		{
			new RunNewAiAction { act = RunNewAiAction.ActionE.GoToCurrNode },
			new RunNewAiAction { act = RunNewAiAction.ActionE.SelectShotgunTarget },
			new RunNewAiAction { act = RunNewAiAction.ActionE.SpawnDrugsConveyer },
			new RunNewAiAction { act = RunNewAiAction.ActionE.HideNpc },
		});
		// The tree waits while the guest walks to its node.
		Level.Steps(20);
		Assert.Equal(TaskStatus.Running, tree.ExecutionStatus);
		Assert.False(_guest.StatusData.IsShotgunTarget);
		// HideNpc is the last task, so stepping until the clip is hidden (at most 300 frames)
		// waits for the whole sequence.
		for (var frame = 0; frame < 300 && _guest.GetNpcCompsData().Clip.activeSelf; frame++) PlayerLoop.Step();

		Assert.Equal((Vector2)node, (Vector2)_guest.GetPostion());
		Assert.True(_guest.StatusData.IsShotgunTarget);
		var drugs = UObjectsController.GetUObjListFromListByType(UObjectBase.ObjectAiTypeE.DroppedItem).Single();
		Assert.Equal((Vector2)conveyer.GetRaycastPosition(), (Vector2)drugs.Clip.transform.position);
		Assert.False(_guest.GetNpcCompsData().Clip.activeSelf);
		// Hiding also turns off every collider under the clip, including inactive ones.
		Assert.All(_guest.GetNpcCompsData().Clip.GetComponentsInChildren<Collider>(true), e => Assert.False(e.enabled));

		// The next node is reached at once.
		_guest.GetNpcCompsData().Clip.SetActive(true);
		node = new Vector3(-300, 100, 0);
		NpcController.SetNpcTarget(_guest, node);
		// TeleportNpc places the guest on a node about 300 units away within the tree's first two
		// frames, far faster than walking could.
		Run(new Task[] { new RunNewAiAction { act = RunNewAiAction.ActionE.TeleportNpc } });
		Level.Steps(2);
		Assert.Equal((Vector2)node, (Vector2)_guest.GetPostion());
	}

	[Fact]
	public void GenerateTrapLeavesAnUnseenItemSpawnerWhoseUseGivesTheBaton()
	{
		StartLevel();
		Run(new Task[] { new RunNewAiAction { act = RunNewAiAction.ActionE.GenerateTrap } });
		// Fifteen frames give the action time to create the trap before its renderer is checked.
		Level.Steps(15);
		var trap = GameController.Instance.invisibleItemSpawner;
		// The trap's "Normal" renderer is off, so it is present but unseen.
		Assert.False(trap.Clip.transform.Find("Normal").GetComponent<MeshRenderer>().enabled);

		Level.Press(KeyCode.E);
		Assert.True(NpcController.GetPlayer(1).GetInventory().ItemExists(ItemTemplate.ItemTidE.Baton));
		// Unity's overloaded == treats a destroyed object as null. Pressing E used the trap and
		// destroyed its clip.
		Assert.True(trap.Clip == null);
	}

	[Fact]
	public void RunNewUObjActionTargetsAndLocksTheTeleportsInTurn()
	{
		StartLevel();
		var door = UObjectsController.GetUObjFromListByType(UObjectBase.ObjectAiTypeE.DoorsNormal);
		var bin = UObjectsController.GetUObjFromListByType(UObjectBase.ObjectAiTypeE.HideBody);
		// The player uses the door while the police car's cop arrests it: the door is listed to lock.
		var player = NpcController.GetPlayer(1);
		// Waits, for at most 300 frames, until the police car's crew has spawned a cop.
		for (var frame = 0; frame < 300 && NpcController.GetCop() == null; frame++) PlayerLoop.Step();
		NpcController.Instance.ChangeCopCurrTarget(player);
		// Puts the player 20 units right of and 20 below the door, then waits 15 frames before
		// pressing E there.
		player.SetPostion(door.Clip.transform.position + new Vector3(20, -20, 0));
		Level.Steps(15);
		Level.Press(KeyCode.E);
		// Added after the door, so the lock list holds the door first and then the bin.
		UObjectsController.AddTeleportToLockList(bin);

		var tree = Run(new Task[] { new RunNewUObjAction { act = RunNewUObjAction.ActionUobjE.IsClosableTeleportCntZero } });
		Level.Steps(2);
		// The check fails while any teleport is listed.
		Assert.Equal(TaskStatus.Failure, tree.ExecutionStatus);

		tree = Run(new Task[]
		{
			new RunNewUObjAction { act = RunNewUObjAction.ActionUobjE.SetClosableTeleportAsTarget },
			new RunNewUObjAction { act = RunNewUObjAction.ActionUobjE.LockFirstClosableTelport },
		});
		Level.Steps(2);
		// The first listed teleport, the door, becomes the guest's dynamic target, and only it is
		// locked.
		Assert.Same(door.Clip, _guest.GetDynamicTarget());
		Assert.True(door.GetLocked());
		Assert.False(bin.GetLocked());

		// The next lock takes the bin, and the check then succeeds. So each lock removes its
		// teleport from the list.
		tree = Run(new Task[]
		{
			new RunNewUObjAction { act = RunNewUObjAction.ActionUobjE.LockFirstClosableTelport },
			new RunNewUObjAction { act = RunNewUObjAction.ActionUobjE.IsClosableTeleportCntZero },
		});
		Level.Steps(2);
		Assert.True(bin.GetLocked());
		Assert.Equal(TaskStatus.Success, tree.ExecutionStatus);
	}

	[Fact]
	public void RunTargetTweenMovesTheLevelsTargetToItsPointInTheTweensTime()
	{
		// The level's tween: its target stands at its Start point (-100, 100), Finish is (100, 100).
		StartLevel();
		var target = TargetTweenController.Instance.Target;
		Assert.Equal(new Vector3(-100, 100, 0), target.transform.position);

		var tree = Run(new Task[] { new RunTargetTween { targetTweenType = TargetTweenController.TargetTweenTypeE.Finish } });
		// After 26 frames the task has already succeeded while the target is still between the
		// points. The task does not wait for the tween to end.
		Level.Steps(26);
		Assert.Equal(TaskStatus.Success, tree.ExecutionStatus);
		Assert.InRange(target.transform.position.x, -90f, 90f);
		// Thirty more frames bring the target to Finish.
		Level.Steps(30);
		Assert.Equal(new Vector3(100, 100, 0), target.transform.position);
	}

	/// <summary>
	/// RunTargetTween started with an empty NPC list fails, and started again once the list holds
	/// an NPC it starts the tween.
	/// </summary>
	[Fact]
	public void RunTargetTweenStartedWithNoNpcStartsTheTweenOnTheNextRun()
	{
		StartLevel();
		var tree = Run(new Task[] { new RunTargetTween { targetTweenType = TargetTweenController.TargetTweenTypeE.Finish } });
		// This is the same list object the tree holds, so clearing it empties the list the task
		// reads.
		var npcs = (List<NpcBaseAi>)tree.GetVariable(Cache).GetValue();
		npcs.Clear();
		Level.Steps(2);
		Assert.Equal(TaskStatus.Failure, tree.ExecutionStatus);

		npcs.Add(_guest.BaseAiComp);
		// Re-enables the same tree after the guest was added back to its list.
		tree.EnableBehavior();
		Level.Steps(60);
		Assert.Equal(TaskStatus.Success, tree.ExecutionStatus);
		Assert.Equal(new Vector3(100, 100, 0), TargetTweenController.Instance.Target.transform.position);
	}

	[Fact]
	public void RunTriggerListenerSetsATriggerGoingCountsItAndResetsIt()
	{
		StartLevel();
		// Every task shares the trigger "bribe", the count of 2 and the completion action. Only
		// RunTask and processValue vary.
		Func<TaskE, int, RunTriggerListener> task = (run, value) => new RunTriggerListener
		{
			RunTask = run, triggerType = "bribe", triggerValue = string.Empty, needCount = 2, processValue = value,
			onCompleteAction = TriggerActions.TrigerActionType.TutorialFirstKill,
		};

		// Processing before a listener has been created fails.
		var tree = Run(new Task[] { task(TaskE.ProcessTriggerListener, 1) });
		Level.Steps(2);
		Assert.Equal(TaskStatus.Failure, tree.ExecutionStatus);

		// Create followed by a process of 1 succeeds: the listener now counts 1 of 2.
		tree = Run(new Task[] { task(TaskE.CreateTriggerListener, 0), task(TaskE.ProcessTriggerListener, 1) });
		Level.Steps(2);
		Assert.Equal(TaskStatus.Success, tree.ExecutionStatus);
		// After the reset, a process brings up the arrow. One more process in the next tree
		// removes it.
		Run(new Task[] { task(TaskE.ResetTriggerListener, 0), task(TaskE.ProcessTriggerListener, 1) });
		Level.Steps(2);
		Assert.NotNull(GameObject.Find("TutorialArrow1"));

		Run(new Task[] { task(TaskE.ProcessTriggerListener, 1) });
		Level.Steps(2);
		Assert.Null(GameObject.Find("TutorialArrow1"));
	}

	[Fact]
	public void SwitchPlayerControllTakesTheKeysFromThePlayerAndGivesThemBack()
	{
		StartLevel();
		var player = NpcController.GetPlayer(1);
		var start = player.GetPostion();

		// Control is taken away in the first two frames. Then A is held for 20 frames and the
		// player must not move.
		Run(new Task[] { new SwitchPlayerControll { CanControll = false } });
		Level.Steps(2);
		Input.SetKey(KeyCode.A, true);
		Level.Steps(20);
		Assert.False(GameController.Instance.PlayerCanControll);
		Assert.Equal(start, player.GetPostion());

		// A is never released, so once control returns the held key moves the player more than 5
		// units left within 20 frames.
		Run(new Task[] { new SwitchPlayerControll { CanControll = true } });
		Level.Steps(20);
		Assert.True(player.GetPostion().x < start.x - 5f);
	}
}
