/*
 * Plays one cutscene at a time through static state. Init finds scene objects by name, loads the
 * prefab chosen by the enum, and records its sprite collection and length in seconds. It then
 * initialises the per-part controllers and starts the behavior tree. Timing uses frame-counted
 * timers that FixedUpdate advances on each physics step, with the fixed step forced to 0.02 s for
 * the cutscene. Both a skip request and the normal finish go through CutsceneFinished, which
 * restores settings, clears timers and tears down every controller through Destruct. Update and
 * FixedUpdate need an instance in the scene, while the rest is static.
 */
using Assets.Scripts.Cutscene.Controllers;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using InputManager = InControl.InputManager;

namespace Assets.Scripts.Cutscene
{
    public class CutsceneController : MonoBehaviour
    {
        /// <summary>
        /// Init sets this true and CutsceneFinished sets it false; other code can read it but only
        /// this class can set it.
        /// </summary>
        public static bool IsCutscenePlaying { get; private set; }

        /// <summary>
        /// The values jump from 16 to 20; Init's switch maps each listed value to a prefab, and any
        /// other value falls to the default case.
        /// </summary>
        public enum CutscenesEn
        {
            Intro = 0,
            FirstMurder = 1,
            BikersRide = 2,
            BusToVegas = 3,
            PavementWalk = 4,
            RoadAccident = 5,
            SinkingYacht = 6,
            ForestCrash = 7,
            AmbulanceTrip = 8,
            PartyBus = 9,
            Campus = 10,
            Halloween = 11,
            NewsMessage = 12,
            MaskPickUp = 13,
            Underground = 14,
            Drugged = 15,
            VanKiller = 16,
            MeetingInWood = 20,
            InPoliceStation = 21,
            WithCop = 22,
            SelfAnalysis = 23,
            DumpTheMask = 24
        }

        /// <summary>
        /// Pause(int) sets this false, and PauseFinish sets it true once the frame count has run
        /// out, so true means the wait has ended.
        /// </summary>
        public static bool IsPaused = false;

        /// <summary>
        /// The first skip input clears this, so later presses are ignored; while it is false,
        /// FixedUpdate stops ticking timers.
        /// </summary>
        private static bool _isSkippable = true;

        /// <summary>
        /// Holds Time.fixedDeltaTime from before Init, and CutsceneFinished writes it back.
        /// </summary>
        private static float _delta;
        private static GameObject _root;
        private static tk2dCamera _cameraZoom;
        private static tk2dCamera _cameraGui;
        private static tk2dClippedSprite _progress;
        private static GameObject _logo;
        private static GameObject _cutScene;
        private static CutsceneComponent _cutComponent;
        /// <summary>
        /// The collection name goes to CutsceneBgController, and the duration sets how long the
        /// progress-bar tween runs, in seconds.
        /// </summary>
        private static string _cutCollection;
        private static float _cutDuration;

        /// <summary>
        /// The only pending frame timers; they are removed only when the whole list is cleared.
        /// </summary>
        private static readonly List<TimerCustom> TimerList = new List<TimerCustom>();
        private static bool _completed = false;
        /// <summary>
        /// False from Init until CutsceneFinished; Update reads skip input only while this is
        /// false.
        /// </summary>
        public static bool IsFinished;

