/*
 * Behavior Designer task that starts a cutscene pause of Time, 10 by default, only once and
 * succeeds once CutsceneController.IsPaused is true.
 */
using BehaviorDesigner.Runtime.Tasks;

using Assets.Scripts.Cutscene;

[TaskCategory("Cutscene")]
[TaskIcon("Assets/Library/BehaviourIcons/CutscenePause.png")]
public class PauseCS : Conditional
{
    public int Time = 10;

    private bool _actIsCompleted;

    public override void OnStart()
    {
        if (!_actIsCompleted)
        {
            CutsceneController.Pause(Time);
            _actIsCompleted = true;
        }
    }

    public override TaskStatus OnUpdate()
    {
        return CutsceneController.IsPaused ? TaskStatus.Success : TaskStatus.Running;
    }
}
