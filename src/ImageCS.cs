/*
 * Behavior Designer task that shows a named cutscene image once through CutsceneImageController,
 * passing its effect and frame timings, and succeeds once IsShowed is true.
 */
using BehaviorDesigner.Runtime.Tasks;

using Assets.Scripts.Cutscene.Controllers;

[TaskCategory("Cutscene")]
[TaskIcon("Assets/Library/BehaviourIcons/CutsceneImage.png")]
public class ImageCS : Conditional
{
    public CutsceneImageController.ImageShowEffects ChangeEffect;
    public int Delay;
    public int InFrame = 30;
    public int Stay;
    public int FrameOut;

    public string ImageName = "[Comment]";

    private bool _actIsCompleted;

    public override void OnStart()
    {
        if (!_actIsCompleted)
        {
            // The "[Comment]" placeholder or an empty name falls back to the node comment, and the
            // result is stored back into ImageName.
            if (ImageName == "[Comment]" || string.IsNullOrEmpty(ImageName))
                ImageName = NodeData.Comment;

            CutsceneImageController.ShowImage(
                ImageName, 
                ChangeEffect, 
                InFrame, Delay, Stay, FrameOut);

            _actIsCompleted = true;
        }
    }

    public override TaskStatus OnUpdate()
    {
        return CutsceneImageController.IsShowed ? TaskStatus.Success : TaskStatus.Running;
    }
}
