/*
 * Plays the end-of-round screen for a Busted or Dead outcome over the GUI camera, then counts up
 * kills and shows a rank label. PlayMessage calls Init, which looks up the child objects and
 * prepares the chosen branch. It then starts either the lattice-and-stamp sequence or the
 * camera-pulse-and-blood sequence, and both branches end in AnimateMessage. AnimateMessage
 * registers AnimateKilled with FrameCreator, which steps the "n/all" counter and, on reaching the
 * kill count, shows the rank and then the continue text once. Update fires
 * OnCompleteAndPressButton on a new key or button press, and Destruct unregisters the per-frame
 * callbacks and destroys the objects.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Engine;
using Holoville.HOTween;
using UnityEngine;
using InControl;

namespace Assets.Scripts.Controllers.Game {
    
    public class WordsGuiManager : MonoBehaviour {
        public bool IsShow {get; set;}
        private GameObject _clip;
        private GameObject _bg;
        /// <summary>
        /// Outcome chosen in Init; AnimateMessage reads it to decide whether the shake has to be
        /// stopped and the camera position put back.
        /// </summary>
        private GameController.ShowMessageE _type;
        /// <summary>
        /// Set in Init to reveal the ContinueText child; AnimateKilled calls it once and then
        /// clears it, and the null check on _clip skips the reveal if the clip is gone.
        /// </summary>
        private Action OnComplete;
        /// <summary>
        /// Public hook set by the caller and invoked from Update.
        /// </summary>
        public System.Action OnCompleteAndPressButton;
        private App.View.TKText _points;
        private App.View.TKText _pointsShadow;
        private App.View.TKText _status;
        private App.View.TKText _statusShadow;
        private tk2dCamera _guiCamera;
        private int _killed;
        private int _all;
        private string _stat;
        /// <summary>
        /// Rank names keyed by the lowest kill percentage that earns them (0, 20, 60, 80, 95);
        /// InitStatuses fills it and Destruct empties it.
        /// </summary>
        private Dictionary<int, string[]> _statusDict = new Dictionary<int, string[]>();
        private bool _isPlaying = false;

        //police
        private GameObject _busted;
        private tk2dSprite _bustedSprite;
        private GameObject _lattice;
        private BustedLightsController _policeLights;
        /// <summary>
        /// Camera position saved before the busted shake starts; it is the centre of each random
        /// offset and the place the camera is put back to.
        /// </summary>
        private Vector3 _guiCameraPos;
        //dead
        private tk2dClippedSprite _deadSprite;
        private tk2dSpriteAnimator _deadAnim;
        /// <summary>
        /// One animator for each child Splatter1 to Splatter4; InitDead and RunBloodAnim both loop
        /// over exactly four.
        /// </summary>
        private tk2dSpriteAnimator[] _splatters = new tk2dSpriteAnimator[4];

        private int _currKilled = 0; //counter
        /// <summary>
        /// At 0.075 s per step the counter advances about 13 kills per second, so 20 kills take 1.5
        /// s.
        /// </summary>
        private float _changeDelay = 0.075f; //delay per digit change
        private float _currDelay; //current delay between digits
        
        /// <summary>
        /// Must run before the other methods here, since every lookup reads _clip. It hides both
        /// text lines and their shadows so nothing shows until the counter starts. The rank text is
        /// picked now, at random, so it stays fixed while the animation plays.
        /// </summary>
        public void Init(GameController.ShowMessageE type, int killed, int all) {
            _clip = gameObject;
            _bg = _clip.GetChildByName("Bg");
            _type = type;
            _bg.SetActive(true);
            _isPlaying = false;

            _points = new App.View.TKText(_clip.GetChildByName("Points"));
            _pointsShadow = new App.View.TKText(_points.GetContainer().GetChildByName("PointsShadow"));
            _points.SetActive(false);
            _pointsShadow.SetActive(false);
            _status = new App.View.TKText(_clip.GetChildByName("Status"));
            _statusShadow = new App.View.TKText(_status.GetContainer().GetChildByName("StatusShadow"));
            _status.SetActive(false);
            _statusShadow.SetActive(false);
            // Dictionary.Add throws on a repeated key, so the table has to be empty here; Destruct
            // clears it, which lets Init run again after it.
            InitStatuses();

            _killed = killed;
            _all = all;
            _stat = GetStatus(killed, all);
            // The GUI camera is found by object name; both branches shake or zoom it.
            _guiCamera = GameObject.Find("tk2dGuiCamera").GetComponent<tk2dCamera>();

            if(type == GameController.ShowMessageE.Busted) {
                InitBusted();
            } else if (type == GameController.ShowMessageE.Dead) {
                InitDead();
            }

            // Not run until AnimateKilled reaches the kill count.
            OnComplete = () => {
                if(_clip != null) {
                    _clip.GetChildByName("ContinueText").SetActive(true);   
                }
            };
        }

        private void InitStatuses() {
            _statusDict.Add(0, new string[] {"moppet", "noob", "easy bot", "kitty", "chicken", "loser", "try tutorial", "pussy"});
            _statusDict.Add(20, new string[] {"pacifist", "tiny crusher", "next time try better", "bot AI", "shot-knee", "peacewalker", "spectator", "support"});
            _statusDict.Add(60, new string[] {"weak reaper", "not casual", "partymaker", "benefactor", "beginner killer", "trainee", "typical guy", "curious deadman"});
            _statusDict.Add(80, new string[] {"beginner warrior", "almost assassin", "impudent biker", "local maniac", "bad aimbot", "failed punisher", "wrestler friend", "onion knight"});
            _statusDict.Add(95, new string[] {"human bean", "brute", "chaos champion", "savage gladiator", "party devil", "party animal", "ninja style", "dead can dance"});
        }
        /// <summary>
        /// Builds the screen and starts the animation for the outcome. For a type other than Busted
        /// or Dead only Init runs, so no animation starts and the counter never appears.
        /// </summary>
        public void PlayMessage(GameController.ShowMessageE type, int killed, int all) {
            if(_isPlaying) {
                return;
            }
            _isPlaying = true;
            Init(type, killed, all);
            IsShow = true;
            if(type == GameController.ShowMessageE.Busted) {
                AnimateLattice();
            } else if (type == GameController.ShowMessageE.Dead) {
                ShowBlood();
            }
        }

        #region POLICE
        private void InitBusted() {
            _busted = _clip.GetChildByName("Busted");
            _bustedSprite = _busted.GetComponent<tk2dSprite>();
            _busted.SetActive(false);
            _lattice = _clip.GetChildByName("Lattice");
            _lattice.SetActive(true);
            _policeLights = _clip.GetChildByName("BustedPoliceLights").AddComponent<BustedLightsController>();
            _policeLights.Init();
            _policeLights.Play();
            // A slight zoom-in held for the whole busted sequence; AnimateMessage sets it back to
            // 1.
            _guiCamera.ZoomFactor = 1.01f;
            _guiCameraPos = _guiCamera.transform.position;
        }
        /// <summary>
        /// Called every frame while registered with FrameCreator. Each call puts the camera at a
        /// new random point within 1.5 units of the saved position in x and y, keeping z. If the
        /// camera is gone, it removes itself instead.
        /// </summary>
        private void BustedCameraShake() {
            if(_guiCamera == null) {
                FrameCreator.RemoveNormal(BustedCameraShake);
                return;
            }
            Vector2 offset = UnityEngine.Random.insideUnitCircle * 1.5f;
            _guiCamera.transform.position = new Vector3(_guiCameraPos.x + offset.x, _guiCameraPos.y + offset.y, _guiCameraPos.z);
        }

        /// <summary>
        /// Timeline: the lattice moves to local (0, 0, 0.05) from 0.33 s to 0.66 s and starts the
        /// shake. It then jumps up to y 7 in 0.1 s and drops back in 0.05 s, handing over to
        /// AnimateStamp at about 0.81 s.
        /// </summary>
        private void AnimateLattice() {
            Sequence seq = new Sequence();
            seq.Insert(0.33f, HOTween.To(_lattice.transform, 0.33f, new TweenParms()
                .Prop("localPosition", new Vector3(0f, 0f, 0.05f))
                .Ease(EaseType.Linear)
                .OnComplete(() => {FrameCreator.AddNormal(BustedCameraShake);})
                ));
            seq.Append(HOTween.To(_lattice.transform, 0.1f, new TweenParms()
                .Prop("localPosition", new Vector3(0f, 7f, 0.05f))
                .Ease(EaseType.EaseOutCirc)
                ));
            seq.Append(HOTween.To(_lattice.transform, 0.05f, new TweenParms()
                .Prop("localPosition", new Vector3(0f, 0f, 0.05f))
                .Ease(EaseType.EaseOutCirc)
                .OnComplete(AnimateStamp)
                ));
            seq.Play();
        }

        /// <summary>
        /// The stamp starts fully transparent at three times its size. It fades in over 0.1 s while
        /// shrinking to normal size over 0.2 s, and EaseOutBack lets the scale pass below 1 before
        /// settling. The end of the scale tween starts the counter.
        /// </summary>
        private void AnimateStamp() {
            Sequence seq = new Sequence();
            _bustedSprite.color = new Color(1f, 1f, 1f, 0f);
            _bustedSprite.scale = new Vector3(3f, 3f, 1f);
            _busted.SetActive(true);
            seq.Insert(0f, HOTween.To(_bustedSprite, 0.1f, new TweenParms()
                .Prop("color", new Color(1f, 1f, 1f, 1f))
                .Ease(EaseType.Linear)
                ));
            seq.Insert(0f, HOTween.To(_bustedSprite, 0.2f, new TweenParms()
                .Prop("scale", new Vector3(1f, 1f, 1f))
                .Ease(EaseType.EaseOutBack)
                .OnComplete(AnimateMessage)
                ));
            seq.Play();
        }
        #endregion

        #region DEAD
        private void InitDead() {
            _deadSprite = _clip.GetChildByName("Blood").GetComponent<tk2dClippedSprite>();
            // A width of zero keeps the blood sprite fully clipped until ShowBlood tweens the
            // rectangle.
            _deadSprite.ClipRect = new Rect(1f, 0, 0f, 1f);
            _deadAnim = _clip.GetChildByName("Dead").GetComponent<tk2dSpriteAnimator>();
            _deadAnim.gameObject.SetActive(false);
            for(int i = 0; i < 4; i++) {
                _splatters[i] = _clip.GetChildByName("Splatter" + (i+1)).GetComponent<tk2dSpriteAnimator>();
                _splatters[i].gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Four quick 0.025 s zooms to 1.01, each eased back to 1, with pauses between them. The
        /// whole sequence lasts about 1.4 s, and its last step only holds the zoom at 1.
        /// </summary>
        private void DeadCameraShake() {
            Sequence seq = new Sequence();
            float duration = 0.025f;
            seq.Append(HOTween.To(_guiCamera, duration, new TweenParms()
                .Prop("ZoomFactor", 1.01f)
                .Ease(EaseType.EaseInQuint)
                ));

            seq.AppendInterval(0.33f);
            seq.Append(HOTween.To(_guiCamera, 0.15f, new TweenParms()
                .Prop("ZoomFactor", 1f)
                .Ease(EaseType.EaseInQuint)
                ));
            seq.Append(HOTween.To(_guiCamera, duration, new TweenParms()
                .Prop("ZoomFactor", 1.01f)
                .Ease(EaseType.EaseInQuint)
                ));
            seq.Append(HOTween.To(_guiCamera, 0.15f, new TweenParms()
                .Prop("ZoomFactor", 1f)
                .Ease(EaseType.EaseInQuint)
                ));
            seq.Append(HOTween.To(_guiCamera, duration, new TweenParms()
                .Prop("ZoomFactor", 1.01f)
                .Ease(EaseType.EaseInQuint)
                ));
                
            seq.AppendInterval(0.25f); 
            seq.Append(HOTween.To(_guiCamera, 0.15f, new TweenParms()
                .Prop("ZoomFactor", 1f)
                .Ease(EaseType.EaseInQuint)
                ));
            seq.Append(HOTween.To(_guiCamera, duration, new TweenParms()
                .Prop("ZoomFactor", 1.01f)
                .Ease(EaseType.EaseInQuint)
                ));
            seq.Append(HOTween.To(_guiCamera, 0.25f, new TweenParms()
                .Prop("ZoomFactor", 1f)
                .Ease(EaseType.EaseInQuint)
                ));

            

            seq.Append(HOTween.To(_guiCamera, duration, new TweenParms()
                .Prop("ZoomFactor", 1f)
                .Ease(EaseType.EaseInQuint)
                ));
            seq.Play();
        }

        /// <summary>
        /// The blood reveal waits 0.33 s, the same length as the pause after the first zoom pulse,
        /// then tweens the clip width from 0 to -1 over 0.25 s.
        /// </summary>
        private void ShowBlood() {
            DeadCameraShake();
            HOTween.To(_deadSprite, 0.25f, new TweenParms()
                .Prop("ClipRect", new Rect(1f, 0f, -1f, 1f))
                .Ease(EaseType.EaseOutQuad)
                .Delay(0.33f)
                .OnComplete(RunBloodAnim));
        }
        /// <summary>
        /// Swaps the clipped blood for the Dead animation and the four splatters; the end of the
        /// Dead clip, not of the splatters, starts the counter.
        /// </summary>
        private void RunBloodAnim() {
            _deadAnim.gameObject.SetActive(true);
            _deadSprite.gameObject.SetActive(false);
            for(int i = 0; i < 4; i ++) {
                _splatters[i].gameObject.SetActive(true);
                _splatters[i].Play();
            }
            _deadAnim.Play();
            _deadAnim.AnimationCompleted = (a, b) => {
                AnimateMessage();
            };
        }
        #endregion

        /// <summary>
        /// Common end point of both branches. It stops the busted shake and puts the camera back,
        /// resets the zoom, shows 0/all and hands the counting to AnimateKilled each frame.
        /// </summary>
        private void AnimateMessage() {
            if(_type == GameController.ShowMessageE.Busted) {
                FrameCreator.RemoveNormal(BustedCameraShake);
                _guiCamera.transform.position = _guiCameraPos;
                _guiCamera.ZoomFactor = 1f;
            } else {
                _guiCamera.ZoomFactor = 1f;
            }
            SetPoints(0);
            _points.SetActive(true);
            _pointsShadow.SetActive(true);
            // Counter and timer are reset here so a second run starts from zero again.
            _currKilled = 0; 
            _currDelay = 0f;
            FrameCreator.AddNormal(AnimateKilled);
        }

        /// <summary>
        /// Adds frame time until a full 0.075 s has built up, then moves the counter by one.
        /// Subtracting the step instead of zeroing keeps the remainder, so 0.08 s of build-up
        /// leaves 0.005 s toward the next step. At most one step happens per frame, so a low frame
        /// rate slows the count. With zero kills the first call goes straight to the rank.
        /// </summary>
        private void AnimateKilled() {
            if(_killed > 0) { //killing animation
                _currDelay += Time.deltaTime;
                if(_currDelay < _changeDelay) {
                    return;
                }
                _currDelay -= _changeDelay;
                _currKilled ++;
                SetPoints(_currKilled);
            } 
            // Once the counter matches the kill count, the rank is shown, this method removes
            // itself, and OnComplete runs once.
            if(_currKilled == _killed) {
                _status.SetActive(true);
                _statusShadow.SetActive(true);
                SetStatus(_stat);
                FrameCreator.RemoveNormal(AnimateKilled);
                if(OnComplete != null) {
                    OnComplete();
                    OnComplete = null;
                }
            }
        }

        #region GET
        /// <summary>
        /// Converts kills to a percentage and keeps the last threshold it reaches, walking keys in
        /// the order they were added. For 7 of 10 the percentage is 70, so 0, 20 and 60 pass and 80
        /// breaks the loop, giving the 60 list. With all at 0, the float division gives infinity
        /// for any kills, which picks 95. For 0 kills it gives NaN, which fails every test and
        /// keeps 0.
        /// </summary>
        private string GetStatus(int killed, int all) {
            float percent = (float)killed / all * 100f; //procent of killed
            int mkey = 0;
            foreach(int key in _statusDict.Keys) {
                if(percent >= key) {
                    mkey = key;
                } else {
                    break;
                }
            }
            string[] statList = _statusDict[mkey];
            // Random.Range with int arguments excludes the upper bound, so any entry of the list
            // can be picked; the name is translated before being upper-cased.
            string stat = Localisator.TranslateString(statList[UnityEngine.Random.Range(0, statList.Length)]);
            return stat.ToUpper();
        }
        #endregion
        #region SETTERS
        /// <summary>
        /// Writes the same "count/all" text, e.g. "3/10", to the label and its shadow.
        /// </summary>
        private void SetPoints(int point) {
            _points.SetText(point + "/" + _all);
            _pointsShadow.SetText(point + "/" + _all);
        }
        private void SetStatus(string stat) {
            _status.SetText(stat);
            _statusShadow.SetText(stat);
        }
        /// <summary>
        /// Reads the ContinueText child of _clip, so Init must have run first; it only sets the
        /// text, which OnComplete later makes visible.
        /// </summary>
        public void SetContinueMessage(string text) {
            App.View.TKText mesage = new App.View.TKText(_clip.GetChildByName("ContinueText"), false);
            mesage.SetText(text);
        }
        #endregion
        #region HELPERS
        /// <summary>
        /// Volume is the controller's sound volume times the options volume divided by 100, so the
        /// option is read as a percentage.
        /// </summary>
        private void PlaySound() {
            AudioController.Instance.PlayInstantAudio(AudioController.Instance.S_LETTERFALL, Vector3.zero,
                                AudioController.Instance.SoundVolume * GameOptionsController.Instance.GetSoundVolume()/100);
        }
        #endregion

        /// <summary>
        /// Unregisters the busted shake and the counter whichever branch ran, and clears the rank
        /// table so a later Init can fill it again. Destroying _clip destroys this component's own
        /// object.
        /// </summary>
        public void Destruct() {
            if(_policeLights != null) {
                _policeLights.Stop();
            }
            FrameCreator.RemoveNormal(BustedCameraShake);
            FrameCreator.RemoveNormal(AnimateKilled);
            _isPlaying = false;
            _statusDict.Clear();
            GOManager.Destroy(_bg);
            GOManager.Destroy(_clip);
        }

        /// <summary>
        /// Runs every frame while the component is active, apart from the animation state, so a
        /// press can trigger the callback before the count has finished.
        /// </summary>
        private void Update() {
            // Any keyboard key or gamepad button going down qualifies; one held from before does
            // not. The callback is cleared after one call, so it fires only once per assignment.
            if(Input.anyKeyDown || InputManager.ActiveDevice.AnyButtonWasPressed) {
                if(OnCompleteAndPressButton != null) {
                    OnCompleteAndPressButton();
                    OnCompleteAndPressButton = null;
                }
            }
        }
    }
}
