/*
 * Drives an NPC's reactions to the world: its behaviour trees, how it spots bodies and killers,
 * whether it calls the police, how bodies are carried and dropped, arrests, stuns, and boss
 * attacks. Most entry points are called from behaviour-tree actions or timers and hand control on
 * to BehaviourController, which loads a named tree and runs it. Shared game state (the
 * investigation body list, the police arrest target, the cop's current target) is read and changed
 * through GameController and NpcController singletons. Many actions hook the NPC's sprite
 * animator, acting at the clip's event frame (AnimationEventTriggered) or at its end
 * (AnimationCompleted). StopAllChains clears those hooks, the pending tasks and the timers, so it
 * is called before most new behaviour starts.
 */
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using System.Linq;
using Assets.Scripts.Char;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.AchievementController;
using Assets.Scripts.Controllers.Game.AchievementController.GOG;
using Assets.Scripts.Controllers.Game.TriggerController;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Core.ParticlesSystem;
using Assets.Scripts.Core.RayCaster;
using Assets.Scripts.Core.TaskManager;
using Assets.Scripts.Item;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using Assets.Scripts.Weapons;
using App.Data;
using App.Server;

/// <summary>
/// Per-NPC AI component. Init must run before any other member, because almost every method
/// dereferences Npc. Destruct sets Npc to null again.
/// </summary>
[Serializable]
public class NpcBaseAi : MonoBehaviour
{
	public NpcBase Npc;
	/// <summary>
	/// Public, per-NPC cache data for chasing a target; nothing in this class reads it.
	/// </summary>
	public ChaseTargetCacheData ChaseTargetCacheData = new ChaseTargetCacheData();
	/// <summary>
	/// Pending task chain for this NPC. StopAllChains and ComeOut clean it; Destruct cleans it,
	/// destroys it and sets it to null.
	/// </summary>
	protected TaskExecutor TaskManager = new TaskExecutor();
	protected tk2dSpriteAnimator MessageAnim;
	/// <summary>
	/// Control data handed out by GetNpcControllData; no method here changes it.
	/// </summary>
	protected ControllData NpcControllData = new ControllData();

	public BehaviorTree BehaviourTree;
	/// <summary>
	/// The tree that LaunchDefaultBeh and LaunchCurrTargetBeh fall back to. SetDefaultBeh,
	/// BecomeZombie and BecomeUndead replace it.
	/// </summary>
	public ExternalBehavior _defaultBehavior;
	/// <summary>
	/// The tree that LaunchStartBeh re-runs. SetupBehaviours sets it to the start tree when one is
	/// given, otherwise to the default tree.
	/// </summary>
	public ExternalBehavior _startBehavior;

	public NpcBase BodyToPick;

	private NpcBase _aggressionTarget;

	/// <summary>
	/// Dialog text played by OnSpotedBody when a witness reports a body while police are present or
	/// on their way.
	/// </summary>
	private string _callOfficierString = string.Empty;

	/// <summary>
	/// Links this component and the NPC both ways through Npc.BaseAiComp, which other NPCs use to
	/// reach this AI. It also caches the face's "Message" animator when that child exists. A null
	/// npc is only logged and assignment still goes ahead. BehaviourTree stays null if the object
	/// has no BehaviorTree component, until SetupBehaviours adds one.
	/// </summary>
	public virtual void Init(NpcBase npc)
	{
		if (npc == null)
		{
			UnityEngine.Debug.Log(gameObject.name);
		}
		Npc = npc;
		Npc.BaseAiComp = this;

		//find Message object
		GameObject msgChild = GOManager.GetChildByName(Npc.Face.gameObject, "Message");

		if (msgChild != null)
		{
			MessageAnim = msgChild.GetComponent<tk2dSpriteAnimator>();
		}

		_callOfficierString = NpcController.GetNpcStartMessage();

		BehaviourTree = gameObject.GetComponent<BehaviorTree>();
	}

	/// <summary>
	/// Puts a status-bar sign up for each inventory item whose template asks to be shown there.
	/// </summary>
	public void CheckItems()
	{
		Npc.GetInventory().GetInventoryList().ForEach((delegate (ItemTemplate e)
		{
			if (e.ShowInStatusBar())
			{
				GameController.Instance.GetStatusBarConroller().ShowItemSign(e.GetStatusBarText());
			}
		}));
	}

	public ControllData GetNpcControllData()
	{
		return NpcControllData;
	}

	//Behavior/////////////////////////////////////////////////
	public void SetupBehaviours(ExternalBehavior startBeh, ExternalBehavior defaultBeh)
	{
		if (BehaviourTree == null)
		{
			BehaviourTree = gameObject.AddComponent<BehaviorTree>();
		}

		_defaultBehavior = defaultBeh;
		_startBehavior = _defaultBehavior;

		if (startBeh != null)
		{
			BehaviourTree.ExternalBehavior = startBeh;
			_startBehavior = startBeh;

			BehaviourTree.Start();
		}
		else if (_defaultBehavior != null)
		{
			BehaviourTree.ExternalBehavior = _defaultBehavior;
			BehaviourTree.Start();
		}
		//чтобы показать дерево поведения нпс, когда он выбран в редакторе. Во время игры не нужно
		BehaviourTree.StartWhenEnabled = false;
	}

	/// <summary>
	/// Runs as a timer after StartPointingTask. When no one is being arrested, or the arrest target
	/// is already arrested, the NPC waits a random 1 to 29 timer units (the int Range excludes 30),
	/// then stops its chains and switches to the shared DefaultForAllBeh tree. Otherwise it keeps
	/// pointing.
	/// </summary>
	public void CheckIfStopPointing()
	{
		Npc.AddLog("CheckIfStopPointing");
		if (GameController.Instance.PoliceArrestNpc == null
			|| GameController.Instance.PoliceArrestNpc.StatusData.IsArrested)
		{
			Npc.AddTimer(UnityEngine.Random.Range(1, 30), delegate
				{
					StopAllChains();
					BehaviourController.LoadAndRunTree(this, BehaviourController.TreeBehE.DefaultForAllBeh);
				}, true);
		}
	}

	/// <summary>
	/// запустить поведение цели нпс
	/// </summary>
	/// <param name="launchDefaultOnError">запустить поведение по умолчанию, если
	/// у выбранного таргета не определено поведение</param>
	public void LaunchCurrTargetBeh(bool launchDefaultOnError = true)
	{
		// Prefers the tree attached to the current target. With no target, or a target without a
		// tree, the default tree runs only if launchDefaultOnError is true.
		if (Npc.GetCurrentTarget() != null && Npc.GetCurrentTarget().BehTree != null)
		{
			Npc.AddLog("LaunchCurrTargetBeh " + Npc.GetCurrentTarget().BehTree);
			BehaviourController.RunNewBehTree(this, Npc.GetCurrentTarget().BehTree);
			return;
		}

		if (launchDefaultOnError)
		{
			BehaviourController.RunNewBehTree(this, _defaultBehavior);
		}
	}

	/// <summary>
	/// запустить поведение из генератора НПС
	/// </summary>
	public void LaunchStartBeh()
	{
		BehaviourController.RunNewBehTree(this, _startBehavior);
	}

	/// <summary>
	/// запустить поведение по умолчанию
	/// </summary>
	public void LaunchDefaultBeh()
	{
		BehaviourController.RunNewBehTree(this, _defaultBehavior);
	}

	/// <summary>
	/// запустить поведение из тригга 
	/// </summary>
	public void LaunchDefaultForAllBeh()
	{
		BehaviourController.LoadAndRunTree(this, BehaviourController.TreeBehE.DefaultForAllBeh);
	}

	/// <summary>
	/// Takes whatever tree is running now and keeps it as the default, so later LaunchDefaultBeh
	/// calls return to it. The flag changes make the NPC killable but not stunnable, and stop it
	/// searching bodies. The two removed effects clear any melee immunity and any stun already
	/// applied.
	/// </summary>
	public void BecomeZombie()
	{
		ExternalBehavior defBeh = BehaviourTree.ExternalBehavior;

		SetDefaultBeh(defBeh);

		Npc.StatusData.IsStunable = false;
		Npc.StatusData.CanSearchBodies = false;
		Npc.StatusData.IsCreature = true;
		Npc.StatusData.IsBodyguard = false;
		Npc.StatusData.IsSpecial = false;
		Npc.StatusData.IsKillable = true;
		StatusEffectController.RemoveByTid(Npc, StatusEffectData.EffectTidE.MeleeWeaponsImmune);
		StatusEffectController.RemoveByTid(Npc, StatusEffectData.EffectTidE.Stun);
	}

