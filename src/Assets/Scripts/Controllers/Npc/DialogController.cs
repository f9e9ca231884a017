using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Controllers.Npc
{
    /// <summary>
    /// The speech bubble over a character (the "Gui/Dialog" prefab: a "Bg" sprite and a "Text"
    /// text mesh). It is hidden until there is something to say.
    /// </summary>
    public class DialogController : MonoBehaviour
    {
        /// <summary>
        /// Fixed frames a timed text stays when the caller gives no count.
        /// </summary>
        public const int DEFAULT_SHOW_FRAMES = 100;

        private tk2dTextMesh _text;
        private TimerCustom _removeTimer;

        public void Init()
        {
            _text = GOManager.GetChildByName(gameObject, "Text").GetComponent<tk2dTextMesh>();
            HideDialog();
        }

        /// <summary>
        /// Shows the text until another one replaces it; a timed text shown before stops counting.
        /// </summary>
        public void ShowDialogText(string text)
        {
            StopRemoveTimer();
            _text.text = text;
            _text.Commit();
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Shows the text and hides the bubble after frames fixed frames.
        /// </summary>
        public void ShowDialogTextAndRemoveOnTimer(string text, int frames = DEFAULT_SHOW_FRAMES)
        {
            ShowDialogText(text);
            _removeTimer = new TimerCustom();
            _removeTimer.InitTimer(frames, HideDialog, true);
            FrameCreator.AddFixed(ProcessRemoveTimer);
        }

        /// <summary>
        /// Stops the timer and destroys the bubble; a second call does nothing.
        /// </summary>
        public void Destruct()
        {
            StopRemoveTimer();
            if (this != null)
                Destroy(gameObject);
        }

        private void ProcessRemoveTimer()
        {
            _removeTimer.ProcessTimer();
        }

        private void HideDialog()
        {
            StopRemoveTimer();
            _text.text = string.Empty;
            _text.Commit();
            gameObject.SetActive(false);
        }

        private void StopRemoveTimer()
        {
            FrameCreator.RemoveFixed(ProcessRemoveTimer);
            _removeTimer = null;
        }
    }
}
