using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Cutscene.Controllers
{
    /// <summary>
    /// Types cutscene messages out on a text mesh under the GUI camera. IsShown is set once the
    /// whole message has been typed, held and cleared.
    /// </summary>
    public class CutsceneTextController
    {
        public static bool IsShown;

        private static GameObject _message;
        private static tk2dTextMesh _text;

        /// <summary>
        /// Each ShowMessage takes a new number, so the timers of a message that was replaced stop
        /// typing it.
        /// </summary>
        private static int _messageId;

        /// <summary>
        /// Uses the "Message" child of the GUI camera, creating it when the level has none. The
        /// text starts empty and hidden.
        /// </summary>
        public static void Init(tk2dCamera guiCamera)
        {
            IsShown = false;
            _messageId++;
            _message = GOManager.GetChildByName(guiCamera.gameObject, "Message");
            if (_message == null)
            {
                _message = new GameObject { name = "Message" };
                _message.AddComponent<tk2dTextMesh>();
                GOManager.SetParent(guiCamera.gameObject, _message, true);
            }
            _text = _message.GetComponent<tk2dTextMesh>();
            SetText(string.Empty);
            _message.SetActive(false);
        }

        /// <summary>
        /// Counts are in fixed steps: phaseLength more characters appear every framePerChar steps,
        /// then the whole message stays for framePauseMessage steps before it is cleared.
        /// </summary>
        public static void ShowMessage(string message, int framePerChar, int framePauseMessage, int phaseLength)
        {
            IsShown = false;
            var id = ++_messageId;
            _message.SetActive(true);
            TypeMessage(id, message, 0, framePerChar, framePauseMessage, Mathf.Max(1, phaseLength));
        }

        private static void TypeMessage(int id, string message, int shown, int framePerChar, int framePauseMessage, int phaseLength)
        {
            if (id != _messageId)
                return;

            SetText(message.Substring(0, shown));
            // Past the first phase this runs in a timer's callback, and CutsceneController.FixedUpdate
            // steps a timer added there in the same pass: it takes one step more.
            var late = shown > 0 && framePerChar > 0 ? 1 : 0;

            if (shown < message.Length)
            {
                var next = Mathf.Min(message.Length, shown + phaseLength);
                CutsceneController.AddTimer(framePerChar + late,
                    () => TypeMessage(id, message, next, framePerChar, framePauseMessage, phaseLength));
                return;
            }

            CutsceneController.AddTimer(framePauseMessage + late, () =>
            {
                if (id != _messageId)
                    return;

                SetText(string.Empty);
                _message.SetActive(false);
                IsShown = true;
            });
        }

        private static void SetText(string text)
        {
            _text.text = text;
            _text.Commit();
        }

        public static void Destruct()
        {
            IsShown = false;
            _messageId++;
            _message = null;
            _text = null;
        }
    }
}
