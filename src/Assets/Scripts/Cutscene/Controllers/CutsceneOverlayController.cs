using System;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.SpriteManager;
using UnityEngine;

namespace Assets.Scripts.Cutscene.Controllers
{
    /// <summary>
    /// A full-screen sprite under the GUI camera that covers the whole cutscene, for fades to and
    /// from black or white. IsShowed is set when the requested action has finished.
    /// </summary>
    public class CutsceneOverlayController
    {
        /// <summary>
        /// The colour of the overlay: the "blackBg" or "whiteBg" sprite of the dialog collection.
        /// </summary>
        public enum OverlayTypes
        {
            Black,
            White
        }

        /// <summary>
        /// SimpleOn and SimpleOff switch the overlay after the delay. FadeIn and FadeOut fade it
        /// over inFrame steps. FadeInOut fades in over inFrame, stays for stay steps and fades out
        /// over frameOut.
        /// </summary>
        public enum OverlayAction
        {
            SimpleOn,
            SimpleOff,
            FadeIn,
            FadeOut,
            FadeInOut
        }

        public static bool IsShowed;

        /// <summary>
        /// Length of the fade to black when the cutscene is skipped.
        /// </summary>
        private const int SKIP_FRAMES = 30;

        private const string COLLECTION = "scDialogBg";

        private static GameObject _overlay;
        private static tk2dSprite _overlaySp;

        /// <summary>
        /// Uses the "Overlay" child of the GUI camera, creating it when the level has none. The
        /// overlay starts hidden.
        /// </summary>
        public static void Init(tk2dCamera guiCamera)
        {
            IsShowed = false;
            _overlay = GOManager.GetChildByName(guiCamera.gameObject, "Overlay");
            if (_overlay == null)
            {
                _overlay = new GameObject { name = "Overlay" };
                _overlay.AddComponent<tk2dSprite>();
                GOManager.SetParent(guiCamera.gameObject, _overlay, true);
            }
            _overlaySp = _overlay.GetComponent<tk2dSprite>();
            _overlay.SetActive(false);
        }

        /// <summary>
        /// Counts are in fixed steps.
        /// </summary>
        public static void OverlayScene(OverlayTypes type, OverlayAction action, int inFrame, int delay, int stay, int frameOut)
        {
            IsShowed = false;
            SpriteManager.SetSprite(_overlaySp, COLLECTION, type == OverlayTypes.White ? "whiteBg" : "blackBg");

            switch (action)
            {
                case OverlayAction.SimpleOn:
                    CutsceneController.AddTimer(delay, () =>
                    {
                        new Alpha(_overlay).SetAlpha(1);
                        _overlay.SetActive(true);
                        OverlayShowed();
                    });
                    break;
                case OverlayAction.SimpleOff:
                    CutsceneController.AddTimer(delay, () =>
                    {
                        _overlay.SetActive(false);
                        OverlayShowed();
                    });
                    break;
                case OverlayAction.FadeIn:
                    CutsceneBgController.FadeIn(_overlay, inFrame, delay, OverlayShowed);
                    break;
                case OverlayAction.FadeOut:
                    CutsceneBgController.FadeOut(_overlay, inFrame, delay, OverlayShowed);
                    break;
                case OverlayAction.FadeInOut:
                    CutsceneBgController.FadeIn(_overlay, inFrame, delay,
                        () => CutsceneBgController.FadeOut(_overlay, frameOut, stay, OverlayShowed));
                    break;
            }
        }

        private static void OverlayShowed()
        {
            IsShowed = true;
        }

        /// <summary>
        /// Fades the overlay to black from where it stands, then runs onSkipped.
        /// </summary>
        public static void OverlayOnSkip(Action onSkipped)
        {
            SpriteManager.SetSprite(_overlaySp, COLLECTION, "blackBg");
            var alpha = new Alpha(_overlay);
            if (!_overlay.activeSelf)
                alpha.SetAlpha(0);
            _overlay.SetActive(true);
            alpha.OnFadeOut = () =>
            {
                alpha.Destruct();
                if (onSkipped != null)
                    onSkipped.Invoke();
            };
            alpha.FadeOut(1, SKIP_FRAMES, 0);
        }

        /// <summary>
        /// Leaves the overlay as it is, so a cutscene that ends on black stays black.
        /// </summary>
        public static void Destruct()
        {
            IsShowed = false;
            _overlay = null;
            _overlaySp = null;
        }
    }
}
