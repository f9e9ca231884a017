/*
 * Forwards create, process or reset requests for a trigger listener, identified by triggerType and
 * triggerValue, to TriggerController once for every NPC in the shared list. Each OnUpdate runs the
 * whole list and returns Success or Failure right away, never Running. Success needs a non-empty
 * list and every NPC call to succeed.
 */
using System.Collections.Generic;
using Assets.Runtime.Variables;
using Assets.Scripts.Controllers.Game.TriggerController;
using Assets.Scripts.Npc;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("NpcAi")]
public class RunTriggerListener : Conditional
{

    public enum TaskE
    {
        CreateTriggerListener, //0
        ProcessTriggerListener, //1
        ResetTriggerListener  //2
    }

    public TaskE RunTask;
    public string triggerType;
    public string triggerValue;
    public int needCount;
    public int processValue;
    public TriggerActions.TrigerActionType onCompleteAction;
    /// <summary>
    /// delay, needCount and onCompleteAction are used only when creating a listener.
    /// </summary>
    public int delay;

    public string NpcCacheVar = "NpcBaseScript";

    private SharedNpcBaseAi _sharedAiComp;
    private List<NpcBaseAi> _aiCompList;

    public override void OnStart()
    {
        // The list is read on every start rather than once in OnAwake.
        _sharedAiComp = (SharedNpcBaseAi)Owner.GetVariable(NpcCacheVar);
        _aiCompList = _sharedAiComp.Value;
    }

    private TaskStatus ProcessList(List<NpcBaseAi> aiCompList)
    {
        // An empty list counts as Failure, not as nothing to do.
        if (aiCompList.Count <= 0)
        {
            return TaskStatus.Failure;
        } 

        TaskStatus result = TaskStatus.Success;
        foreach (NpcBaseAi aiComp in aiCompList)
        {
            // Does not stop at the first failure, so every NPC is still processed.
            if (ProcessNpc(aiComp) == TaskStatus.Failure)
            {
                result = TaskStatus.Failure;
            }
        }
        return result;
    }

    private TaskStatus ProcessNpc(NpcBaseAi npcAi)
    {
        TaskStatus processStatus = TaskStatus.Success;

        switch (RunTask)
        {
            case TaskE.CreateTriggerListener:
                // Creates one listener for each listed NPC. The first argument is always an empty
                // string.
                TriggerController.Instance.CreateTriggerListener(string.Empty, triggerType, triggerValue, needCount, onCompleteAction, delay);
                break;
            case TaskE.ProcessTriggerListener:
                // The only case that can fail, which happens when ProcessTriggerListener returns
                // false.
                bool triggerFound = TriggerController.Instance.ProcessTriggerListener(triggerType, triggerValue, processValue);
                if (!triggerFound)
                {
                    processStatus = TaskStatus.Failure;
                }
                break;
            case TaskE.ResetTriggerListener:
                TriggerController.Instance.ResetTriggerListener(triggerType, triggerValue);
                break;
        }
        return processStatus;
    }

    public override TaskStatus OnUpdate()
    {
        return ProcessList(_aiCompList);
    }
}