	/// <summary>
	/// The undead tree is loaded first and then read back from BehaviourTree, so the new default is
	/// the undead tree rather than the previous one.
	/// </summary>
	public void BecomeUndead()
	{
		Npc.AddLog("BecomeUndead");

		BehaviourController.LoadAndRunTree(this, BehaviourController.TreeBehE.UndeadBeh);

		ExternalBehavior defBeh = BehaviourTree.ExternalBehavior;

		SetDefaultBeh(defBeh);
	}

	public void SetDefaultBeh(ExternalBehavior newBehavior)
	{
		_defaultBehavior = newBehavior;
	}

	/// <summary>
	/// проверка на наличие тел поблизости от НПС
	/// </summary>
	public void SearchBody()
	{
		if (!NpcStatusDataController.CompareToStatus(Npc, NpcStatusDataController.StatusE.CanSearchBodies))
		{
			return;
		}
		// The list is rebuilt from scratch on each call, so bodies that moved out of range drop
		// out.
		Npc.StatusData.SpotedBodyList.Clear();

		List<NpcBase> playersCarryBodyList = new List<NpcBase>();

		// Collects the bodies carried by players who have CanCarryBodyUndetected set, so that
		// those bodies are skipped below even when they are in range.
		List<NpcBase> playersList = NpcController.GetAllPlayersList();
		foreach (NpcBase npcBase in playersList)
		{
			NpcBase carriedBody = NpcController.GetPlayer(npcBase.PlayerId).StatusData.CarriedBody;
			bool isUndetected = NpcController.GetPlayer(npcBase.PlayerId).StatusData.CanCarryBodyUndetected;
			if (isUndetected)
			{
				playersCarryBodyList.Add(carriedBody);
			}
		}

		List<NpcBase> potentialBodyList = NpcController.GetNearbyNpcList(Npc, Npc.ParamsData.GetSpotBodiesRadius(), NpcStatusDataController.StatusE.CanBeFoundAsBody, true, true);
		foreach (NpcBase body in potentialBodyList)
		{
			// Bodies already under investigation, and bodies carried undetected, are ignored.
			if (!body.StatusData.UnderInvestigation)
			{
				if (playersCarryBodyList.Contains(body))
				{
					continue;
				}

				Npc.StatusData.SpotedBodyList.Add(body);
			}
		}

		if (Npc.StatusData.SpotedBodyList.Count > 0 && !Npc.StatusData.IsCop && !Npc.StatusData.IsPlayer &&
			Npc.StatusData.NpcAiType != NpcAiController.NpcAiTypeE.Partner)
		{
			OnSpotedBody(Npc.StatusData.SpotedBodyList);
		}
		else if (Npc.StatusData.IsCop && Npc.StatusData.SpotedBodyList.Count > 0)
		{
			// A vampire cop that sees a body turns aggressive. The ninja/Hellsing check below
			// reads that flag.
			if (Npc.StatusData.IsVampire)
			{
				Npc.StatusData.AgressiveVampire = true;
			}

			foreach (NpcBase body in Npc.StatusData.SpotedBodyList)
			{
				NpcBase killer = SearchKiller(body);

				// A player identified as the killer becomes the cop's target. Otherwise the body
				// goes on the shared investigation list, and the vision ray is shown only for
				// bodies not yet reported.
				if (killer != null && killer.StatusData.IsPlayer)
				{
					NpcController.Instance.ChangeCopCurrTarget(killer);
					Npc.ShowVisionRayToTarget(killer.Face.gameObject);
				}
				else
				{
					if (!body.StatusData.IsReportedToCops)
					{
						Npc.ShowVisionRayToTarget(body.Face.gameObject);
					}
					GameController.Instance.AddInvestigationBody(body);
				}
			}
		}

		//for ninja
		foreach (NpcBase playersNpc in NpcController.GetAllPlayersList())
		{
			if (!Npc.StatusData.IsSpecial &&
				(NpcController.GetPlayer(playersNpc.PlayerId).StatusData.PlayerType ==
				 NpcStatusData.PlayerTypeE.Ninja
				 && !Npc.StatusData.IsSpecial)
				|| ((Npc.StatusData.AgressiveVampire &&
					 NpcController.GetPlayer(playersNpc.PlayerId).StatusData.PlayerType ==
					 NpcStatusData.PlayerTypeE.Hellsing && !Npc.StatusData.IsSpecial)))
			{
				if (!NpcController.GetPlayer(playersNpc.PlayerId).StatusData.Invisible)
				{
					List<NpcBase> npcList = NpcController.GetNearbyNpcList(Npc, Npc.ParamsData.GetSpotBodiesRadius(), NpcStatusDataController.StatusE.CanBeFoundAsKiller, true, true);
					NpcBase npcBase = npcList.FirstOrDefault(e => e.PlayerId == playersNpc.PlayerId);
					ReactionOnKiller(npcBase);
				}
			}
		}
	}

	/// <summary>
	/// reaction on spoted body
	/// </summary>
	/// <param name="bodiesList"></param>
	private void OnSpotedBody(List<NpcBase> bodiesList)
	{
		Npc.AddLog("OnSpotedBody");

		NpcBase unInvestigatedBody = NpcStatusDataController.GetFirstWithStatus(bodiesList, NpcStatusDataController.StatusE.CanBeInvetigated);

		if (unInvestigatedBody == null)
		{
			return;
		}
		Npc.AddLog("unInvestigatedBody Passed");
		// Seeing a body counts as an alarm. It resets the KillWithoutAlarm achievement and sends
		// -1 progress to CompleteLevelWithoutAlarm, in whichever achievement set the IsGOG option
		// selects.
		if (!GameOptionsController.Instance.IsGOG)
		{
			AchievementController.Instance.ResetAchievement(SteamStatsAndAchievements.EClientGameState.KillWithoutAlarm);
			AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.CompleteLevelWithoutAlarm, -1);
		}
		else
		{
			AchievementController.Instance.ResetAchievement(GOGStatsAndAchievements.EClientGameState.KillWithoutAlarm);
			AchievementController.Instance.ProcessAchievement(GOGStatsAndAchievements.EClientGameState.CompleteLevelWithoutAlarm, -1);
		}
		Npc.AddLog("OnSpotedBody");

		// The current chain and tree stop before the witness screams, so the reaction that follows
		// starts from a standing NPC with no pending tasks.
		StopAllChains();

		Npc.LaunchAnimation(NpcBase.AnimationTypeE.Stand);

		BehaviourController.StopBehavior(BehaviourTree);

		AudioController.Instance.PlayAudio(Npc.GetWitnessScream(), AudioController.ChannelTypeE.Effects,
			false,
			false);
		AudioController.Instance.SetSoundProps(Npc.GetWitnessScream(),
			Npc.GetNpcCompsData().Clip.transform.position, 100, 50);

		NpcBase killerNpc = null;

		// The killer search and vision rays happen only the first time a body is reported. For an
		// already reported body killerNpc stays null, so the witness just runs away.
		if (!unInvestigatedBody.StatusData.IsReportedToCops)
		{
			killerNpc = SearchKiller(unInvestigatedBody);
			Npc.ShowVisionRayToTarget(unInvestigatedBody.Face.gameObject);
			Npc.NpcSlaveController.ShowVisionRayToTarget(unInvestigatedBody.npcId);
		}

		if (killerNpc == null)
		{
			if (!unInvestigatedBody.StatusData.IsReportedToCops)
			{
				// If police are already present, arriving, or being called by someone else, the
				// witness only reports and flees. Otherwise it becomes the caller itself. Both
				// paths raise its suspicion by 30.
				if (NpcController.GetCop() != null || NpcVehicleController.Instance.CheckIfPoliceIsOnTheWay()
					|| NpcController.IsSomeoneCallingCops())
				{
					NpcController.PlayCharDialog(Npc, _callOfficierString, false, 0); //only move to next state and enable voice for 1st time reported
					Npc.ShowVisionRayToTarget(unInvestigatedBody.Face.gameObject);
					Npc.NpcSlaveController.ShowVisionRayToTarget(unInvestigatedBody.npcId);
					GameController.Instance.AddInvestigationBody(unInvestigatedBody);
					RunAwaywithScream();
					NpcController.ChangeSuspicionVal(Npc, 30);
				}
				else
				{
					Npc.StatusData.IsCallingCops = true;
					StartCallPoliceBeh();
					NpcController.ChangeSuspicionVal(Npc, 30);
				}
			}
			else
			{
				RunAwaywithScream();
			}
		}
		else
		{
			ReactionOnKiller(killerNpc);
		}

