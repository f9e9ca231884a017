/*
 * Drives a cutscene background made of two stacked tk2d sprites, a front one and a back one, by
 * swapping sprite names and animating the front sprite's alpha. Init must run first: it finds the
 * Scene child and its _BgBack and _BgFront children, orders them by z and shows black on both.
 * ChangeBackground clears IsChanged, then each effect sets sprites and starts fades whose
 * callbacks end by setting IsChanged true. The list effect chains FadeBg calls through nested
 * callbacks and can repeat. CorrectBg ends most transitions by putting the target image on the
 * front and hiding the back.
 */
using System;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.SpriteManager;
using UnityEngine;

namespace Assets.Scripts.Cutscene.Controllers
{
    /// <summary>
    /// Controls the cutscene backgrounds
    /// </summary>
    public class CutsceneBgController
    {
        public enum BgChangeEffects
        {
            Simple,         
            Flicker,       
            Fade,           
            FadeBlack,      
            FadeIn,         
            FadeOut,       
            FadeOutIn,      
            FadeList        
        }

        public enum MaskChangeEffects
        {
            SimpleOn,
            SimpleOff,     
            FadeIn,    
            FadeOut,        
        }
     

        /// <summary>
        /// true if BG change finished
        /// </summary>
        public static bool IsChanged;
        /// <summary>
        /// Cutscene object
        /// </summary>
        private static GameObject _scene;
        /// <summary>
        /// Current BG
        /// </summary>
        private static GameObject _bgFront;
        /// <summary>
        /// next BG
        /// </summary>
        private static GameObject _bgBack;

        /// <summary>
        /// Sprite components cached by Init. SetBg and CorrectBg change sprites through these,
        /// never through a fresh component lookup.
        /// </summary>
        private static tk2dSprite _bgFrontSp;
        private static tk2dSprite _bgBackSp;
       
        /// <summary>
        /// Set by ChangeBackground. In FadeList mode it holds the whole unsplit list string, not a
        /// single sprite name.
        /// </summary>
        public static string BgName;

        /// <summary>
        /// Cutscene collection
        /// </summary>
        private static string _cutCollection;

        /// <summary>
        /// Must run before any other method, since every other method dereferences the objects and
        /// sprites found here. The names "Scene", "_BgBack" and "_BgFront" must exist as children.
        /// </summary>
        public static void Init(GameObject cut, string cutCollection)
        {
            _cutCollection = cutCollection;
            _scene = GOManager.GetChildByName(cut, "Scene");
            _bgBack = GOManager.GetChildByName(_scene, "_BgBack");
            _bgFront = GOManager.GetChildByName(_scene, "_BgFront");

            // The back gets the larger z (0.002 against 0.001). The transitions assume the front
            // covers the back, so fading the front out reveals the back.
            GOManager.SetZ(_bgBack, 2f / 1000f);
            GOManager.SetZ(_bgFront, 1f / 1000f);

            _bgBackSp = _bgBack.GetComponent<tk2dSprite>();
            _bgFrontSp = _bgFront.GetComponent<tk2dSprite>();

            // Both sprites start on the black image from the collection given to Init, with only
            // the front visible.
            SetBg(_bgBackSp, _black);
            SetBg(_bgFrontSp, _black);

            _bgFront.SetActive(true);
            _bgBack.SetActive(false);
        }

        /// <summary>
        /// A static readonly initializer runs before any static method of the class is used, so
        /// Init can read it even though it is declared later.
        /// </summary>
        private static readonly string _black = "blackBg";

        /// <summary>
        /// frame and delay are passed to the fades. loop is used only by FadeList. IsChanged
        /// becomes true when the chosen effect's final callback runs.
        /// </summary>
        public static void ChangeBackground(string bgName, BgChangeEffects effect, int frame, int delay, int loop)
        {
            IsChanged = false;
            BgName = bgName;
            switch (effect)
            {
                // Instant swap: IsChanged is already true when this returns.
                case BgChangeEffects.Simple:
                    _bgBack.SetActive(false);
                    SetBg(_bgFrontSp, BgName);
                    _bgFront.SetActive(true);
                    BgChangeComplete();
                    break;

                // Both fades start on the front object in the same call. The fade-out's callback
                // moves BgName onto the front, and the fade-in's callback reports completion.
                case BgChangeEffects.Flicker:
                    _bgBack.SetActive(false);
                    FadeOutBg(frame, delay, () => CorrectBg(BgName));
                    FadeInBg(frame, delay, BgChangeComplete);
                    break;

                // The new image waits on the back while the front fades out over it. CorrectBg
                // then copies it to the front and hides the back.
                case BgChangeEffects.Fade:
                    _bgBack.SetActive(true);
                    SetBg(_bgBackSp, BgName);
                    FadeOutBg(frame, delay, () =>
                    {
                        CorrectBg(BgName);
                        BgChangeComplete();
                    });

                    break;

                // The back shows black during the fade, so the new image only appears, all at
                // once, when CorrectBg runs at the end.
                case BgChangeEffects.FadeBlack:
                    _bgBack.SetActive(true);
                    SetBg(_bgBackSp, _black);
                    FadeOutBg(frame, delay, () =>
                    {
                        CorrectBg(BgName);
                        BgChangeComplete();
                    });
                    break;

                // The back is left untouched. Only the front gets the new image and goes from
                // alpha 0 to 1.
                case BgChangeEffects.FadeIn:
                    SetBg(_bgFrontSp, BgName);
                    FadeInBg(frame, delay, BgChangeComplete);
                    break;

                // The front fades to 0 and is deactivated. BgName is recorded but not shown.
                case BgChangeEffects.FadeOut:
                    FadeOutBg(frame, delay, BgChangeComplete);
                    break;

                // Runs in sequence: the front fades out, its sprite is swapped, then it fades back
                // in. Total time is two fades.
                case BgChangeEffects.FadeOutIn:
                    FadeOutBg(frame, delay, () =>
                    {
                        SetBg(_bgFrontSp, BgName);
                        FadeInBg(frame, delay, BgChangeComplete);
                    });
                    break;

                case BgChangeEffects.FadeList:
                    ChangeBackgroundList(bgName, frame, loop, BgChangeComplete);
                    break;
            }
        }

