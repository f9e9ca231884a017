/*
 * Behavior Designer task that runs one overlay action, FadeIn by default, through
 * CutsceneOverlayController with in, stay and out frame timings, then succeeds once IsShowed is
 * true.
 */
using BehaviorDesigner.Runtime.Tasks;

using Assets.Scripts.Cutscene.Controllers;

[TaskCategory("Cutscene")]
[TaskIcon("Assets/Library/BehaviourIcons/CutsceneOverlay.png")]
public class OverlayCS : Conditional
{
    public CutsceneOverlayController.OverlayTypes Type;
    public CutsceneOverlayController.OverlayAction Action = CutsceneOverlayController.OverlayAction.FadeIn;
    public int InFrame = 30;
    public int Delay;
    public int Stay;
    public int FrameOut;

    private bool _actIsCompleted;

    public override void OnStart()
    {
        if (!_actIsCompleted)
        {
            // The guard flag stops a restart of this task instance from triggering the overlay
            // again.
            CutsceneOverlayController.OverlayScene(Type, Action, InFrame, Delay, Stay, FrameOut);
            _actIsCompleted = true;
            
        }
    }

    public override TaskStatus OnUpdate()
    {
        return CutsceneOverlayController.IsShowed ? TaskStatus.Success : TaskStatus.Running;
    }
}
