using System.Collections.Generic;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Cutscene.Controllers
{
    /// <summary>
    /// Shows and hides the still pictures of a cutscene: the children of its "Scene" object other
    /// than the two background sprites. IsShowed is set when the requested effect has finished.
    /// </summary>
    public class CutsceneImageController
    {
        /// <summary>
        /// SimpleOn and SimpleOff switch the picture after the delay. FadeIn and FadeOut fade it
        /// over inFrame steps. FadeInOut fades in over inFrame, stays for stay steps and fades out
        /// over frameOut.
        /// </summary>
        public enum ImageShowEffects
        {
            SimpleOn,
            SimpleOff,
            FadeIn,
            FadeOut,
            FadeInOut
        }

        public static bool IsShowed;

        private static GameObject _scene;

        private static readonly Dictionary<string, GameObject> Images = new Dictionary<string, GameObject>();

        /// <summary>
        /// Every picture starts hidden; the "_BgBack" and "_BgFront" sprites belong to
        /// CutsceneBgController and are left alone.
        /// </summary>
        public static void Init(GameObject cut)
        {
            IsShowed = false;
            Images.Clear();
            _scene = GOManager.GetChildByName(cut, "Scene");

            foreach (Transform chi in _scene.transform)
            {
                if (chi.name == "_BgBack" || chi.name == "_BgFront")
                    continue;

                chi.gameObject.SetActive(false);
                if (!Images.ContainsKey(chi.name))
                    Images.Add(chi.name, chi.gameObject);
            }
        }

        /// <summary>
        /// Counts are in fixed steps. An unknown name is logged and completes at once.
        /// </summary>
        public static void ShowImage(string name, ImageShowEffects effect, int inFrame, int delay, int stay, int frameOut)
        {
            IsShowed = false;

            GameObject image;
            if (!Images.TryGetValue(name, out image) || image == null)
            {
                Debug.Log("<color=red>Image not found: </color>" + name);
                ImageShowed();
                return;
            }

            switch (effect)
            {
                case ImageShowEffects.SimpleOn:
                    CutsceneController.AddTimer(delay, () =>
                    {
                        image.SetActive(true);
                        ImageShowed();
                    });
                    break;
                case ImageShowEffects.SimpleOff:
                    CutsceneController.AddTimer(delay, () =>
                    {
                        image.SetActive(false);
                        ImageShowed();
                    });
                    break;
                case ImageShowEffects.FadeIn:
                    CutsceneBgController.FadeIn(image, inFrame, delay, ImageShowed);
                    break;
                case ImageShowEffects.FadeOut:
                    CutsceneBgController.FadeOut(image, inFrame, delay, ImageShowed);
                    break;
                case ImageShowEffects.FadeInOut:
                    // The stay is the delay of the fade-out that starts once the fade-in is done.
                    CutsceneBgController.FadeIn(image, inFrame, delay,
                        () => CutsceneBgController.FadeOut(image, frameOut, stay, ImageShowed));
                    break;
            }
        }

        private static void ImageShowed()
        {
            IsShowed = true;
        }

        public static void Destruct()
        {
            IsShowed = false;
            _scene = null;
            Images.Clear();
        }
    }
}