        /// <summary>
        /// List state kept in fields so BgListComplete can restart the same list after each pass.
        /// </summary>
        private static string[] _bgs;
        private static int _loop;
        private static string _bgName;
        private static int _frame;

        /// <summary>
        /// Splits on newline, comma, space or tab and drops empty entries, so "a, b\nc" gives
        /// ["a","b","c"] and three chained fades. Only 1 to 7 names run. Zero or more than seven
        /// only logs, and IsChanged is not set. Completion is reported through BgListComplete, not
        /// through the callback argument.
        /// </summary>
        public static void ChangeBackgroundList(string bgName, int frame, int loop, Action callback)
        {
            _bgs = bgName.Split(new[] { '\n', ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            _loop = loop;
            _bgName = bgName;
            _frame = frame;
            // Each FadeBg callback starts the next name, and the last one calls BgListComplete.
            // Example: with 2 names and frame 30, there are two fades of 30 each, one after the
            // other.
            switch (_bgs.Length)
            {
                case 1:
                    FadeBg(_bgs[0], frame, BgListComplete);
                    break;
                case 2:
                    FadeBg(_bgs[0], frame, () => FadeBg(_bgs[1], frame, BgListComplete));
                    break;
                case 3:
                    FadeBg(_bgs[0], frame, () =>
                        FadeBg(_bgs[1], frame, () =>
                            FadeBg(_bgs[2], frame, BgListComplete)));
                    break;
                case 4:
                    FadeBg(_bgs[0], frame, () =>
                        FadeBg(_bgs[1], frame, () =>
                            FadeBg(_bgs[2], frame, () =>
                                FadeBg(_bgs[3], frame, BgListComplete))));
                    break;
                case 5:
                    FadeBg(_bgs[0], frame, () =>
                        FadeBg(_bgs[1], frame, () =>
                            FadeBg(_bgs[2], frame, () =>
                                FadeBg(_bgs[3], frame, () =>
                                    FadeBg(_bgs[4], frame, BgListComplete)))));
                    break;
                case 6:
                    FadeBg(_bgs[0], frame, () =>
                        FadeBg(_bgs[1], frame, () =>
                            FadeBg(_bgs[2], frame, () =>
                                FadeBg(_bgs[3], frame, () =>
                                    FadeBg(_bgs[4], frame, () =>
                                        FadeBg(_bgs[5], frame, BgListComplete))))));
                    break;
                case 7:
                    FadeBg(_bgs[0], frame, () =>
                        FadeBg(_bgs[1], frame, () =>
                            FadeBg(_bgs[2], frame, () =>
                                FadeBg(_bgs[3], frame, () =>
                                    FadeBg(_bgs[4], frame, () =>
                                        FadeBg(_bgs[5], frame, () =>
                                            FadeBg(_bgs[6], frame, BgListComplete)))))));
                    break;
                default:
                    Debug.Log("<color=red>Have not instruction</color>");
                    break;
            }
        }

        /// <summary>
        /// One step of a list: the name goes onto the back, the front fades out with no delay, and
        /// CorrectBg moves the name to the front. If an exception is swallowed here, the callback
        /// is never reached and the chain stops.
        /// </summary>
        private static void FadeBg(string bgName, int frame, Action callback)
        {

            try
            {
                SetBg(_bgBackSp, bgName);
                _bgBack.SetActive(true);

                FadeOutBg(frame, 0,
                    () =>
                    {
                        CorrectBg(bgName);
                        if (callback != null) callback();
                    }
                    );
            }
            catch
            {
            }
        }

        /// <summary>
        /// Counts passes down. With loop 3, the list plays, restarts with _loop 2, plays again,
        /// restarts with _loop 1, plays a third time and then sets IsChanged. A loop of 0 or 1
        /// plays once.
        /// </summary>
        private static void BgListComplete()
        {
            if (_loop <= 1)
            {
                IsChanged = true;
            }
            else
            {
                _loop--;
                ChangeBackgroundList(_bgName, _frame, _loop, BgChangeComplete);
            }

        }

        /// <summary>
        /// Looks the name up in the collection stored by Init.
        /// </summary>
        private static void SetBg(tk2dSprite bgSp, string bgName)
        {
            SpriteManager.SetSprite(bgSp, _cutCollection, bgName);
        }

        /// <summary>
        /// Final state of a transition: the front shows bgName and is active, and the back is
        /// hidden. Exceptions are swallowed, leaving the previous state.
        /// </summary>
        private static void CorrectBg(string bgName)
        {
            try
            {
                SpriteManager.SetSprite(_bgFrontSp, _cutCollection, bgName);
                _bgFront.SetActive(true);
                _bgBack.SetActive(false);
            }
            catch
            {
            }
        }

        private static void BgChangeComplete()
        {
            IsChanged = true;
        }

        /// <summary>
        /// Fade in current bg
        /// </summary>
        /// <param name="frame">Fade interoval for fade</param>
        /// <param name="delay">Delay before fade</param>
        /// <param name="onFadeIn">Callback</param>
        public static void FadeInBg(int frame, int delay, Action onFadeIn)
        {
            // The front always ends active. A fresh Alpha helper is made for each fade and
            // destroyed after the callback.
            try
            {
                var pict = _bgFront;
                var al = new Alpha(pict);
                // Starts fully transparent and asks Alpha.FadeOut for a target of 1. Completion
                // comes through OnFadeOut even though this fades in.
                al.SetAlpha(0);
                pict.SetActive(true);
                al.OnFadeOut = () =>
                {
                    if (onFadeIn != null)
                        onFadeIn.Invoke();

                    al.Destruct();
                };
                al.FadeOut(1, frame, delay);
            }
            catch
            {
            }

        }

        /// <summary>
        ///     Fade out current bg
        /// </summary>
        /// <param name="frame">     Fade interoval for fade</param>
        /// <param name="delay">     Delay before fade</param>
        /// <param name="onFadeOut"> Callback</param>
        public static void FadeOutBg(int frame, int delay, Action onFadeOut)
        {
            // Fades the front from 1 to 0, then deactivates it, exposing whatever the back shows.
            try
            {
                var pict = _bgFront;
                var al = new Alpha(pict);
                al.SetAlpha(1);
                pict.SetActive(true);
                al.OnFadeOut = () =>
                {
                    // A destroyed Unity object tests false, so deactivation is skipped if the
                    // front no longer exists. The callback still runs.
                    if (pict)
                        pict.SetActive(false);

                    if (onFadeOut != null)
                        onFadeOut.Invoke();

                    al.Destruct();
                };
                al.FadeOut(0, frame, delay);
            }
            catch
            {
            }

        }

        /// <summary>
        ///     Fade in picture
        /// </summary>
        /// <param name="obj">      picture</param>
        /// <param name="frame">    Fade interoval for fade</param>
        /// <param name="delay">    Delay before fade</param>
        /// <param name="onFadeIn"> Callback</param>
        public static void FadeIn(GameObject obj, int frame, int delay, Action onFadeIn)
        {
            // Same steps as FadeInBg, but applied to any given object instead of the front
            // background.
            try
            {
                var pict = obj;
                var al = new Alpha(pict);
                al.SetAlpha(0);
                pict.SetActive(true);
                al.OnFadeOut = () =>
                {
                    if (onFadeIn != null)
                        onFadeIn.Invoke();

                    al.Destruct();
                };
                al.FadeOut(1, frame, delay);
            }
            catch
            {
            }

        }

        /// <summary>
        /// Fade out picture
        /// </summary>
        /// <param name="obj" >       Picture</param>
        /// <param name="frame">    Fade interoval for fade</param>
        /// <param name="delay">    Delay before fade</param>
        /// <param name="onFadeOut"> Callback</param>
        public static void FadeOut(GameObject obj, int frame, int delay, Action onFadeOut)
        {
            // Same steps as FadeOutBg for any object: it ends at alpha 0, deactivated, then runs
            // the callback.
            try
            {
                var pict = obj;
                var al = new Alpha(pict);
                al.SetAlpha(1);
                pict.SetActive(true);
                al.OnFadeOut = () =>
                {
                    pict.SetActive(false);
                    if (onFadeOut != null)
                        onFadeOut.Invoke();
                    al.Destruct();
                };
                al.FadeOut(0, frame, delay);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Puts black on both sprites. It changes neither their active state nor IsChanged.
        /// </summary>
        internal static void Destruct()
        {
            SetBg(_bgBackSp, _black);
            SetBg(_bgFrontSp, _black);
        }
    }
}
