/*
 * Behavior Designer task that zooms to a named point through CutsceneZoomController, optionally
 * after a CutsceneController pause, and succeeds once IsZoomed is true.
 */
using Holoville.HOTween;

using BehaviorDesigner.Runtime.Tasks;

using Assets.Scripts.Cutscene;
using Assets.Scripts.Cutscene.Controllers;

[TaskCategory("Cutscene")]
[TaskIcon("Assets/Library/BehaviourIcons/CutsceneZoom.png")]
public class ZoomCS : Conditional
{
    public int Delay;
    public string PointName = "[Comment]";
    public float ZoomDuration = 1f;
    public float MoveDuration = 1f;
    public EaseType Ease = EaseType.EaseInOutSine;

    private bool _actIsCompleted;

    public override void OnStart()
    {
        if (!_actIsCompleted)
        {
            // The "[Comment]" placeholder or an empty point name falls back to the node comment.
            if (PointName == "[Comment]" || string.IsNullOrEmpty(PointName))
                PointName = NodeData.Comment;

            // With Delay 0 the zoom starts at once; any other value, for example 30, first runs
            // Pause(30) and starts the zoom from its callback.
            if (Delay != 0)
            {
                // The zoom starts only when the pause callback fires, so IsZoomed is cleared here
                // and a previous zoom does not end this task before it.
                CutsceneZoomController.IsZoomed = false;
                CutsceneController.Pause(Delay, () =>
                {
                    CutsceneZoomController.ZoomToPoint(PointName, ZoomDuration, MoveDuration, Ease);
                });
            }
            else
            {
                // In this branch IsZoomed is not cleared before the call, so completion rests on
                // what ZoomToPoint sets.
                CutsceneZoomController.ZoomToPoint(PointName, ZoomDuration, MoveDuration, Ease);
            }

            _actIsCompleted = true;
        }
    }

    public override TaskStatus OnUpdate()
    {
        return CutsceneZoomController.IsZoomed ? TaskStatus.Success : TaskStatus.Running;
    }
}
