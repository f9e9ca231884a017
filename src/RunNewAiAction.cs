/*
 * Runs one configured action on every NPC AI component in a shared list and reports Success once
 * that action has signalled completion. OnAwake reads the list from the tree variable named by
 * NpcCacheVar and caches the NpcBaseAi on the task's own game object as the caster. OnStart clears
 * the completion flag and runs the action for every entry, and OnUpdate returns Running until the
 * flag is set. Most actions set the flag at once, while animated ones set it from a callback. One
 * flag serves the whole list, so the first completion from any NPC ends the task.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Npc;
using BehaviorDesigner.Runtime.Tasks;
using Assets.Runtime.Variables;
using Assets.Scripts.Char;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Item;
using Assets.Scripts.SceneObjects;
using UnityEngine;

[TaskCategory("NpcAi")]
public class RunNewAiAction : Conditional
{

    /// <summary>
    /// The trailing numbers are the implicit ordinals 0 to 50, so inserting or reordering a member
    /// renumbers every later one, and any value stored by number would then pick a different
    /// action.
    /// </summary>
    public enum ActionE
    {
        CallCops, // 0
        CalmDown, // 1
        CoverBody, // 2
        GoToCurrNode, // 3
        SearchNearbyBodies, // 4
        LaunchIteratedBodySearch, // 5
        ArrestAttack, // 6
        PrepareForArrest, // 7
        PickBody, // 8
        PlayPickedBodyAnimation, // 9
        DriveAwayCop, // 10
        LaunchWinGameStar, // 11
        FlipBody, // 12
        DropCarriedBody, // 13
        ChangeCopTargetToPlayer, // 14
        StunNpc, // 15
        TargetSelfToNextBody, // 16
        GenerateInvisibleItemSpawner, // 17
        RemoveInvisibleItemSpawner, // 18
        HideNpc, // 19
        GenerateTrap, // 20
        LaunchIteratedSuspSearch, // 21
        KillNpc, // 22
        TeleportNpc, // 23
        UpdateSpecEffect, // 24
        FlipBodyRight, // 25
        FlipBodyLeft, // 26
        StopNpcLogic, // 27
        DriveAwayNpc, // 28
        DestructNpc, // 29
        StopNpcChains, // 30
        ChangeCoptargetToCache, // 31
        PointToKiller, // 32
        AddEscapePoints, // 33
        HideWinStar, // 34
        OpenPortal, // 35
        LayDownBody, // 36
        KillNpcWithSplash, // 37
        ShowFace, // 38
        HideFace, // 39
        ShowDogFlare, // 40
        SpawnDrugsConveyer, // 41
        TakeHostageNpc, // 42
        SelectShotgunTarget, // 43
        ClearShotgunTarget, // 44
        BossShoot, // 45
        BossGrenade, // 46
        AddEscapeFromCop, // 47
        KillBossCop, // 48
        KillWithMashineGun, // 49
        HideOnlyFaceWithoutCollider, // 50
    }

    /// <summary>
    /// Chooses the single branch of ProcessNpc that runs for each NPC in the list.
    /// </summary>
    public ActionE act;

    /// <summary>
    /// Name of the tree variable holding the NPC list. If the lookup gives null, the list stays
    /// empty, nothing sets the completion flag, and the task stays Running.
    /// </summary>
    public string NpcCacheVar = "NpcBaseScript";

    /// <summary>
    /// Starts empty so that ProcessList can iterate even when the shared variable is null.
    /// </summary>
    private List<NpcBaseAi> _aiCompList = new List<NpcBaseAi>();
    /// <summary>
    /// Completion flag, set either in the same call or later from an action's callback. OnUpdate
    /// turns it into Success.
    /// </summary>
    private bool _actIsCompleted;
    private SharedNpcBaseAi _sharedAiComp;
    /// <summary>
    /// The caster. Only PickBody and LayDownBody use it, acting from the caster rather than from
    /// the listed NPC.
    /// </summary>
    private NpcBaseAi _sourceNpcComp;
	
	public override void OnAwake()
	{
	    // Taken from the task's own game object, so it can be null when that object has no
	    // NpcBaseAi. The PickBody and LayDownBody branches check for this.
	    _sourceNpcComp = gameObject.GetComponent<NpcBaseAi>();
        _sharedAiComp = (SharedNpcBaseAi)Owner.GetVariable(NpcCacheVar);
        if (_sharedAiComp != null)
        {
            _aiCompList = _sharedAiComp.Value;
        }
	}

    private void ProcessList(List<NpcBaseAi> aiCompList)
    {
        foreach (NpcBaseAi aiComp in aiCompList)
        {
            ProcessNpc(aiComp);
        }
    }

    private void ProcessNpc(NpcBaseAi npcAi)
    {
        if (act == ActionE.CallCops)
        {
            // The act runs locally first, and then SendCallCopAct is sent for the same NPC through
            // its NpcSlaveController.
            npcAi.CallCopAct();
            _actIsCompleted = true;
            npcAi.Npc.NpcSlaveController.SendCallCopAct();
        } else if (act == ActionE.CalmDown)
        {
            npcAi.CalmDownAct();
            _actIsCompleted = true;
        } else if (act == ActionE.CoverBody)
        {
            // Completion waits for CoverBody's callback. If that callback never runs, the task
            // stays Running.
            npcAi.CoverBody(() =>
            {
                _actIsCompleted = true;
            });
        }
        else if (act == ActionE.GoToCurrNode)
        {
            // Completes only when GoToDynamicTarget invokes its callback, not when the move
            // starts.
            npcAi.Npc.GoToDynamicTarget(() =>
            {
                _actIsCompleted = true;
            }, false);
        }
        else if (act == ActionE.SearchNearbyBodies)
        {
            npcAi.SearchBody();
            _actIsCompleted = true;
        }
        else if (act == ActionE.LaunchIteratedBodySearch)
        {
            // Only turns on the CanSearchBodies flag. No search is started from here.
            npcAi.Npc.StatusData.CanSearchBodies = true;
            _actIsCompleted = true;
        }
        else if (act == ActionE.TargetSelfToNextBody)
        {
            npcAi.TargetSelfToNextBody();
            _actIsCompleted = true;
        }
        else if (act == ActionE.PrepareForArrest)
        {
            npcAi.PrepareForArrestNpcAct();
            _actIsCompleted = true;
        }
        else if (act == ActionE.LaunchWinGameStar)
        {
            // The win light plays once for every listed NPC, not once per task run.
            AlienFXLightsController.Instance.PlayWinLight();
            npcAi.Npc.ActivateWinStar(true);
            _actIsCompleted = true;
        }
        else if (act == ActionE.HideWinStar)
        {
            npcAi.Npc.ActivateWinStar(false);
            _actIsCompleted = true;
        }
        else if (act == ActionE.ArrestAttack)
        {
            // ArrestAttack, BossShoot and BossGrenade all end the task from their callbacks, so
            // the task keeps running while these actions play out.
            npcAi.ArrestAttack(() =>
            {
                _actIsCompleted = true;
            });
        }
        else if (act == ActionE.BossShoot)
        {
            npcAi.BossShootAttack(() =>
            {
                _actIsCompleted = true;
            });
        }
        else if (act == ActionE.BossGrenade)
        {
            npcAi.BossThrowGrenade(() =>
            {
                _actIsCompleted = true;
            });
        }
        else if (act == ActionE.ChangeCoptargetToCache)
        {
            // Despite the enum member's name, this calls ChangeCopCurrTargetToSelf on each listed
            // NPC.
            npcAi.ChangeCopCurrTargetToSelf();
            _actIsCompleted = true;
        }
        else if (act == ActionE.ChangeCopTargetToPlayer)
        {
            // npcAi is ignored here, and the same player target is set once for every list entry.
            NpcController.Instance.ChangeCopCurrTarget(NpcController.GetPlayer(GameController.GetPlayerId()));
            _actIsCompleted = true;
        }
        else if (act == ActionE.LaunchIteratedSuspSearch || act == ActionE.OpenPortal)
        {
            _actIsCompleted = true;
        }
        else if (act == ActionE.KillBossCop)
        {
            // Marks the NPC killable before calling Kill, while KillNpc below calls Kill without
            // touching IsKillable. Both set KilledWithAccident after the kill.
            npcAi.Npc.StatusData.IsKillable = true;
            npcAi.Npc.Kill();
            npcAi.Npc.StatusData.KilledWithAccident = true;
            _actIsCompleted = true;
        }
        else if (act == ActionE.PickBody)
        {
            // A missing caster or a caster targeting itself still completes the task, with a log
            // line, so the tree does not wait forever.
            if (_sourceNpcComp == null)
            {
                _actIsCompleted = true;
                Debug.Log("Warning: Can't find caster npc component");
            } else if (_sourceNpcComp == npcAi)
            {
                _actIsCompleted = true;
                Debug.Log("Warning: Can't preform PickBody to self");
            }
            else
            {
                // The caster picks up the listed NPC's body, and the task ends when that pickup's
                // callback fires.
                _sourceNpcComp.PickBodyAct(() =>
                {
                    _actIsCompleted = true;
                }, npcAi.Npc);
                // Sent right after the pickup starts, without waiting for its callback, and
                // carries the listed NPC's id.
                _sourceNpcComp.Npc.NpcSlaveController.SendPickBodyAct(npcAi.Npc.npcId);
            }
        }
        else if (act == ActionE.LayDownBody)
        {
            if (_sourceNpcComp == null)
            {
                _actIsCompleted = true;
                Debug.Log("Warning: Can't find caster npc component");
            }
            else if (_sourceNpcComp == npcAi)
            {
                _actIsCompleted = true;
                Debug.Log("Warning: Can't preform PickBody to self");
            }
            else
            {
                // Here npcAi is used only for the self check. The lay-down call goes to the caster
                // and ends the task through its callback.
                _sourceNpcComp.LieDownBodyAndRestoreSpeed(() =>
                {
                    _actIsCompleted = true;
                });
            }
        }
        else if (act == ActionE.PlayPickedBodyAnimation)
        {
            npcAi.PlayArrestTargetAnimationAct();
            _actIsCompleted = true;
        }
        else if (act == ActionE.DriveAwayCop)
        {
            npcAi.DriveAwayInCarAct();
            _actIsCompleted = true;
        }
        else if (act == ActionE.DriveAwayNpc)
        {
            _actIsCompleted = true;
        }
        else if (act == ActionE.DropCarriedBody)
        {
            npcAi.DropCarriedBody();
            _actIsCompleted = true;
        }
        else if (act == ActionE.StunNpc)
        {
            npcAi.StoonNpc(200);
            _actIsCompleted = true;
        }
        else if (act == ActionE.FlipBody)
        {
            // Rotates 180 degrees about Z relative to the current pose, so running it twice
            // restores the original orientation.
            npcAi.Npc.GetNpcCompsData().Clip.transform.Rotate(0, 0, 180);
            _actIsCompleted = true;
        } else if (act == ActionE.FlipBodyRight)
        {
            // Unlike FlipBody, FlipBodyRight and FlipBodyLeft set absolute Z angles of 0 and 180
            // and also pass the direction to NpcSlaveController.
            npcAi.Npc.GetNpcCompsData().Clip.transform.localEulerAngles = new Vector3(0, 0, 0);
            npcAi.Npc.NpcSlaveController.FlipBody("right");
            _actIsCompleted = true;
        }
        else if (act == ActionE.FlipBodyLeft)
        {
            npcAi.Npc.GetNpcCompsData().Clip.transform.localEulerAngles = new Vector3(0, 0, 180);
            npcAi.Npc.NpcSlaveController.FlipBody("left");
            _actIsCompleted = true;
        }
        else if (act == ActionE.GenerateInvisibleItemSpawner)
        {
            _actIsCompleted = true;
        } else if (act == ActionE.RemoveInvisibleItemSpawner)
        {
            npcAi.RemoveInvisibleItemSpawner();
            _actIsCompleted = true;
        } else if (act == ActionE.HideNpc)
        {
            // Disables the colliders and deactivates the Clip object. ShowFace later reactivates
            // Clip but does not turn the colliders back on.
            NpcController.SetCollidersActive(npcAi.Npc, false);
            npcAi.Npc.GetNpcCompsData().Clip.SetActive(false);
            _actIsCompleted = true;
        }
        else if (act == ActionE.GenerateTrap)
        {
            npcAi.GenerateTrap();
            _actIsCompleted = true;
        } else if (act == ActionE.KillNpc)
        {
            npcAi.Npc.Kill();
            npcAi.Npc.StatusData.KilledWithAccident = true;
            _actIsCompleted = true;
        }
        else if (act == ActionE.PointToKiller)
        {
            // Logs the PoliceArrestNpc value on the NPC before pointing at it.
            npcAi.Npc.AddLog(string.Empty + GameController.Instance.PoliceArrestNpc);
            npcAi.PointToTarget(GameController.Instance.PoliceArrestNpc);
            _actIsCompleted = true;
        }
        else if (act == ActionE.TeleportNpc)
        {
            NpcController.TeleportNpc(npcAi);
            _actIsCompleted = true;
        }
        else if (act == ActionE.UpdateSpecEffect)
        {
            npcAi.Npc.UpdateSpecEffect();
            _actIsCompleted = true;
        }
        else if (act == ActionE.StopNpcLogic)
        {
            npcAi.Npc.AddLog("ActionE.StopNpcLogic");
            // Does the same as StopNpcChains and also stops the NPC's behaviour tree. Both
            // branches write the same "StopNpcLogic" log text.
            npcAi.StopAllChains(true);
            BehaviourController.StopBehavior(npcAi.BehaviourTree);
            _actIsCompleted = true;
        }
        else if (act == ActionE.DestructNpc)
        {
            NpcController.DestructNpc(npcAi.Npc);
            _actIsCompleted = true;
        }
        else if (act == ActionE.StopNpcChains)
        {
            npcAi.Npc.AddLog("ActionE.StopNpcLogic");
            npcAi.StopAllChains(true);
            _actIsCompleted = true;
        }
        else if (act == ActionE.AddEscapePoints)
        {
            // AddEscapePoints scores a fixed 100 with no NPC. AddEscapeFromCop and
            // KillWithMashineGun both score 200 with the NPC and make the same call, with nothing
            // else happening here.
            GameController.Instance.AddScoreEscape(100, Lang.Transl("obstruction of justice"), null);
            _actIsCompleted = true;
        } 
        else if (act == ActionE.AddEscapeFromCop)
        {
            GameController.Instance.AddScoreEscape(200, Lang.Transl("Escape"), npcAi.Npc);
            _actIsCompleted = true;
        }
        else if (act == ActionE.KillWithMashineGun)
        {
            GameController.Instance.AddScoreEscape(200, Lang.Transl("Escape"), npcAi.Npc);
            _actIsCompleted = true;
        }
        else if (act == ActionE.KillNpcWithSplash)
        {
            // Scores 50, kills the NPC through NpcController, and then shows the blood trace and
            // hides the body.
            GameController.Instance.AddScore(50, "Grrrr", null);
            NpcController.KillNpc(npcAi.Npc);
            npcAi.Npc.ShowHorizontalRoadBloodTraceAndHideBody();
            _actIsCompleted = true;
        }
        else if (act == ActionE.ShowDogFlare)
        {
            npcAi.Npc.ShowDogFlare();
            _actIsCompleted = true;
        }
        else if (act == ActionE.SpawnDrugsConveyer)
        {
            // Finds the conveyer nearest to this NPC and spawns drugs there. The task completes
            // whether or not any conveyer exists.
            List<UObjectBase> uObjList = UObjectsController.GetUObjListFromListByType(UObjectBase.ObjectAiTypeE.Conveyer);
            if (uObjList.Count > 0)
            {
                List<UObjConveyerAi> uObjAiList = uObjList.ConvertAll((e) => { return e.Clip.GetComponent<UObjConveyerAi>(); });
                // The search starts from the first conveyer, and the strict greater-than keeps the
                // earlier one on ties. For example, distances 5, 3, 3 choose index 1.
                UObjConveyerAi closestUObjComp = uObjAiList.FirstOrDefault();
                for (int i = 0; i < uObjAiList.Count; i++)
                {
                    if (Vector3.Distance(closestUObjComp.GetRaycastPosition(), npcAi.Npc.GetPostion()) > Vector3.Distance(uObjAiList[i].GetRaycastPosition(), npcAi.Npc.GetPostion()))
                    {
                        closestUObjComp = uObjAiList[i];
                    }
                }
                if (closestUObjComp != null)
                {
                    closestUObjComp.SpawnDrugs();
                }
            }
            // Runs for each listed NPC, so several NPCs can trigger several spawns in one run.
            _actIsCompleted = true;
        }
        else if (act == ActionE.ShowFace)
        {
            // ShowFace and HideFace toggle both the face renderer and the Clip object.
            // HideOnlyFaceWithoutCollider toggles only the renderer and leaves Clip active.
            npcAi.Npc.Face.GetComponent<Renderer>().enabled = true;
            npcAi.Npc.GetNpcCompsData().Clip.SetActive(true);
            _actIsCompleted = true;
        }
        else if (act == ActionE.HideFace)
        {
            npcAi.Npc.Face.GetComponent<Renderer>().enabled = false;
            npcAi.Npc.GetNpcCompsData().Clip.SetActive(false);
            _actIsCompleted = true;
        } else if (act == ActionE.HideOnlyFaceWithoutCollider)
        {
            npcAi.Npc.Face.GetComponent<Renderer>().enabled = false;
            _actIsCompleted = true;
        }
        else if (act == ActionE.TakeHostageNpc)
        {
            Debug.Log("take hostage npc = " + npcAi.ChaseTargetCacheData.TargetNpc);
            // The hostage is the NPC whose id is cached in ChaseTargetCacheData.TargetNpc.
            NpcBase TargetNpc = NpcController.GetNpcByNpcId(npcAi.ChaseTargetCacheData.TargetNpc);
            npcAi.TakeAndholdHostage(TargetNpc);
            _actIsCompleted = true;
        }
        else if (act == ActionE.SelectShotgunTarget)
        {
            // Checks each link of the chain from player to CharLogic. The listed NPC becomes the
            // shotgun target only if the player's inventory reports a bullet available.
            NpcBase player = NpcController.GetPlayer(GameController.GetPlayerId());
            if (player != null && player.GetNpcCompsData() != null && player.GetNpcCompsData().Clip != null && player.GetNpcCompsData().Clip.GetComponent<CharLogic>() != null)
            {
                var needBullets = player.GetInventory().AvailableItem(ItemTemplate.ItemTidE.Bullet);
                if (needBullets)
                {
                    NpcController.GetPlayer(GameController.GetPlayerId()).GetNpcCompsData().Clip.GetComponent<CharLogic>().AddShotGunTarget(npcAi.Npc);
                }
                
            }
            // Completes even when the player or CharLogic is missing or no bullet is available.
            _actIsCompleted = true;
        }
        else if (act == ActionE.ClearShotgunTarget)
        {
            // npcAi is ignored, so the target is cleared once for every list entry.
            NpcBase player = NpcController.GetPlayer(GameController.GetPlayerId());
            if (player != null && player.GetNpcCompsData() != null && player.GetNpcCompsData().Clip != null && player.GetNpcCompsData().Clip.GetComponent<CharLogic>() != null)
            {
                NpcController.GetPlayer(GameController.GetPlayerId()).GetNpcCompsData().Clip.GetComponent<CharLogic>().RemoveShotGunTarget();
            }
            _actIsCompleted = true;
        }
	}

    /// <summary>
    /// Every action starts here in one pass. Callback-based actions may finish on a later frame,
    /// which is why the flag is cleared before the loop and not after it.
    /// </summary>
    public override void OnStart()
    {
        _actIsCompleted = false;

        ProcessList(_aiCompList);
    }

    /// <summary>
    /// Never returns Failure. Each action either completes the task or leaves it Running.
    /// </summary>
    public override TaskStatus OnUpdate()
	{
	    if (_actIsCompleted)
	    {
	        return TaskStatus.Success;
	    }
        return TaskStatus.Running;
	}
}
