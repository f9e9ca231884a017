/*
 * Behavior Designer task that marks the cutscene finished and loads the named level once, then
 * succeeds when CutsceneController.IsFinished is true.
 */
using UnityEngine;

using BehaviorDesigner.Runtime.Tasks;

using Assets.Scripts.Cutscene;

[TaskCategory("Cutscene")]
[TaskIcon("Assets/Library/BehaviourIcons/CutsceneExit.png")]
public class LoadLevel : Conditional
{
    public string LevelName = string.Empty;

    private bool _actIsCompleted;

    public override void OnStart()
    {
        if (!_actIsCompleted)
        {
            // With an empty LevelName nothing is called, yet the task is still marked done and
            // waits on IsFinished.
            if (!string.IsNullOrEmpty(LevelName))
            {
                CutsceneController.CutsceneFinished();
                Application.LoadLevel(LevelName);
            }

            _actIsCompleted = true;
        }
    }

    public override TaskStatus OnUpdate()
    {
        return CutsceneController.IsFinished ? TaskStatus.Success : TaskStatus.Running;
    }
}
