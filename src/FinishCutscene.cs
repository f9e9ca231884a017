/*
 * Behavior Designer task that asks CutsceneController to finish the cutscene once, on its first
 * start, and keeps reporting Running until CutsceneController.IsFinished becomes true.
 */
using BehaviorDesigner.Runtime.Tasks;

using Assets.Scripts.Cutscene;

[TaskCategory("Cutscene")]
public class FinishCutscene : Conditional
{
    private bool _actIsCompleted;

    public override void OnStart()
    {
        if (!_actIsCompleted)
        {
            CutsceneController.CutsceneFinished();
            _actIsCompleted = true;
        }
    }

    public override TaskStatus OnUpdate()
    {
        return CutsceneController.IsFinished ? TaskStatus.Success : TaskStatus.Running;
    }
}
