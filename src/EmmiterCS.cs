/*
 * Cutscene node that issues one emitter act for a named effect, immediately or after a cutscene
 * pause of AdditionalDelay, and stays Running until CutsceneEffectController.IsActed is set.
 */
using Assets.Scripts.Cutscene.Controllers;
using Assets.Scripts.Cutscene;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
[TaskCategory("Cutscene")]
[TaskIcon("Assets/Library/BehaviourIcons/CutsceneEmmiter.png")]
public class EmmiterCS : Conditional
{
    public string Name = "[Comment]";
    public CutsceneEffectController.CutsceneEffectAct Act;
    public int AdditionalDelay;
    private bool _actIsCompleted;

    public override void OnStart()
    {
        if (!this._actIsCompleted)
        {
            // As in the other cutscene nodes, "[Comment]" or an empty Name falls back to the node
            // comment.
            if (this.Name == "[Comment]" || string.IsNullOrEmpty(this.Name))
            {
                this.Name = NodeData.Comment;
            }
            if (this.AdditionalDelay != 0)
            {
                // The act runs only when the pause fires, so a previous act's IsActed is cleared.
                CutsceneEffectController.IsActed = false;
                // The lambda reads Name and Act when the pause fires, so it uses the name resolved
                // above.
                Assets.Scripts.Cutscene.CutsceneController.Pause(this.AdditionalDelay, () => CutsceneEffectController.EmmiterAct(this.Name, this.Act));
            }
            else
            {
                CutsceneEffectController.EmmiterAct(this.Name, this.Act);
            }
            this._actIsCompleted = true;
        }
    }

    public override TaskStatus OnUpdate()
    {
        return CutsceneEffectController.IsActed ? TaskStatus.Success : TaskStatus.Running;
    }
}
