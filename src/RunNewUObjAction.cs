/*
 * Runs one teleport action for every NPC in the shared list, using the list of teleports to lock
 * from UObjectsController. Unlike the NPC action task, one of its actions can make the task fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.TargetTween;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Npc;
using BehaviorDesigner.Runtime.Tasks;
using Assets.Runtime.Variables;
using Assets.Scripts.SceneObjects;
using UnityEngine;

[TaskCategory("UObject")]
public class RunNewUObjAction : Conditional
{

    public enum ActionUobjE
    {
        SetClosableTeleportAsTarget = 1,
        LockFirstClosableTelport = 2,
        IsClosableTeleportCntZero = 3,
    }

    /// <summary>
    /// The default is LockFirstClosableTelport, and the values start at 1, not 0.
    /// </summary>
    public ActionUobjE act = ActionUobjE.LockFirstClosableTelport;

    public string NpcCacheVar = "NpcBaseScript";

    private List<NpcBaseAi> _aiCompList = new List<NpcBaseAi>();
    private bool _actIsCompleted;
    /// <summary>
    /// Only IsClosableTeleportCntZero sets this failure flag.
    /// </summary>
    private bool _actIsCompletedFailed;
    private SharedNpcBaseAi _sharedAiComp;
    private NpcBaseAi _sourceNpcComp;
	
	public override void OnAwake()
	{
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
        // Logs the remaining count on every NPC call.
        Debug.Log("UObjectsController.GetTeleportsToLockList().Count=" + UObjectsController.GetTeleportsToLockList().Count);
        if (act == ActionUobjE.SetClosableTeleportAsTarget)
        {
            // Targets the first teleport without removing it. With an empty list, the target is
            // left unchanged and the task still succeeds.
            UObjectBase uObj = UObjectsController.GetTeleportsToLockList().FirstOrDefault();
            if (uObj != null)
            {
                npcAi.Npc.SetDynamicTarget(uObj.Clip);
            }
            _actIsCompleted = true;

        }
        else if (act == ActionUobjE.LockFirstClosableTelport)
        {
           
            // Locks the head entry and removes it from the returned list, once for each listed
            // NPC.
            if (UObjectsController.GetTeleportsToLockList().Count > 0)
            {
                UObjectsController.GetTeleportsToLockList()[0].SetLocked(true);
                UObjectsController.GetTeleportsToLockList().RemoveAt(0);
            }
            _actIsCompleted = true;
        }
        else if (act == ActionUobjE.IsClosableTeleportCntZero)
        {

            // Success when no teleports remain to lock, Failure otherwise.
            if (UObjectsController.GetTeleportsToLockList().Count <= 0)
            {
                _actIsCompleted = true;
            }
            else
            {
                _actIsCompletedFailed = true;
            }
        }
	}

    public override void OnStart()
    {
        // Both flags are reset, so a failed check from an earlier run is not reported again.
        _actIsCompleted = false;
        _actIsCompletedFailed = false;

        ProcessList(_aiCompList);
    }

    public override TaskStatus OnUpdate()
	{
	    // Success is checked first, so if different NPC calls set both flags, the task reports
	    // Success.
	    if (_actIsCompleted)
	    {
	        return TaskStatus.Success;
	    }
        if (_actIsCompletedFailed)
        {
            return TaskStatus.Failure;
        }
        return TaskStatus.Running;
	}
}