        public static void Init(CutscenesEn dialog)
        {
            // All three objects are looked up by name; if either camera object is missing, the
            // GetComponent call on null throws.
            _root = GameObject.Find("AssetRootCutscene");
            _cameraZoom = GameObject.Find("CameraZoom").GetComponent<tk2dCamera>();
            _cameraGui = GameObject.Find("CameraCinematic").GetComponent<tk2dCamera>();

            // Logo
            InitLogo();

            // ProgressBar
            InitProgressBar();

            IsCutscenePlaying = true;
            // Keeps the screen awake during the cutscene; CutsceneFinished restores the system
            // setting.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            var oldCut = GameObject.Find("Cutscene");
            // A live object already named Cutscene is renamed and hidden, so the freshly loaded
            // prefab, renamed below, is the only active object with that name.
            if (oldCut != null)
            {
                oldCut.name = "Cutscene (Base)";
                oldCut.SetActive(false);
            }

            IsFinished = false;
            _isSkippable = true;

            // Init Cutscene
            switch (dialog)
            {
                case CutscenesEn.Intro:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_1", _root);
                    _cutCollection = "scCutscene1";
                    _cutDuration = 66f;
                    break;
                // BikersRide (2) loads prefab 2 while FirstMurder (1) loads prefab 3; from
                // BusToVegas (3) up to VanKiller (16) the prefab number is the enum value plus
                // one, and from MeetingInWood (20) on it equals the value.
                case CutscenesEn.BikersRide:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_2", _root);
                    _cutCollection = "scCutscene2";
                    _cutDuration = 60.75f;
                    break;
                case CutscenesEn.FirstMurder:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_3", _root);
                    _cutCollection = "scCutscene3";
                    _cutDuration = 28f;
                    break;
                case CutscenesEn.BusToVegas:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_4", _root);
                    _cutCollection = "scCutscene4";
                    _cutDuration = 61f;
                    break;
                case CutscenesEn.PavementWalk:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_5", _root);
                    _cutCollection = "scCutscene5";
                    _cutDuration = 61.5f;
                    break;
                case CutscenesEn.RoadAccident:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_6", _root);
                    _cutCollection = "scCutscene6";
                    _cutDuration = 76f;
                    break;
                case CutscenesEn.SinkingYacht:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_7", _root);
                    _cutCollection = "scCutscene7";
                    _cutDuration = 75f;
                    break;
                case CutscenesEn.ForestCrash:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_8", _root);
                    _cutCollection = "scCutscene8";
                    _cutDuration = 95f;
                    break;
                case CutscenesEn.AmbulanceTrip:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_9", _root);
                    _cutCollection = "scCutscene9";
                    _cutDuration = 87f;
                    break;
                case CutscenesEn.PartyBus:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_10", _root);
                    _cutCollection = "scCutscene10";
                    _cutDuration = 54f;
                    break;
                case CutscenesEn.Campus:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_11", _root);
                    _cutCollection = "scCutscene11";
                    _cutDuration = 40f;
                    break;
                case CutscenesEn.Halloween:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_12", _root);
                    _cutCollection = "scCutscene12";
                    _cutDuration = 52f;
                    break;
                case CutscenesEn.NewsMessage:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_13", _root);
                    _cutCollection = "scCutscene13";
                    _cutDuration = 25f;
                    break;
                case CutscenesEn.MaskPickUp:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_14", _root);
                    _cutCollection = "scCutscene14";
                    _cutDuration = 25f;
                    break;
                case CutscenesEn.Underground:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_15", _root);
                    _cutCollection = "scCutscene15";
                    _cutDuration = 105.5f;
                    break;
                case CutscenesEn.Drugged:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_16", _root);
                    _cutCollection = "scCutscene16";
                    _cutDuration = 20.5f;
                    break;
                case CutscenesEn.VanKiller:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_17", _root);
                    _cutCollection = "scCutscene17";
                    _cutDuration = 45f;
                    break;
                case CutscenesEn.MeetingInWood:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_20", _root);
                    _cutCollection = "scCutscene20";
                    _cutDuration = 81f;
                    break;
                case CutscenesEn.InPoliceStation:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_21", _root);
                    _cutCollection = "scCutscene21";
                    _cutDuration = 67f;
                    break;
                case CutscenesEn.WithCop:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_22", _root);
                    _cutCollection = "scCutscene22";
                    _cutDuration = 36f;
                    break;
                case CutscenesEn.SelfAnalysis:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_23", _root);
                    _cutCollection = "scCutscene23";
                    _cutDuration = 35f;
                    break;
                case CutscenesEn.DumpTheMask:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_24", _root);
                    _cutCollection = "scCutscene24";
                    _cutDuration = 69f;
                    break;
                // Any unlisted value, such as a cast of 17, loads the Intro cutscene and its
                // 66-second length.
                default:
                    _cutScene = Core.GameObjectManager.GOManager.LoadFromResources("Cutscene/Cutscene_1", _root);
                    _cutCollection = "scCutscene1";
                    _cutDuration = 66f;
                    break;
            }

            // The clone is renamed to Cutscene, so the next Init's lookup by that name finds it
            // and moves it aside.
            _cutScene.name = "Cutscene";
            // If the prefab has no CutsceneComponent, the StartBeh call below throws.
            _cutComponent = _cutScene.GetComponent<CutsceneComponent>();

            _delta = Time.fixedDeltaTime;
            // Every timer count is in steps of this value, so 30 frames last 30 × 0.02 = 0.6 s
            // whatever the project's step was.
            Time.fixedDeltaTime = 0.02f;

            // inits
            CutsceneImageController.Init(_cutScene);
            // CutsceneAudioController gets no Init here, yet Destruct still tears it down.
            CutsceneBgController.Init(_cutScene, _cutCollection);
            CutsceneEffectController.Init(_cutScene);
            CutsceneAnimController.Init(_cutScene);
            CutsceneMovementController.Init(_cutScene);
            CutsceneOverlayController.Init(_cameraGui);
            CutsceneTextController.Init(_cameraGui);
            CutsceneZoomController.Init(_cameraZoom, _cutScene);

            // Starting BeH
            _cutComponent.StartBeh();

            // Starting CutsceneClock
            Pause(30, () => StartProgress(_cutScene));
        }

