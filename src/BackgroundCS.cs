/*
 * Cutscene node that changes the background once, by name or by the node's comment, with an
 * effect, frame count, delay and loop count, then stays Running until
 * CutsceneBgController.IsChanged is set.
 */
using Assets.Scripts.Cutscene.Controllers;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
[TaskCategory("Cutscene")]
[TaskIcon("Assets/Library/BehaviourIcons/CutsceneBg.png")]
public class BackgroundCS : Conditional
{
    public string BgName = "[Comment]";
    public CutsceneBgController.BgChangeEffects ChangeEffect;
    public int InFrame = 30;
    public int Delay;
    public int Loop = 1;
    private bool _actIsCompleted;

    public override void OnStart()
    {
        if (!this._actIsCompleted)
        {
            // The default "[Comment]" or an empty name is replaced by the node comment and stored,
            // so later starts see the resolved name.
            if (this.BgName == "[Comment]" || string.IsNullOrEmpty(this.BgName))
            {
                this.BgName = NodeData.Comment;
            }
            CutsceneBgController.ChangeBackground(this.BgName, this.ChangeEffect, this.InFrame, this.Delay, this.Loop);
            this._actIsCompleted = true;
        }
    }

    public override TaskStatus OnUpdate()
    {
        return CutsceneBgController.IsChanged ? TaskStatus.Success : TaskStatus.Running;
    }
}
