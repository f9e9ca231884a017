/*
 * Cutscene node that performs one audio act on a chosen channel, either at once or after a
 * cutscene pause of Delay, and stays Running until CutsceneAudioController.IsPlayed is set.
 */
using Assets.Scripts.Cutscene.Controllers;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
[TaskCategory("Cutscene")]
[TaskIcon("Assets/Library/BehaviourIcons/CutsceneAudio.png")]
public class AudioCS : Conditional
{
    public CutsceneAudioController.CutsceneAudio Audio = CutsceneAudioController.CutsceneAudio.MainThemeBass2;
    public CutsceneAudioController.CutsceneAudioAct Act;
    public CutsceneAudioController.CutsceneChannel Channel = CutsceneAudioController.CutsceneChannel.Sfx;
    /// <summary>
    /// Loop is forwarded to AudioAct unchanged on both the immediate and the delayed path.
    /// </summary>
    public bool Loop;
    private bool FadeIn;
    public int Delay;
    private bool _actIsCompleted;

    public override void OnStart()
    {
        // The flag is never reset, so only the first start of this instance issues the act; later
        // starts only poll IsPlayed.
        if (!this._actIsCompleted)
        {
            if (this.Delay != 0)
            {
                // The act runs only when the pause fires, so a previous act's IsPlayed is cleared.
                CutsceneAudioController.IsPlayed = false;
                Assets.Scripts.Cutscene.CutsceneController.Pause(this.Delay, () => CutsceneAudioController.AudioAct(this.Audio, this.Act, this.Channel, Loop, FadeIn));
            }
            else
            {
                CutsceneAudioController.AudioAct(this.Audio, this.Act, this.Channel, Loop, FadeIn);
            }
            this._actIsCompleted = true;
        }
    }

    public override TaskStatus OnUpdate()
    {
        return CutsceneAudioController.IsPlayed ? TaskStatus.Success : TaskStatus.Running;
    }
}
