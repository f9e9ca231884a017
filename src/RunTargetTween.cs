/*
 * Starts a tween of the configured type through TargetTweenController at most once per task run
 * and reports the outcome in OnUpdate. _isConditionSetted marks a run in progress. OnUpdate clears
 * it, which lets the next OnStart reset the flag and start the tween again.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.TargetTween;
using Assets.Scripts.Npc;
using BehaviorDesigner.Runtime.Tasks;
using Assets.Runtime.Variables;

[TaskCategory("NpcAi")]
public class RunTargetTween : Conditional
{

    public TargetTweenController.TargetTweenTypeE targetTweenType;

    public string NpcCacheVar = "NpcBaseScript";

    private bool _actIsCompleted;
    private bool _isConditionSetted;
    private bool _interruptTask;
    private SharedNpcBaseAi _sharedAiComp;
    private List<NpcBaseAi> _aiCompList;
	
	public override void OnAwake()
	{
	    _sharedAiComp = (SharedNpcBaseAi)Owner.GetVariable(NpcCacheVar);
        // There is no null check here, unlike the action tasks, so the variable must exist and
        // hold a list.
        _aiCompList = _sharedAiComp.Value;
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
        // The tween type does not depend on the NPC, so only the first NPC of the list starts it.
        if (!_actIsCompleted)
        {
            TargetTweenController.Instance.StartTweenByType(targetTweenType);
        }
        _actIsCompleted = true;
    }

    public override void OnStart()
    {
        _interruptTask = false;
        // Clears a completion left over from the previous run, but only when OnUpdate has ended
        // that run.
        if (!_isConditionSetted && _actIsCompleted)
        {
            _actIsCompleted = false;
        }
        if (!_isConditionSetted)
        {
            ProcessList(_aiCompList);
            _isConditionSetted = true;
        }
    }

    public override TaskStatus OnUpdate()
	{
        if (_actIsCompleted && !_interruptTask)
        {
            // Clearing this lets the next OnStart process the list again.
            _isConditionSetted = false;
            return TaskStatus.Success;
        }
        // Anything other than completion counts as Failure, not Running; the next OnStart tries
        // again.
        _isConditionSetted = false;
        // An empty list never sets _actIsCompleted, so that case also ends here as Failure.
        return TaskStatus.Failure;
	}
}
