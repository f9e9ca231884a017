/*
 * Behavior Designer task that translates a localisation entry and shows it in upper case through
 * CutsceneTextController, with per-character and pause timings. It succeeds once IsShown is true.
 * The text is chosen and shown only on the first start.
 */
using System.Collections.Generic;

using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.ObjectDrawers;

using Assets.Scripts.Cutscene.Controllers;

[TaskCategory("Cutscene")]
[TaskIcon("Assets/Library/BehaviourIcons/CutsceneMessage.png")]
public class MessageCS : Conditional
{
    [LocalizationEnum]
    public List<Localisator.LocalisationData> DialogDataList = new List<Localisator.LocalisationData>();

    public int FramePerChar = 75;
    public int FramePauseMessage = 150;
    public int PhaseLength = 1;

    private string Message = string.Empty;

    private bool _actIsCompleted;

    public override void OnStart()
    {
        if (!_actIsCompleted)
        {
            // With one entry the first is used, otherwise the last; both branches read the last
            // entry, and an empty list gives an empty message.
            Message = DialogDataList.Count == 0 ? string.Empty : DialogDataList.Count == 1 ? 
            Localisator.TranslateWithUrl(DialogDataList[0]): 
            Localisator.TranslateWithUrl(DialogDataList[DialogDataList.Count - 1]);

            // The node comment receives the translated text before upper-casing, so the comment
            // keeps the original case.
            NodeData.Comment = Message;

            Message = Message.ToUpper();
            CutsceneTextController.ShowMessage(Message, FramePerChar, FramePauseMessage, PhaseLength);
        }

        // Unlike in the other cutscene tasks, the flag is set outside the guard, which has the
        // same effect.
        _actIsCompleted = true;
    }

    public override TaskStatus OnUpdate()
    {
        return CutsceneTextController.IsShown? TaskStatus.Success : TaskStatus.Running;
    }
}
