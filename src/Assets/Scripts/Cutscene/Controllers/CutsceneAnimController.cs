/*
 * Keeps a static, name-keyed table of sprite animators found under a cutscene's "Animations" child
 * and runs timed actions on them. Init must run first to build the table. AnimationAct then looks
 * names up in it and schedules each action through CutsceneController timers or the fade helpers,
 * reporting completion only through the shared IsActed flag. Destruct stops every stored animator
 * and empties the table for the next cutscene.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using Assets.Scripts.Core;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;

namespace Assets.Scripts.Cutscene.Controllers
{
    public class CutsceneAnimController
    {
        /// <summary>
        /// Shared completion flag for a whole act: AnimationAct clears it, and whichever scheduled
        /// callback calls AnimationActed first sets it, with no tracking per name.
        /// </summary>
        public static bool IsActed;

        public static Dictionary<string, tk2dSpriteAnimator> Animations { get; private set; }

        private static GameObject _scene = null;

        /// <summary>
        /// Builds a new table on each call, so entries from an earlier cutscene are replaced;
        /// children without a tk2dSpriteAnimator are ignored.
        /// </summary>
        public static void Init(GameObject cut)
        {
            _scene = GOManager.GetChildByName(cut, "Animations");

            var childs = GOManager.GetAllChilds(_scene);

            Animations = new Dictionary<string, tk2dSpriteAnimator>();

            foreach (var chi in childs)
            {
                var animator = chi.GetComponent<tk2dSpriteAnimator>();

                if (animator == null)
                    continue;

                // Every animator starts hidden, including a later child whose name is already
                // taken; that child never enters the table, because the first child found keeps
                // the entry.
                animator.gameObject.SetActive(false);

                if (!Animations.ContainsKey(chi.name))
                    Animations.Add(chi.name, animator);
            }
        }

        public enum CutsceneAnimAct
        {
            Play, Stop, Active, Inactive, PlayAndFadeIn, FadeOutAndStop, FadeInOut, PlayToEnd
        }

        public static void AnimationAct(string name, CutsceneAnimAct act, int frame = 0, int delay = 0)
        {
            IsActed = false;

            // Splitting on newline, comma and space lets one call act on several animations; for
            // example "a, b" yields "a", "" and "b".
            var namesArray = name.Split(new[] { '\n', ',', ' ' });
            // Empty pieces are skipped, so in "a, b" both "a" and "b" are acted on.
            var arr = namesArray.Where(anim => !string.IsNullOrEmpty(anim));

            foreach (var anim in arr)
            {
                // An unknown name logs, marks the act as done and returns, so any names after it
                // in the list are not acted on.
                if (!Animations.ContainsKey(anim))
                {
                    Debug.Log("<color=red>Animation not found: </color>" + anim);

                    AnimationActed();
                    return;
                }

                IsActed = false;

                var anm = Animations[anim];

                if (anm == null)
                {
                    AnimationActed();
                    return;
                }

                var sprite = anm.Sprite;

                switch (act)
                {
                    case CutsceneAnimAct.Play:
                        {
                            // The object is activated only inside the delayed callback, so it
                            // stays hidden, as Init left it, until the delay has passed.
                            CutsceneController.AddTimer(delay, () =>
                            {
                                anm.gameObject.SetActive(true);
                                anm.Play();
                                AnimationActed();
                            }, true);

                            break;
                        }
                    case CutsceneAnimAct.PlayToEnd:
                        {
                            CutsceneController.AddTimer(delay, () =>
                            {
                                anm.gameObject.SetActive(true);
                                anm.Play();

                                // Completion is reported only when the clip finishes, not when
                                // playback starts; assigning here replaces any earlier completion
                                // handler on this animator.
                                anm.AnimationCompleted = (a, b) =>
                                {
                                    AnimationActed();
                                };
                            }, true);

                            break;
                        }
                    case CutsceneAnimAct.Stop:
                        {
                            CutsceneController.AddTimer(delay, () =>
                            {
                                anm.Stop();
                                AnimationActed();
                            }, true);

                            break;
                        }
                    case CutsceneAnimAct.Active:
                        {
                            CutsceneController.AddTimer(delay, () =>
                            {
                                anm.gameObject.SetActive(true);
                                AnimationActed();
                            }, true);

                            break;
                        }
                    case CutsceneAnimAct.Inactive:
                        {
                            CutsceneController.AddTimer(delay, () =>
                            {
                                anm.gameObject.SetActive(false);
                                AnimationActed();
                            }, true);

                            break;
                        }
                    case CutsceneAnimAct.PlayAndFadeIn:
                        {
                            // The sprite object is hidden before FadeInAnim, which sets its alpha
                            // to 0 and only then reactivates it, so it appears from transparent;
                            // playback starts at once while the fade runs.
                            sprite.gameObject.SetActive(false);
                            anm.Play();

                            FadeInAnim(sprite.gameObject, frame, delay, AnimationActed);

                            break;
                        }
                    case CutsceneAnimAct.FadeOutAndStop:
                        {
                            // The animator is stopped only after the fade-out ends, so the clip
                            // keeps playing while it fades.
                            FadeOutAnim(sprite.gameObject, frame, delay, () =>
                            {
                                anm.Stop();
                                AnimationActed();
                            });

                            break;
                        }
                    case CutsceneAnimAct.FadeInOut:
                        {
                            sprite.gameObject.SetActive(false);

                            // Playback is the fade-in's callback here, so the clip starts only
                            // when the fade-in finishes; when the clip completes it is stopped and
                            // faded out, and only that fade-out sets IsActed.
                            FadeInAnim(sprite.gameObject, frame, delay, anm.Play);

                            anm.AnimationCompleted = (a, clip) =>
                            {
                                anm.Stop();
                                FadeOutAnim(sprite.gameObject, frame, delay, AnimationActed);
                            };

                            break;
                        }
                }
            }

        }

        static void AnimationActed()
        {
            IsActed = true;
        }

        /// <summary>
        /// Starts the object at alpha 0, activates it and calls FadeOut with 1; when Alpha invokes
        /// OnFadeOut, the optional callback runs before the Alpha helper is destructed. Any
        /// exception is swallowed, and the callback is then not run.
        /// </summary>
        public static void FadeInAnim(GameObject pict, int frame, int delay, System.Action onFadeIn)
        {
            try
            {
                var alpha = new Alpha(pict);
                alpha.SetAlpha(0);
                pict.SetActive(true);

                alpha.OnFadeOut = () =>
                {
                    if (onFadeIn != null)
                        onFadeIn();
                    alpha.Destruct();
                };

                alpha.FadeOut(1, frame, delay);
            }
            catch { }
        }

        /// <summary>
        /// Mirror of FadeInAnim: it starts at alpha 1 and calls FadeOut with 0, and on completion
        /// it deactivates the object before running the optional callback.
        /// </summary>
        public static void FadeOutAnim(GameObject pict, int frame, int delay, System.Action onFadeOut)
        {
            try
            {
                var alpha = new Alpha(pict);
                alpha.SetAlpha(1);
                pict.SetActive(true);

                alpha.OnFadeOut = () =>
                {
                    pict.SetActive(false);

                    if (onFadeOut != null)
                        onFadeOut();

                    alpha.Destruct();
                };

                alpha.FadeOut(0, frame, delay);
            }
            catch { }
        }

        /// <summary>
        /// Resets the flag and stops each stored animator without deactivating it, then empties the
        /// table; Init must run again before AnimationAct is used.
        /// </summary>
        public static void Destruct()
        {
            IsActed = false;

            _scene = null;

            foreach (var key in Animations.Keys)
            {
                Animations[key].Stop();
            }

            Animations.Clear();
        }
    }
}
