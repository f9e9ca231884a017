/*
 * Behavior-tree conditional that sets whether the player can control, through
 * NpcController.CanPlayerControll, and then succeeds.
 */
using Assets.Scripts.Npc;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using NpcController = Assets.Scripts.Controllers.Npc.NpcController;

[TaskCategory("NpcAi")]
public class SwitchPlayerControll : Conditional
{
    public bool CanControll;
    private bool _actIsCompleted;
    private bool _isConditionSetted;
    private bool _interruptTask;

    public override void OnStart()
    {
        _interruptTask = false;
        // The call runs on the first start and again after each Success from OnUpdate, which
        // clears _isConditionSetted; two starts with no update between them make the call once.
        if (!_isConditionSetted)
        {
            _actIsCompleted = true;
            NpcController.CanPlayerControll(this.CanControll);
        }
        _isConditionSetted = true;
    }

    public override TaskStatus OnUpdate()
    {
        if (_actIsCompleted && !_interruptTask)
        {
            _isConditionSetted = false;
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
