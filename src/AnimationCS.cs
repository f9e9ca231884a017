/*
 * Cutscene behavior-tree node that triggers one animation act and then reports Success once
 * CutsceneAnimController.IsActed is set, staying Running until then.
 */
using Assets.Scripts.Cutscene;
using Assets.Scripts.Cutscene.Controllers;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
[TaskCategory("Cutscene")]
[TaskIcon("Assets/Library/BehaviourIcons/CutsceneAnimation.png")]
public class AnimationCS : Conditional
{
    public string Name = "[Comment]";
    public CutsceneAnimController.CutsceneAnimAct Act;
    public int Frame;
    public int Delay;
    private bool _actIsCompleted;

    public override void OnStart()
    {
        // _actIsCompleted is never cleared, so the act fires only on the first start of this task
        // instance; later starts only poll IsActed.
        if (!this._actIsCompleted)
        {
            if (this.Name == "[Comment]" || string.IsNullOrEmpty(this.Name))
            {
                this.Name = NodeData.Comment;
            }
            CutsceneAnimController.AnimationAct(this.Name, this.Act, this.Frame, this.Delay);
            this._actIsCompleted = true;
        }
    }

    public override TaskStatus OnUpdate()
    {
        return CutsceneAnimController.IsActed ? TaskStatus.Success : TaskStatus.Running;
    }
}