        /// <summary>
        /// Restores the fixed step and the sleep setting and clears pending timers before Destruct,
        /// so no queued callback fires after teardown.
        /// </summary>
        public static void CutsceneFinished()
        {
            Time.fixedDeltaTime = _delta;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            IsFinished = true;
            TimerList.Clear();
            // Resets the zoom and shows the logo again at the end of the cutscene.
            ShowLogo();
            IsCutscenePlaying = false;

            if (_progress != null)
            {
                _progress.gameObject.SetActive(false);
            }

            // Destruct drops the static references to the controllers and objects but does not
            // destroy the loaded GameObject.
            Destruct();
        }

        public static void Destruct()
        {
            CutsceneTextController.Destruct();
            CutsceneBgController.Destruct();
            CutsceneImageController.Destruct();
            CutsceneEffectController.Destruct();
            CutsceneAnimController.Destruct();
            CutsceneZoomController.Destruct();
            CutsceneAudioController.Destruct();
            CutsceneMovementController.Destruct();
            CutsceneOverlayController.Destruct();
            // _logo, _progress and _cutComponent keep their references after teardown until the
            // next Init replaces them.
            _root = null;
            _cameraZoom = null;
            _cameraGui = null;
            _cutScene = null;
        }

        /// <summary>
        /// The flag is cleared now and set again by PauseFinish after the given number of steps;
        /// for example, Pause(50) ends after 50 × 0.02 = 1 s.
        /// </summary>
        public static void Pause(int frames)
        {
            IsPaused = false;
            AddTimer(frames, PauseFinish);
        }
        /// <summary>
        /// The count is in fixed steps, not seconds.
        /// </summary>
        public static void Pause(int frames, Action act)
        {
            // Unlike the one-argument overload, this one leaves IsPaused unchanged.
            AddTimer(frames, act);
        }
        private static void PauseFinish()
        {
            IsPaused = true;
        }

