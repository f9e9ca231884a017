/*
 * Behavior Designer task that starts one object move through CutsceneMovementController,
 * forwarding direction, duration, delay and HOTween ease and loop settings, and succeeds once
 * IsMoved is true.
 */
using Holoville.HOTween;

using BehaviorDesigner.Runtime.Tasks;

using Assets.Scripts.Cutscene.Controllers;

[TaskCategory("Cutscene")]
[TaskIcon("Assets/Library/BehaviourIcons/CutsceneMove.png")]
public class MoveCS : Conditional
{
    public string NodeName;
    public CutsceneMovementController.ObjectMoveDirection Direction;
    public EaseType Ease;
    public LoopType LoopType;

    public string MoveObj = "[Comment]";
    public float Duration = 1f;
    public float Delay = 1f;
    public int Loops = 1;

    private bool _actIsCompleted;

    public override void OnStart()
    {
        if (!_actIsCompleted)
        {
            // The "[Comment]" placeholder or an empty name is replaced by the node comment and
            // stored back in MoveObj.
            if (MoveObj == "[Comment]" || string.IsNullOrEmpty(MoveObj))
                MoveObj = NodeData.Comment;

            // NodeName is passed separately from the object name; with the defaults, Duration 1,
            // Delay 1 and Loops 1 are forwarded unchanged.
            CutsceneMovementController.MoveObject(
                MoveObj, 
                NodeName, 
                Direction, 
                Duration, 
                Delay, 
                Ease, 
                Loops, 
                LoopType);

            _actIsCompleted = true;
        }
    }

    public override TaskStatus OnUpdate()
    {
        return CutsceneMovementController.IsMoved ? TaskStatus.Success : TaskStatus.Running;
    }
}