		// Marked last, after the branch above has read it. Any later witness of this body then
		// takes the "already reported" branch.
		unInvestigatedBody.StatusData.IsReportedToCops = true;
	}

	/// <summary>
	/// Reacts to an identified killer. Null killers and special NPCs are ignored. Vampires attack
	/// only when the killer is a player and skip the police logic either way. Other NPCs store the
	/// killer, raise suspicion by 30 and stir up bystanders. They then either run to report to the
	/// police already involved or start calling the police themselves.
	/// </summary>
	public void ReactionOnKiller(NpcBase killerNpc)
	{

		if (killerNpc == null || Npc.StatusData.IsSpecial)
		{
			return;
		}

		if (Npc.StatusData.IsVampire)
		{
			if (killerNpc.StatusData.IsPlayer)
			{
				Npc.StopBodySearch();
				BehaviourController.LoadAndRunTree(this, BehaviourController.TreeBehE.VampireAttacksPlayer);
				Npc.ShowVisionRayToTarget(killerNpc.Face.gameObject);
			}
			return;
		}

		NpcController.ChangeSuspicionVal(Npc, 30);
		Npc.StatusData.SpotedKiller = killerNpc;

		if (NpcController.GetCop() != null || NpcVehicleController.Instance.CheckIfPoliceIsOnTheWay()
				|| NpcController.IsSomeoneCallingCops())
		{
			Npc.ShowVisionRayToTarget(killerNpc.Face.gameObject);
			LaunchAggressionToNpc(killerNpc);
			RunToReportKillerForCop(killerNpc);
		}
		else
		{
			// Without a Face the ray and bystander aggression are skipped, but the police call
			// still starts.
			if (killerNpc.Face != null)
			{
				Npc.ShowVisionRayToTarget(killerNpc.Face.gameObject);
				LaunchAggressionToNpc(killerNpc);
			}
			Npc.StatusData.IsCallingCops = true;
			StartCallPoliceBeh();
		}
	}

	//launch aggression to nearby npc
	private void LaunchAggressionToNpc(NpcBase targetNpc)
	{
		if (targetNpc == null || targetNpc.GetNpcCompsData().Clip == null)
		{
			return;
		}

		List<NpcBase> npcList = new List<NpcBase>();

		foreach (NpcBase npcBase in NpcController.GetNpcList())
		{
			if (npcBase.BaseAiComp != this && npcBase != targetNpc)
			{
				if (Vector2.Distance(targetNpc.GetNpcCompsData().Clip.transform.position, npcBase.GetNpcCompsData().Clip.transform.position) < 40)
				{
					if (NpcStatusDataController.CompareToStatus(npcBase, NpcStatusDataController.StatusE.CanBeFoundAsKiller) &&
						NpcStatusDataController.CompareToStatus(npcBase, NpcStatusDataController.StatusE.CanAggressionToNpc))
					{
						npcList.Add(npcBase);
						if (npcList.Count > 5)
						{
							break;
						}
					}
				}
			}
		}

		int delay = 0;
		foreach (NpcBase npcBase in npcList)
		{
			// Nothing happens unless at least three were gathered. Each then joins with a 2-in-3
			// chance, since the int Range gives 1, 2 or 3. Delays build up by 15 for each joiner:
			// if the 1st and 3rd of four join, they start after 15 and 30.
			if (UnityEngine.Random.Range(1, 4) >= 2 && npcList.Count > 2)
			{
				delay += 15;
				DelayedAggression(npcBase, targetNpc, delay);
			}
		}
	}

	/// <summary>
	/// After the delay, switches srcNpc to the AggressiveWitness tree and stores the target's AI as
	/// its "Target" variable. The variable is set after the tree is loaded so that it lands on that
	/// tree.
	/// </summary>
	private static void DelayedAggression(NpcBase srcNpc, NpcBase targetNpc, int delay)
	{
		srcNpc.AddTimer(delay, delegate
		{
			List<NpcBaseAi> tList = new List<NpcBaseAi>();
			tList.Add(targetNpc.BaseAiComp);

			BehaviourController.LoadAndRunTree(srcNpc.BaseAiComp, BehaviourController.TreeBehE.AggressiveWitness);

			srcNpc.BaseAiComp.BehaviourTree.SetVariableValue("Target", tList);
		}, true);
	}

	/// <summary>
	/// Non-vampires switch to the report-to-cop tree and get the killer's AI stored in its "Killer"
	/// variable. The variable is written only when the loaded tree declares it.
	/// </summary>
	private void RunToReportKillerForCop(NpcBase targetNpc)
	{
		if (Npc.StatusData.IsVampire)
		{
			VampireAttackPlayer();
		}
		else
		{
			BehaviourController.LoadAndRunTree(this, BehaviourController.TreeBehE.RuntoReportForCop);
			List<NpcBaseAi> tList = new List<NpcBaseAi>();
			tList.Add(targetNpc.BaseAiComp);

			if (Npc.BaseAiComp.BehaviourTree.GetAllVariables().Count(e => e.Name.Equals("Killer")) > 0)
			{
				Npc.BaseAiComp.BehaviourTree.SetVariableValue("Killer", tList);
			}
		}
	}

	/// <summary>
	/// Shared vampire response used in place of reporting, fleeing or calling the police.
	/// </summary>
	private void VampireAttackPlayer()
	{
		Npc.StopBodySearch();
		Npc.StatusData.AgressiveVampire = true;
		BehaviourController.LoadAndRunTree(this, BehaviourController.TreeBehE.VampireAttacksPlayer);
	}

	//start witness bev in cop absence
	private void RunAwaywithScream()
	{
		if (Npc.StatusData.IsVampire)
		{
			VampireAttackPlayer();
		}
		else
		{
			// The flight starts after a random 1 to 99 timer units, so a crowd of witnesses does
			// not all start running and screaming on the same tick.
			Npc.AddTimer(UnityEngine.Random.Range(1, 100), delegate
			{
				BehaviourController.LoadAndRunTree(this, BehaviourController.TreeBehE.RunAwayFromCrimeBeh);

				AudioController.Instance.PlayAudio(Npc.GetWitnessScream(), AudioController.ChannelTypeE.Effects,
					false,
					false);
				AudioController.Instance.SetSoundProps(Npc.GetWitnessScream(),
					Npc.GetNpcCompsData().Clip.transform.position, 100, 50);
			}, true);
		}
	}

	private void StartCallPoliceBeh()
	{
		if (Npc.StatusData.IsVampire)
		{
			VampireAttackPlayer();
		}
		else
		{
			BehaviourController.LoadAndRunTree(this, BehaviourController.TreeBehE.CallCopsBeh);
			Npc.AddLog("StartCallPoliceBeh");
		}
	}

	/// <summary>
	/// called from witness behavior, when witness ready to call copas
	/// </summary>
	public void CallCopAct()
	{
		Npc.StatusData.IsCallingCops = false;
		Npc.StatusData.CanSearchBodies = true;

		TriggerController.Instance.ProcessTriggerListener("call_cops_act");

		AudioController.Instance.PlayAudio(AudioController.Instance.S_PHONE, AudioController.ChannelTypeE.Effects,
			false,
			false);

		foreach (NpcBase npcBase in Npc.StatusData.SpotedBodyList)
		{
			GameController.Instance.AddInvestigationBody(npcBase);
		}

		Npc.StatusData.SpotedBodyList.Clear();

		// With a cop on the level, the cop is retargeted to the spotted killer unless that killer
		// is already the arrest target. Only in that case is the stored killer cleared.
		if (NpcController.GetCop() != null)
		{
			if (Npc.StatusData.SpotedKiller != GameController.Instance.PoliceArrestNpc)
			{
				NpcController.Instance.ChangeCopCurrTarget(Npc.StatusData.SpotedKiller);
				Npc.StatusData.SpotedKiller = null;
			}
		}
		else
		{
			NpcController.Instance.ChangeCopCurrTarget(Npc.StatusData.SpotedKiller);
			GameController.Instance.ReSearchInvestigationList();
			// Requests one cop from a police vehicle; Repeat with a count of 1 gives a
			// single-entry list. On the PornStudioWorkshop level the vehicle is sent using the
			// name of this NPC's current target. The vehicle drives out again once all NPCs it
			// spawned are gone.
			List<NpcAiController.NpcAiTypeE> tList = new List<NpcAiController.NpcAiTypeE>();
			tList.AddRange(Enumerable.Repeat(NpcAiController.NpcAiTypeE.Cop, 1));

			NpcVehicleBaseAi nvb = null;

			if (LevelManager.Level == LevelManager.Levels.PornStudioWorkshop)
			{
				nvb = NpcVehicleController.Instance.DriveInNpcVehicleSubTarget(NpcVehicleBaseAi.VehicleAiSubTypeE.Police, tList, Npc.GetCurrentTarget().name);
			}
			else
			{
				nvb = NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.Police,
				tList, string.Empty);
			}

			if (nvb != null)
			{
				nvb.SetDriveOutCondition(NpcVehicleBaseAi.DriveOutConditionE.OnAllSpawnedNpcNull, 0);
			}

			// An ambulance check runs only when four or more NPCs are reported but not yet
			// covered.
			int reportedCnt = NpcController.GetNpcList().Count(e => NpcStatusDataController.CompareToStatus(e, NpcStatusDataController.StatusE.ReportedButNotCovered));
			if (reportedCnt > 3)
			{
				GameController.Instance.CheckAmbulance();
			}
		}
	}

	/// <summary>
	/// Turns the NPC's clip to face the target using its right-facing convention. The call does
	/// nothing if either NPC or either clip is missing.
	/// </summary>
	public void PointToTarget(NpcBase target)
	{
		if (Npc == null || Npc.GetNpcCompsData().Clip == null || target == null || target.GetNpcCompsData().Clip == null)
		{
			return;
		}

		Npc.GetNpcCompsData().Clip.transform.rotation = GOManager.FaceObject(
			new Vector2(Npc.GetNpcCompsData().Clip.transform.position.x, Npc.GetNpcCompsData().Clip.transform.position.y),
			target.GetNpcCompsData().Clip.transform.position,
			GOManager.FacingDirection.RIGHT);
	}

	public void PointToTarget(Vector2 vec)
	{
		if (Npc == null || Npc.GetNpcCompsData().Clip == null)
		{
			return;
		}

		Npc.GetNpcCompsData().Clip.transform.rotation = GOManager.FaceObject(
			new Vector2(Npc.GetNpcCompsData().Clip.transform.position.x, Npc.GetNpcCompsData().Clip.transform.position.y),
			vec,
			GOManager.FacingDirection.RIGHT);
	}

	/// <summary>
	/// тело накрываем мусорным мешком
	/// </summary>
	public void CoverBody(Action act)
	{
		if (Npc != null)
		{
			Npc.StatusData.IsCovered = true;
			NpcController.SetCollidersActive(Npc, false);
			if (Npc.GetNpcCompsData().AnimatorComp.GetClipByName(NpcBase.AnimationTypeE.CoverWithBag.ToString()) != null)
			{
				Npc.LaunchAnimation(NpcBase.AnimationTypeE.CoverWithBag);
			}
			else //if clip is null launch Dead animation
			{
				Npc.LaunchAnimation(NpcBase.AnimationTypeE.Dead);
			}
		}

		if (act != null)
		{
			act();
		}
	}

	/// <summary>
	/// установить себя следующим таргетом на неприкрытое тело
	/// </summary>
	public void TargetSelfToNextBody()
	{
		Npc.AddLog("TargetSelfToNextBody: ");

		NpcBase foundBody = null;

		List<NpcBase> orderedBodyToNpcDistance = new List<NpcBase>();

		orderedBodyToNpcDistance = new List<NpcBase>(GameController.Instance.GetInvestigationBodyList().OrderBy(e => Vector3.Distance(e.GetNpcCompsData().Clip.transform.position, Npc.GetNpcCompsData().Clip.transform.position)));

		foreach (NpcBase body in orderedBodyToNpcDistance)
		{
			if (NpcStatusDataController.CompareToStatus(body, NpcStatusDataController.StatusE.ReportedButNotCovered))
			{
				foundBody = body;
				break;
			}
		}

		if (foundBody != null)
		{
			GameController.Instance.GetInvestigationBodyList().Remove(foundBody);
		}

		Npc.AddLog("foundBody: " + foundBody);

		if (foundBody != null)
		{
			NpcController.SetNpcTarget(Npc, foundBody.GetNpcCompsData().Clip, false, true);
		}
		else
		{
			Npc.SetPathTarget(null);
		}
	}

	/// <summary>
	/// дать команду наряду успокоиться
	/// </summary>
	public void CalmDownAct()
	{
		Npc.AddLog("CalmDown");
	}

	/// <summary>
	/// ищем убийцу тела
	/// </summary>
	/// <returns></returns>
	public NpcBase SearchKiller(NpcBase body)
	{
		Npc.AddLog("SearchKiller");

		if (body.StatusData.KilledWithAccident && body.StatusData.CarryingNpc == null)
		{
			return null;
		}

		Collider[] cArray = Physics.OverlapSphere(body.GetReyCastPosition(), Npc.ParamsData.GetSpotKillerRadius(), 512);
		List<NpcBase> hideNpcList = new List<NpcBase>();
		NpcBase killerNpc = null;

		// Pass one: colliders of nearby non-player NPCs are turned off so they cannot block the
		// line-of-sight ray to a player. They are turned back on after the pass.
		for (var i = 0; i < cArray.Length; i++)
		{
			if (gameObject.GetInstanceID() != cArray[i].gameObject.GetInstanceID())
			{
				NpcBase npc = NpcController.GetNpcFromObject(cArray[i].gameObject);

				if (npc != null && !npc.StatusData.IsPlayer)
				{
					hideNpcList.Add(npc);
					NpcController.SetCollidersActive(npc, false);
				}
			}
		}

		RaycastHelper.RaycastColor = Color.red;

		for (var i = 0; i < cArray.Length; i++)
		{
			if (gameObject.GetInstanceID() != cArray[i].gameObject.GetInstanceID())
			{
				NpcBase npc = NpcController.GetNpcFromObject(cArray[i].gameObject);

				if (NpcStatusDataController.CompareToStatus(npc, NpcStatusDataController.StatusE.CanBeArrested) &&
					RaycastHelper.RaycastPingOneObject(Npc.GetReyCastPosition(), npc.GetReyCastPosition(),
						cArray[i].transform) && npc.StatusData.IsPlayer && !npc.StatusData.Invisible)
				{
					killerNpc = npc;
					Npc.AddLog("SearchKiller just player found");
					break;
				}
			}
		}

		RaycastHelper.RaycastColor = Color.yellow;

		foreach (NpcBase npcBase in hideNpcList)
		{
			NpcController.SetCollidersActive(npcBase, true);
		}
		hideNpcList.Clear();

		Npc.StatusData.SpotedKiller = killerNpc;
		if (killerNpc != null)
		{
			return killerNpc;
		}

		// Pass two: NPCs that cannot be arrested are hidden instead, so the rays can reach only
		// arrestable candidates.
		for (var i = 0; i < cArray.Length; i++)
		{
			if (gameObject.GetInstanceID() != cArray[i].gameObject.GetInstanceID())
			{
				NpcBase npc = NpcController.GetNpcFromObject(cArray[i].gameObject);

				if (!NpcStatusDataController.CompareToStatus(npc, NpcStatusDataController.StatusE.CanBeArrested))
				{
					hideNpcList.Add(npc);
					NpcController.SetCollidersActive(npc, false);
				}
			}
		}

		float savedDistanceToBody = Mathf.Infinity;

		for (var i = 0; i < cArray.Length; i++)
		{
			if (gameObject.GetInstanceID() != cArray[i].gameObject.GetInstanceID())
			{
				NpcBase npc = NpcController.GetNpcFromObject(cArray[i].gameObject);

				if (NpcStatusDataController.CompareToStatus(npc, NpcStatusDataController.StatusE.CanBeFoundAsKiller))
				{
					if (RaycastHelper.RaycastPingOneObject(Npc.GetReyCastPosition(), npc.GetReyCastPosition(), cArray[i].transform))
					{
						// The candidate nearest to the body wins, and it must be within 35 of the
						// body.
						float d2 = Vector2.Distance(body.GetReyCastPosition(), npc.GetReyCastPosition());
						if (d2 < savedDistanceToBody && d2 < 35 && !npc.StatusData.Invisible)
						{
							savedDistanceToBody = d2;
							killerNpc = npc;
							Npc.AddLog("SearchKiller killer near body");
						}
					}
				}
			}
		}

		foreach (NpcBase npcBase in hideNpcList)
		{
			NpcController.SetCollidersActive(npcBase, true);
		}

		Npc.StatusData.SpotedKiller = killerNpc;

		if (killerNpc != null)
		{
			return killerNpc;
		}

		return null;
	}

	/// <summary>сдвинуть позицию в сторону, где нет стены</summary>
	private Vector3 TargetOffsetPlacement(Vector3 originalPosition)
	{
		Vector3 offsetTarget = new Vector3(originalPosition.x - 20, originalPosition.y, originalPosition.z);
		Vector3 offsetTarget2 = new Vector3(originalPosition.x + 20, originalPosition.y, originalPosition.z);

		Collider[] cArray = Physics.OverlapSphere(offsetTarget, 20, 3072);
		if (cArray.Length == 0)
		{
			return offsetTarget;
		}

		Collider[] cArray2 = Physics.OverlapSphere(offsetTarget2, 20, 3072);
		if (cArray2.Length == 0)
		{
			return offsetTarget2;
		}

		return originalPosition;
	}


	/// <summary>анимация для базового костюма полицейского "пригласить на допрос"</summary>
	public void PrepareForArrestNpcAct()
	{
		Npc.AddLog("PrepareForArrestNpcAct");
		if (GameController.Instance.PoliceArrestNpc == null)
		{
			return;
		}

		//  IF PLAYER ARRESTED - bribe
		if (GameController.Instance.PoliceArrestNpc.StatusData.IsPlayer && AppData.bribeCount >= AppData.bribeRequired && AppData.bribeCount > 0)
		{
			AppData.bribeCount -= AppData.bribeRequired;
			GameController.Instance.NullPoliceArrestNpc();
			NpcController.GetCop().GetDialogController().ShowDialogText(Lang.Transl("i will take a bribe"));
			NpcController.GetCop().BaseAiComp.StopAllChains();
			ServerRequest.MakeBribe();
			BehaviourController.LoadAndRunTree(NpcController.GetCop().BaseAiComp, BehaviourController.TreeBehE.DriveAwayBeh);
			return;
		}

		if (GameController.Instance.PoliceArrestNpc.StatusData.IsStatic)   //если нпс неподвижный - значит он сидит за столом
		{
			NpcController.SetNpcTarget(Npc, GameController.Instance.PoliceArrestNpc.GetNpcCompsData().Clip.transform.position);
		}
		else
		{
			// A moving target is approached at a side offset, so the cop stands next to it rather
			// than on it.
			NpcController.SetNpcTarget(Npc, TargetOffsetPlacement(GameController.Instance.PoliceArrestNpc.GetReyCastPosition()));
		}

		// Arresting a player makes this cop unkillable and unstunnable. It alerts everyone, takes
		// control away from the player and makes them drop any carried body. A non-player target
		// has its tree and chains stopped instead.
		if (GameController.Instance.PoliceArrestNpc.StatusData.IsPlayer)
		{
			Npc.StatusData.IsKillable = false;
			Npc.StatusData.IsStunable = false;
			GameController.Instance.PointEveryoneToKiller();
			NpcController.SpotAllNpc();
			GameController.Instance.PoliceArrestNpc.StatusData.CanBeControlled = false;
			GameController.Instance.PoliceArrestNpc.SetHighLight(false);

			if (!GameController.Instance.PoliceArrestNpc.StatusData.IsStuned)
			{
				GameController.Instance.PoliceArrestNpc.LaunchAnimation(NpcBase.AnimationTypeE.Stand);
			}

			if (GameController.Instance.PoliceArrestNpc.BaseAiComp != null)
			{
				GameController.Instance.PoliceArrestNpc.BaseAiComp.DropCarriedBody();
			}
		}
		else
		{
			if (GameController.Instance.PoliceArrestNpc.BaseAiComp.BehaviourTree != null)
			{
				BehaviourController.StopBehavior(GameController.Instance.PoliceArrestNpc.BaseAiComp.BehaviourTree);
			}
			GameController.Instance.PoliceArrestNpc.BaseAiComp.StopAllChains();
			GameController.Instance.PoliceArrestNpc.BaseAiComp.LaunchDefaultAnimation();
		}
	}

	/// <summary>
	/// NPC version of picking up a body. The body's target is released, its colliders go off, it is
	/// parented under this NPC's face and linked both ways. When its picking animation ends, it
	/// settles at local height 10, or 4 for a Hellhound carrier. Hellhounds do not mark the body
	/// arrested. The callback runs before the carrier's completion hook is cleared.
	/// </summary>
	public void PickBodyAct(Action action, NpcBase body)
	{
		Npc.AddLog("PickBody");

		if (body == null)
		{
			if (action != null)
			{
				action();
			}
			return;
		}

		TargetController.ReleaseTarget(body, body.GetCurrentTarget());
		body.LaunchAnimation(NpcBase.AnimationTypeE.PickingBody);
		NpcController.SetCollidersActive(body, false);

		GOManager.SetParent(Npc.Face.gameObject, body.GetNpcCompsData().Clip.gameObject);
		Npc.StatusData.CarriedBody = body;

		if (Npc.StatusData.NpcAiType != NpcAiController.NpcAiTypeE.Hellhound)
		{
			body.StatusData.IsArrested = true;
		}
		body.StatusData.CarryingNpc = Npc;
		body.UpdateZcoords = false;
		body.GetNpcCompsData().AnimatorComp.AnimationCompleted = delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip b)
		{
			int z = 10;
			if (Npc.StatusData.NpcAiType == NpcAiController.NpcAiTypeE.Hellhound)
			{
				z = 4;
			}

			body.GetNpcCompsData().Clip.transform.localPosition = new Vector3(0, z, 0.001f);
		};

		if (action != null)
		{
			action();
		}
		Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = null;
	}

	/// <summary>
	/// Player version of picking up a body. Control is locked while the PickSomebody animation
	/// plays. The body starts its picking animation at the event frame. The body is attached only
	/// if it can still be picked by the player when the animation ends, and control is given back
	/// either way.
	/// </summary>
	public void PickBodyActByPlayer(NpcBase bodyNpc)
	{
		if(bodyNpc == null)
		{
			return;
		}

		Npc.LaunchAnimation(NpcBase.AnimationTypeE.PickSomebody);
		Npc.StatusData.CanBeControlled = false;

		if (bodyNpc.GetNpcBaseAlternativeAnimation() != null && bodyNpc.GetNpcBaseAlternativeAnimation().ActiveAlternativeAnimation)
		{
			bodyNpc.GetNpcBaseAlternativeAnimation().SwitchAnimationToType(AlternativeAnimation.AnimationTypeE.Default);
		}

		Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip b, int c)
		{
			bodyNpc.LaunchAnimation(NpcBase.AnimationTypeE.PickingBody);
		};

		Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip b)
		{
			if(NpcStatusDataController.CompareToStatus(bodyNpc, NpcStatusDataController.StatusE.CanBePickedByPlayer))
			{
				bodyNpc.ResetSignPosition();
				bodyNpc.ShiftRayCastCenter(Vector3.zero);
				TargetController.ReleaseTarget(bodyNpc, bodyNpc.GetCurrentTarget());
				// Carrying adds the Overweighten effect; the lie-down and stand-down methods
				// remove it.
				StatusEffectController.AddUnique(Npc, StatusEffectData.EffectTidE.Overweighten);
				Npc.StatusData.CarriedBody = bodyNpc;
                bodyNpc.StatusData.CarryingNpc = Npc;
                bodyNpc.UpdateZcoords = false;

                GOManager.SetParent(Npc.Face.gameObject, bodyNpc.GetNpcCompsData().Clip.gameObject);

                bodyNpc.GetNpcCompsData().Clip.transform.localPosition = new Vector3(0, 10, 0.001f);

                Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = null;
                if (bodyNpc.StatusData.IsDead)
                {
                    bodyNpc.StartBloodSpillCounter();
                }

				UObjectsController.ShowHideBodyTraps(true);
            }

			Npc.StatusData.CanBeControlled = true;
		};

		AudioController.Instance.PlayAudio(AudioController.Instance.S_TAKE_BODY, AudioController.ChannelTypeE.Effects,
			false,
			false);
		AudioController.Instance.SetSoundProps(AudioController.Instance.S_TAKE_BODY,
			bodyNpc.GetNpcCompsData().Clip.transform.position, 100, 50, bodyNpc.GetNpcCompsData().Clip);
	}

	/// <summary>
	/// Like PickBodyActByPlayer, but the taken NPC stands and is held at local offset (0, -3,
	/// -0.001). It is attached only if it is not dead. HasHostage is set on the carrier.
	/// </summary>
	public void TakeAndholdHostage(NpcBase bodyNpc)
	{
		Debug.Log("TakeAndholdHostage " + bodyNpc);

		if (bodyNpc == null)
		{
			return;
		}

		Npc.LaunchAnimation(NpcBase.AnimationTypeE.PickSomebody);
		Npc.StatusData.CanBeControlled = false;

		if (bodyNpc.GetNpcBaseAlternativeAnimation() != null && bodyNpc.GetNpcBaseAlternativeAnimation().ActiveAlternativeAnimation)
		{
			bodyNpc.GetNpcBaseAlternativeAnimation().SwitchAnimationToType(AlternativeAnimation.AnimationTypeE.Default);
		}

		Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip b, int c)
		{
			bodyNpc.LaunchAnimation(NpcBase.AnimationTypeE.Stand);
		};

		Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip b)
		{
			if (!NpcStatusDataController.CompareToStatus(bodyNpc, NpcStatusDataController.StatusE.IsDead))
			{
				Debug.Log("pick boss mike");

				bodyNpc.ResetSignPosition();
				bodyNpc.ShiftRayCastCenter(Vector3.zero);
				TargetController.ReleaseTarget(bodyNpc, bodyNpc.GetCurrentTarget());

				Npc.StatusData.HasHostage = true;
				Npc.StatusData.CarriedBody = bodyNpc;
				bodyNpc.StatusData.CarryingNpc = Npc;
				bodyNpc.UpdateZcoords = false;

				GOManager.SetParent(Npc.Face.gameObject, bodyNpc.GetNpcCompsData().Clip.gameObject);

				bodyNpc.GetNpcCompsData().Clip.transform.localPosition = new Vector3(0, -3, -0.001f);

				Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = null;
				if (bodyNpc.StatusData.IsDead)
				{
					bodyNpc.StartBloodSpillCounter();
				}

				UObjectsController.ShowHideBodyTraps(true);
			}
			else
			{
				Debug.Log("cannot pick boss mike");
			}

			Npc.StatusData.CanBeControlled = true;
		};

		AudioController.Instance.PlayAudio(AudioController.Instance.S_TAKE_BODY, AudioController.ChannelTypeE.Effects,
			false,
			false);
		AudioController.Instance.SetSoundProps(AudioController.Instance.S_TAKE_BODY,
			bodyNpc.GetNpcCompsData().Clip.transform.position, 100, 50, bodyNpc.GetNpcCompsData().Clip);
	}

	/// <summary>положить тело и скрыть в level, выполнить действие</summary>
	public void LieDownBodyAndHide(Action act)
	{
        // Does nothing, and never calls act, when no body is carried. The body is hidden at the
        // animation's event frame, where the HideBody achievement is also counted and control and
        // act follow.
        if (Npc.StatusData.CarriedBody != null)
		{
			Npc.StatusData.CanBeControlled = false;
			Npc.LaunchAnimation(NpcBase.AnimationTypeE.PickSomebody);

			StatusEffectController.RemoveInTurn(Npc, StatusEffectData.EffectTidE.Overweighten);
			UObjectsController.ShowHideBodyTraps(false);
            Npc.StatusData.CarriedBody.UpdateZcoords = true;
			Npc.StatusData.CarriedBody.StatusData.IsCovered = true;
			DescendCarriedBodyAnimation();

			Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip b, int c)
			{
				Npc.BaseAiComp.HideCarriedBody();

                if (!GameOptionsController.Instance.IsGOG)
                {
                    AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.HideBody);
                }
                else
                {
                    AchievementController.Instance.ProcessAchievement(GOGStatsAndAchievements.EClientGameState.HideBody);
                }

                Npc.StatusData.CanBeControlled = true;
                if (act != null)
				{
					act();
				}
			};
		}
	}

	/// <summary>
	/// Drops the carried body at the animation's event frame, then clears that hook so it fires
	/// once. Only players have their control locked and the Overweighten effect removed.
	/// </summary>
	public void LieDownBodyAndRestoreSpeed(Action act = null)
	{
		if (Npc.StatusData.CarriedBody != null)
		{
			if (Npc.StatusData.IsPlayer)
			{
				Npc.StatusData.CanBeControlled = false;
				StatusEffectController.RemoveInTurn(Npc, StatusEffectData.EffectTidE.Overweighten);
			}
			Npc.LaunchAnimation(NpcBase.AnimationTypeE.PickSomebody);
			DescendCarriedBodyAnimation();
			Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip b, int c)
			{
				Npc.BaseAiComp.DropCarriedBody();
				if (Npc.StatusData.IsPlayer)
				{
					Npc.StatusData.CanBeControlled = true;
				}
				if (act != null)
				{
					act();
				}

				Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = null;
			};
			AudioController.Instance.PlayAudio(AudioController.Instance.S_PUT_BODY, AudioController.ChannelTypeE.Effects,
				false,
				false);
			AudioController.Instance.SetSoundProps(AudioController.Instance.S_PUT_BODY,
				Npc.StatusData.CarriedBody.GetNpcCompsData().Clip.transform.position, 100, 50, Npc.StatusData.CarriedBody.GetNpcCompsData().Clip);
        }
	}

	/// <summary>
	/// Sets the carried NPC back on its feet rather than laying it down. CarriedBody is cleared
	/// last, because the sound call above still reads it.
	/// </summary>
	public void StandDownBodyAndRestoreSpeed(Action act = null)
	{
		NpcBase stayedBody = Npc.StatusData.CarriedBody;

		if(stayedBody == null)
		{
			return;
		}
		Npc.StatusData.CanBeControlled = false;
		StatusEffectController.RemoveInTurn(Npc, StatusEffectData.EffectTidE.Overweighten);
		Npc.LaunchAnimation(NpcBase.AnimationTypeE.PickSomebody);
		stayedBody.LaunchAnimation(NpcBase.AnimationTypeE.Stand);
		Npc.BaseAiComp.StandBodyOnGround();
		Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip b, int c)
		{
			Npc.StatusData.CanBeControlled = true;
			if (act != null)
			{
				act();
			}
		};
		AudioController.Instance.PlayAudio(AudioController.Instance.S_PUT_BODY, AudioController.ChannelTypeE.Effects,
			false,
			false);
		AudioController.Instance.SetSoundProps(AudioController.Instance.S_PUT_BODY,
			stayedBody.GetNpcCompsData().Clip.transform.position, 100, 50, Npc.StatusData.CarriedBody.GetNpcCompsData().Clip);
		Npc.StatusData.CarriedBody = null;
	}

	/// <summary>
	/// Stops the blood spill counter and puts the body down before CarriedBody is cleared, since
	/// PutBodyOnGround reads it.
	/// </summary>
	public void DropCarriedBody()
	{
		if (Npc.StatusData.CarriedBody == null)
		{
			return;
		}
		Npc.StatusData.CarriedBody.StopBloodSpillCounter();
		PutBodyOnGround();
        Npc.StatusData.CarriedBody.UpdateZcoords = true;
        Npc.StatusData.CarriedBody = null;
	}

	/// <summary>
	/// Puts the body down and then takes it out of play by turning off its colliders and
	/// deactivating its clip.
	/// </summary>
	public void HideCarriedBody()
	{
		if (Npc.StatusData.CarriedBody == null)
		{
			return;
		}
		Npc.AddLog("DropBody:" + Npc.StatusData.CarriedBody.GetNpcCompsData().Clip.name);
		PutBodyOnGround();
		NpcController.SetCollidersActive(Npc.StatusData.CarriedBody, false);
		Npc.StatusData.CarriedBody.GetNpcCompsData().Clip.SetActive(false);
		Npc.StatusData.CarriedBody = null;
	}

	/// <summary>
	/// Unlinks the body from its carrier and plays the lowering animation. It moves the body back
	/// under the shared NPC container and places it at the carrier's ray-cast position.
	/// </summary>
	private void PutBodyOnGround()
	{
		if (Npc.StatusData.CarriedBody == null)
		{
			return;
		}
		Npc.StatusData.CarriedBody.StatusData.CarryingNpc = null;
		Npc.StatusData.CarriedBody.GetNpcCompsData().Clip.transform.localPosition = new Vector3(0, 2, Npc.StatusData.CarriedBody.GetNpcCompsData().Clip.transform.localPosition.z);
		Npc.StatusData.CarriedBody.LaunchAnimation(NpcBase.AnimationTypeE.LowerBody);
		Npc.UpdateSpecEffect();
		GOManager.SetParent(GameController.Instance.NpcContainer, Npc.StatusData.CarriedBody.GetNpcCompsData().Clip);

		Npc.StatusData.CarriedBody.GetNpcCompsData().Clip.transform.position = Npc.GetReyCastPosition();
		Debug.Log("Pos: " + Npc.StatusData.CarriedBody.GetNpcCompsData().Clip.transform.position);
	}

	private void StandBodyOnGround()
	{
		if (Npc.StatusData.CarriedBody == null)
		{
			return;
		}
		Npc.StatusData.CarriedBody.StatusData.CarryingNpc = null;
		Npc.StatusData.CarriedBody.GetNpcCompsData().Clip.transform.localPosition = new Vector3(0, 2, Npc.StatusData.CarriedBody.GetNpcCompsData().Clip.transform.localPosition.z);
		Npc.StatusData.CarriedBody.LaunchAnimation(NpcBase.AnimationTypeE.Stand);
		GOManager.SetParent(GameController.Instance.NpcContainer, Npc.StatusData.CarriedBody.GetNpcCompsData().Clip);
	}

	public void PlayArrestTargetAnimationAct()
	{
		if (GameController.Instance.PoliceArrestNpc != null)
		{
			GameController.Instance.PoliceArrestNpc.LaunchAnimation(NpcBase.AnimationTypeE.PickedLoop);
		}
	}

	public void DriveAwayInCarAct()
	{
		NpcController.DestructNpc(Npc);
	}

	/// <summary>
	/// удар дубинкой либо отброс
	/// </summary>
	public void ArrestAttack(Action action)
	{
		PointToTarget(GameController.Instance.PoliceArrestNpc);

		if(GameController.Instance.PoliceArrestNpc == null)
		{
			action();
			return;
		}

		if (GameController.Instance.PoliceArrestNpc.StatusData.IsStuned)
		{
			ArrestNpcProcess(GameController.Instance.PoliceArrestNpc);
			action();
		}
		else
		{
			Npc.LaunchAnimation(NpcBase.AnimationTypeE.Arrest);
			Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip b, int c)
			{
				if (GameController.Instance.PoliceArrestNpc.GetNpcCompsData().AnimatorComp.GetClipByName(NpcBase.AnimationTypeE.Dying.ToString()) != null)
				{
					GameController.Instance.PoliceArrestNpc.LaunchAnimation(NpcBase.AnimationTypeE.Dying);
				}
				else
				{
					GameController.Instance.PoliceArrestNpc.LaunchAnimation(NpcBase.AnimationTypeE.Dead);
				}

				// A player being struck gets the red flash and has their spot marker hidden.
				if (GameController.Instance.PoliceArrestNpc.StatusData.IsPlayer)
				{
					GameController.Instance.ActivateRedFlash();
					GameController.Instance.PoliceArrestNpc.HideNpcSpot();
				}
				AudioController.Instance.PlayAudio(AudioController.Instance.S_NPCHIT, AudioController.ChannelTypeE.Effects,
					false,
					false);

				ArrestNpcProcess(GameController.Instance.PoliceArrestNpc);
			};

			Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip b)
			{
				action();
			};
		}
	}

	/// <summary>
	/// bosses throw grenade
	/// </summary>
	public void BossThrowGrenade(Action action)
	{
		// Applies the boss grenade damage at this object's position, then continues the chain.
		DamageController.PlayDamageInPosition(transform.position, new Weapon(Weapon.WeaponTypeE.BossGrenadeThrow, new Vector2(0, 0)), Npc);

		action();
	}

	/// <summary>
	/// bosses attack player by shooting
	/// </summary>
	public void BossShootAttack(Action action)
	{
        List<NpcBase> playersList = NpcStatusDataController.GetAllWithStatus(NpcController.GetAllPlayersList(), NpcStatusDataController.StatusE.IsPlayerAndAlive);

        if (playersList == null || playersList.Count <= 0)
        {
			Debug.Log("BossShootAttack: player list is null");
            action();
            return;
        }

        NpcBase randomPlayer = playersList[UnityEngine.Random.Range(0, playersList.Count)];

        RaycastHit hitInfo = RaycastHelper.RaycastPing(transform.position, randomPlayer.GetReyCastPosition(), 5632);

		PointToTarget(randomPlayer);

		if (hitInfo.transform == null)
		{
			action();
			return;
		}

		PinoklEmitter emitterInst = UnityEngine.Object.Instantiate(NpcCompsFarm.Instance.BulltetCollisionEmmiter);

        AudioController.Instance.PlayAudio(AudioController.Instance.S_MACHINE_GUN, AudioController.ChannelTypeE.Effects,
			false,
			false);

		emitterInst.gameObject.SetActive(true);
		emitterInst.transform.position = hitInfo.point;
		GOManager.SetZ(emitterInst.gameObject, -0.001f);
		emitterInst.PlayEmitter();
		UobjBlockTable table = hitInfo.transform.parent.GetComponent<UobjBlockTable>();

		if (table != null)
		{
			table.DecreaseDur();
		}
		else
		{
			foreach (NpcBase othPlayer in NpcController.GetAllPlayersList())
			{
				if (NpcController.GetNpcInstanceId(othPlayer) == hitInfo.transform.gameObject.GetInstanceID())
				{
					NpcController.KillNpc(othPlayer);
					othPlayer.StartBloodSmashEmmiter();
					emitterInst.PlayEmitter();
				}
			}
		}

		action();
	}

	/// <summary>
	/// Marks the NPC arrested and clears its alert and call flags and its animator hooks. The NPC
	/// counter goes down by one only while AffectedOnCounter is set, and that flag is then cleared,
	/// so repeat arrests do not count twice.
	/// </summary>
	private void ArrestNpcProcess(NpcBase npc)
	{
		if(npc == null)
		{
			return;
		}

		npc.StatusData.IsHandcuffs = false;
		npc.StatusData.IsAlerted = false;
		npc.StatusData.IsArrested = true;
		npc.StatusData.IsCallingCops = false;
		npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = null;
		npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = null;
		if (npc.ParamsData.GetAffectedOnCounter())
		{
			NpcController.ChangeNpcCounter(-1);
			npc.ParamsData.SetAffectedOnCounter(false);
		}
	}

	/// <summary>
	/// Stops the current chain and tree and points at the NPC. After 5 to 9 timer units
	/// CheckIfStopPointing decides whether to go back to normal behaviour.
	/// </summary>
	public void StartPointingTask(NpcBase npc)
	{
		Npc.AddLog("StartPointingTask");

		StopAllChains();
		PointToTarget(npc);
		BehaviourController.StopBehavior(Npc.BaseAiComp.BehaviourTree);

		Npc.LaunchAnimation(NpcBase.AnimationTypeE.PointFinger);
		Npc.AddTimer(UnityEngine.Random.Range(5, 10), CheckIfStopPointing, false);
	}

	/// <summary>
	/// Ignored for NPCs that cannot be stunned or are already stunned. Any carried body is dropped
	/// before the Dying animation plays. time becomes the stun timer, and the Stun effect is added
	/// only once.
	/// </summary>
	public void StoonNpc(int time)
	{
		if (!Npc.StatusData.IsStunable || Npc.StatusData.IsStuned)
		{
			return;
		}

		Npc.AddLog("Stun");
		NpcController.ChangeSuspicionVal(Npc, -10);

		StopAllChains();
		Npc.StunNpc();

		//if opponent carried body - drop body
		DropCarriedBody();

		Npc.LaunchAnimation(NpcBase.AnimationTypeE.Dying);

		if (Npc.StatusData.IsPlayer)
		{
			GameController.Instance.ActivateRedFlash();
			UObjectsController.ShowHideBodyTraps(false);
		}

		BehaviourController.StopBehavior(Npc.BaseAiComp.BehaviourTree);

		Npc.StatusData.StunTimer = time;

		StatusEffectController.AddUnique(Npc, StatusEffectData.EffectTidE.Stun);
	}

	public void LaunchDefaultAnimation()
	{
		// Static NPCs and players keep their current animation.
		if (!Npc.StatusData.IsStatic && !Npc.StatusData.IsPlayer)
		{
			Npc.LaunchAnimation(NpcBase.AnimationTypeE.Dance);
		}
	}

	/// <summary>
	/// выводим нпс из игры (спящим спрятан, атаковался и убежал прятаться, потом домой ушел)
	/// очищаем все сущности и корирование действий для перерождения
	/// </summary>
	public void StopAllChains(bool releaseTarget = true)
	{
		// TaskManager, both animator hooks and all timers are cleared, so no earlier callback can
		// run into the new behaviour. Movement speed goes to 0. Pass false to keep the current
		// target reserved.
		Npc.AddLog("StopAllChains");

		TaskManager.Clean();

		Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = null;
		Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = null;
		Npc.DeleteTimers();

		if (releaseTarget)
		{
			TargetController.ReleaseTarget(Npc, Npc.GetCurrentTarget());
		}
		Npc.GetNpcCompsData().AiPathScript.Speed = 0;
	}

	/// <summary>
	/// Выводим из спящего состояния НПС 
	/// </summary>
	public void ComeOut()
	{
		Npc.AddLog("ComeOut");

		// Same cleanup as StopAllChains, except that movement speed is left alone and the NPC is
		// given a random new target.
		TaskManager.Clean();

		Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = null;
		Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = null;
		Npc.DeleteTimers();

		TargetController.ReleaseTarget(Npc, Npc.GetCurrentTarget());
		NpcController.SetNpcRandomTarget(Npc);
	}

	/// <summary>
	/// очищаем все сущности и корирование действий для удаления НПС
	/// </summary>
	public virtual void Destruct()
	{
		if (BehaviourTree != null)
		{
			BehaviourController.StopBehavior(BehaviourTree);
		}

		if (Npc != null && Npc.StatusData != null && Npc.StatusData.SpotedBodyList != null)
		{
			Npc.StatusData.SpotedBodyList = null;
		}

		if (TaskManager != null)
		{
			TaskManager.Clean();
			TaskManager.Destruct();
		}
		TaskManager = null;
		MessageAnim = null;
		Npc = null;
	}

	public void AddSpotedBody(NpcBase body)
	{
		Npc.StatusData.SpotedBodyList.Add(body);
	}

	/// <summary>
	/// Nudges the body by a random -5 to 4 units on each axis (the int Range excludes 5) over half
	/// a second. Static bodies and accident victims do not move.
	/// </summary>
	public void MoveBody()
	{
		if (Npc.StatusData.IsStatic || Npc.StatusData.KilledWithAccident)
		{
			return;
		}

		int speed = 5;

		Vector3 shift = new Vector3(UnityEngine.Random.Range(-speed, speed), UnityEngine.Random.Range(-speed, speed), 0);

		Vector3 destTarget = Npc.GetNpcCompsData().Clip.transform.position + shift;

		HOTween.To(Npc.GetNpcCompsData().Clip.transform, .5f,
				   new TweenParms().Prop("position", destTarget).Ease(EaseType.EaseInExpo));
	}

	public void DescendCarriedBodyAnimation()
	{
		if (Npc.StatusData.CarriedBody != null)
		{
			Npc.StatusData.CarriedBody.LaunchAnimation(NpcBase.AnimationTypeE.LowerBody);
		}
	}

	/// <summary>
	/// эмулирует побег НПС от игрока
	/// </summary>
	/// <param name="act"></param>
	public void ShiftFinalPosition(Action<NpcBaseAi> act)
	{
		if (Npc.StatusData.IsStatic || Npc.StatusData.KilledWithAccident)
		{
			return;
		}

		Npc.LaunchAnimation(NpcBase.AnimationTypeE.Walk);
		float currentShiftPos = 10;
		if (Npc.StatusData.IsFlipped)
		{
			currentShiftPos = -10;
		}

		Vector3 shift = new Vector3(currentShiftPos, 0, 0);

		Vector3 destTarget = Npc.GetNpcCompsData().Clip.transform.position + shift;

		HOTween.To(Npc.GetNpcCompsData().Clip.transform, .6f,
				   new TweenParms().Prop("position", destTarget).Ease(EaseType.Linear).OnComplete(delegate
				   {
					   if (act != null)
					   {
						   act(this);
					   }
				   }));
	}

	/// <summary>
	/// выбрать себя копом
	/// </summary>
	public void ChangeCopCurrTargetToSelf()
	{
		NpcController.Instance.ChangeCopCurrTarget(Npc);
	}

	/// <summary>
	/// Locks control for the squeeze animation. The NPC jumps to position at the event frame, and
	/// act runs before control comes back at the end.
	/// </summary>
	public void SqueezeToPoint(Vector2 position, Action act, Action triggerAction = null)
	{
		Npc.StatusData.CanBeControlled = false;
		Npc.LaunchAnimation(NpcBase.AnimationTypeE.Squeeze);

		Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip clip, int frame)
		{
			Npc.GetNpcCompsData().Clip.transform.position = position;
			if (triggerAction != null)
				triggerAction();
		};

		Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip clip)
		{
			if (act != null)
				act();
			Npc.StatusData.CanBeControlled = true;
		};
	}

	/// <summary>
	/// Static NPCs are hidden at once; others play Dying first.
	/// </summary>
	public void FallAndHideBody()
	{
		if (Npc.StatusData.IsStatic)
		{
			HideBody();
		}
		else
		{
			Npc.LaunchAnimation(NpcBase.AnimationTypeE.Dying);
			Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip clip)
			{
				HideBody();
			};
		}
	}

	/// <summary>
	/// Deactivates the whole face object, after marking any carried body as covered.
	/// </summary>
	public void HideBody()
	{
		NpcController.SetCollidersActive(Npc, false);
		if (Npc.StatusData.CarriedBody != null)
		{
			Npc.StatusData.CarriedBody.StatusData.IsCovered = true;
		}
		Npc.Face.gameObject.SetActive(false);
	}

	#region GENERATE_TRAP

	/// <summary>
	/// generate invisible trap
	/// </summary>
	public void GenerateTrap()
	{
		// Places a spawner at the NPC's position and stores it in
		// GameController.invisibleItemSpawner, replacing any earlier reference there.
		GameController.Instance.invisibleItemSpawner = UObjectsController.CreateUObj(
			Npc.GetNpcCompsData().Clip.transform.position, Npc, "ItemSpawner",
			UObjectBase.ObjectAiTypeE.ItemSpawner, ItemTemplate.ItemTidE.no, ItemTemplate.ItemTidE.Baton, null, false, 0f, null, "InvisibleItemSpawner");
	}

    /// <summary>
    /// generate invisible trap with custom Item Tid
    /// </summary>
    public void GenerateInvisibleItemSpawner(ItemTemplate.ItemTidE tid)
    {
        // Same as GenerateTrap, but for any item tid and with its own object name.
        GameController.Instance.invisibleItemSpawner = UObjectsController.CreateUObj(
            Npc.GetNpcCompsData().Clip.transform.position, Npc, "InvisibleItemSpawner",
            UObjectBase.ObjectAiTypeE.ItemSpawner, ItemTemplate.ItemTidE.no, tid, null, false, 0f, null, "InvisibleItemSpawner");
    }

    /// <summary>
    /// remove invisible trap
    /// </summary>
    public void RemoveInvisibleItemSpawner()
    {
        if (GameController.Instance.invisibleItemSpawner != null)
        {
            UObjectsController.DestructUObject(GameController.Instance.invisibleItemSpawner);
        }
    }

	/// <summary>
	/// дропнуть один предмет
	/// </summary>
	public void DropItemSpawner(ItemTemplate.ItemTidE tid)
	{
		// Drops the item at a random offset of -10 to 9 units on each axis around the NPC.
		UObjectsController.CreateUObj(
			new Vector2(
				Npc.GetNpcCompsData().Clip.transform.position.x + UnityEngine.Random.Range(-10, 10),
				Npc.GetNpcCompsData().Clip.transform.position.y + UnityEngine.Random.Range(-10, 10)),
			Npc, "ItemSpawnerTemplate",
			UObjectBase.ObjectAiTypeE.DroppedItem, ItemTemplate.ItemTidE.no, tid, null, true, 0f, null, "DropItemSpawner");
	}

	/// <summary>
	/// дропнуть один предмет
	/// </summary>
	public void DropItemSpawner(ItemTemplate itemTemp)
	{
		if (itemTemp == null)
		{
			return;
		}
		UObjectsController.CreateUObj(
			new Vector2(Npc.GetNpcCompsData().Clip.transform.position.x + UnityEngine.Random.Range(-10, 10),
				Npc.GetNpcCompsData().Clip.transform.position.y + UnityEngine.Random.Range(-10, 10)),
			Npc, "ItemSpawnerTemplate",
			UObjectBase.ObjectAiTypeE.DroppedItem, ItemTemplate.ItemTidE.no, itemTemp.GetItemTid(), itemTemp, true, 0f, null, "DropItemSpawner");
	}

	#endregion

	public bool IsMerchant()
	{
		return Npc.StatusData.IsMerchant;
	}

	/// <summary>
	/// вызвать полицию
	/// </summary>
	public void CallCopsSlave()
	{
		// Requests one police vehicle carrying one cop, the same way CallCopAct does when no cop
		// is present.
		List<NpcAiController.NpcAiTypeE> tList = new List<NpcAiController.NpcAiTypeE>();
		tList.AddRange(Enumerable.Repeat(NpcAiController.NpcAiTypeE.Cop, 1));

		NpcVehicleBaseAi nvb = NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.Police,
		tList, string.Empty);

		if (nvb != null)
		{
			nvb.SetDriveOutCondition(NpcVehicleBaseAi.DriveOutConditionE.OnAllSpawnedNpcNull, 0);
		}
	}

	public void PickBodySlave(int targetNpcId)
	{
		// Parents this NPC's face under the clip of the NPC with the given id; unknown ids are
		// ignored.
		NpcBase targetNpc = NpcController.GetNpcByNpcId(targetNpcId);

		if(targetNpc == null)
		{
			return;
		}

		GOManager.SetParent(Npc.Face.gameObject, targetNpc.GetNpcCompsData().Clip.gameObject);
	}

}