        public void Update()
        {
            if (!IsFinished)
            {
                // A skip is requested either by the InControl Action1 button or by Escape.
                var mustSkip = (InputManager.ActiveDevice != null && InputManager.ActiveDevice.Action1.WasPressed)
                            || Input.GetKeyDown(KeyCode.Escape);
                if (mustSkip && _isSkippable == true)
                {
                    // The flag is cleared before anything else, so further presses while the skip
                    // overlay plays do nothing.
                    _isSkippable = false;
                    ShowLogo();
                    SkipCutscene();
                }
            }
        }

        public static void SkipCutscene()
        {
            // The teardown runs only when the overlay invokes this callback, so the cutscene keeps
            // its objects until then.
            CutsceneOverlayController.OverlayOnSkip(() =>
            {
                if (_cutComponent != null)
                {
                    _cutComponent.StopBeh();
                }
                // The timers are cleared here and again inside CutsceneFinished; the MainMenu load
                // starts only after teardown.
                TimerList.Clear();
                CutsceneFinished();
                Application.LoadLevel("MainMenu");
            });            
        }

        /// <summary>
        /// The logo is hidden after 30 fixed steps (0.6 s); when no Logo object exists, nothing is
        /// scheduled.
        /// </summary>
        private static void InitLogo()
        {
            _logo = GameObject.Find("Logo");
            if (_logo != null)
            {               
                Pause(30, () =>
                {
                    _logo.SetActive(false);
                });
            }
        }

        /// <summary>
        /// The zoom is reset even when there is no logo to show.
        /// </summary>
        private static void ShowLogo()
        {
            CutsceneZoomController.ResetZoom();
            if (_logo != null)
            {               
                _logo.SetActive(true);
            }
        }

        private static void InitProgressBar()
        {
            // Expects a Cinematic child under the GUI camera with a Progress child that carries a
            // tk2dClippedSprite.
            var cinematicGui = Core.GameObjectManager.GOManager.GetChildByName(_cameraGui.gameObject, "Cinematic");
            var progress = Core.GameObjectManager.GOManager.GetChildByName(cinematicGui, "Progress");
            _progress = progress.GetComponent<tk2dClippedSprite>();
        }

        /// <summary>
        /// The clip width grows linearly from 0 to 1 over _cutDuration; for Intro, starting 0.6 s
        /// after Init, the bar fills about 66.6 s after Init.
        /// </summary>
        public static void StartProgress(GameObject cut)
        {
            if (cut == null) return;

            // Any exception while setting up the tween is swallowed, leaving the bar in whatever
            // state it had reached.
            try
            {
                _progress.ClipRect = new Rect(0, 0, 0, 1);
                _progress.gameObject.SetActive(true);
                HOTween.To(_progress, _cutDuration, new TweenParms().Prop("ClipRect", new Rect(0, 0, 1, 1)).Ease(EaseType.Linear));
            }
            catch
            {
            }
        }

        public static void AddTimer(int cnt, Action onComplete, bool nullAfterComplete = true)
        {
            // A zero count runs the callback at once, in the caller's frame, and never touches
            // TimerList.
            if (cnt == 0)
            {
                if (onComplete != null)
                    onComplete.Invoke();
                _completed = true;
                return;
            }

            var timer = new TimerCustom();
            timer.InitTimer(cnt, () =>
            {
                if (onComplete != null)
                    onComplete.Invoke();
                _completed = true;
            }, nullAfterComplete);
            // TimerCustom receives nullAfterComplete as given; nothing here removes a finished
            // timer from the list.
            TimerList.Add(timer);
        }

        /// <summary>
        /// Timers only advance while a skip has not been requested, so pending callbacks freeze
        /// once the skip overlay starts.
        /// </summary>
        public void FixedUpdate()
        {
            if (!_isSkippable)
                return;

            // Count is read again on each pass, so a timer added by a callback is ticked in the
            // same pass, and a callback that clears the list ends the loop.
            for (var i = 0; i < TimerList.Count; i++)
            {
                TimerList[i].ProcessTimer();
            }
        }
    }
}
