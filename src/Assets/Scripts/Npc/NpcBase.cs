/*
 * Wraps one spawned character clip and runs its per-frame upkeep, animation, death, stun, wake,
 * targeting and teardown. Init instantiates the clip and wires the NpcComps bundle. It registers
 * UpdateClipObject as a fixed-step callback and UpdateFaceAngle as a late-update callback, then
 * attaches the dialog, username-label, points, alternative-animation and slave helpers; most other
 * methods assume Init has finished. Each fixed step advances this NPC's timers, sets depth and
 * facing, applies status effects, pushes changed status to the slave controller and draws signs.
 * Kill turns the NPC into a body and releases shared game state such as targets, the npc counter
 * and police arrests. Destruct removes the frame callbacks and destroys the clip together with
 * anything parented under its face.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Char;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.AchievementController;
using Assets.Scripts.Controllers.Game.AchievementController.GOG;
using Assets.Scripts.Controllers.Game.TriggerController;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.Objects;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Item;
using Assets.Scripts.SceneObjects;
using Assets.Scripts.Utilites.Debug;
using Assets.Scripts.Utilites.Math;
using Assets.Scripts.Weapons;
using Assets.Scripts.Workshop;
using UnityEngine;

namespace Assets.Scripts.Npc
{
    /// <summary>
    /// This is a plain C# object, not a MonoBehaviour. It owns the instantiated clip through
    /// NpcComps and gets per-frame calls only through the FrameCreator callbacks that Init
    /// registers.
    /// </summary>
    public class NpcBase
    {
        /// <summary>
        /// Member names double as animation clip names, because LaunchAnimation looks clips up by
        /// ToString(). The int overload and the slave controller pass the numeric values, so
        /// renaming or renumbering a member changes which clip plays and what is sent.
        /// </summary>
        public enum AnimationTypeE
        {
            Stand = 0,
            Dead = 1,
            Dying = 2,
            Dance = 3,
            Walk = 4,
            PickSomebody = 5,
            PickedLoop = 6,
            Attack = 7,
            PointFinger = 8,
            CoverWithBag = 9,
            Arrest = 10,
            PickingBody = 11,
            BatonAttack = 12,
            Talk = 13,
            Squeeze = 14,
            Show = 15,
            Hide = 16,
            LowerBody = 17,
            SpecialWalk = 18,
            Fight = 19,
            LowKick = 20,
            BendDown = 21,
            BendUp = 22,
            Kiss1 = 23,
            Kiss2 = 24,
            Kiss3 = 25,
            GetUp = 26,
            Special = 27,
            Attack2 = 28,
            Attack3 = 29,
            ExhaustedGetUp = 30,
            ExhaustedGetDown = 31,
            Walk2 = 32,
            StartEngine = 33,
            Stand2 = 34,
            StealthWalk = 35,
            StealthStand = 36,
            Summon = 37,
            Run = 38,
            AttackJump = 39,
            AttackLooped = 40,
            Eat = 41,
            Shot = 42,
            Wait = 43,
            Wait1 = 44,
            Dead1 = 45,
            Fall = 46,
            StandWithGun = 47,
            ThrowGrenade = 48,
            WalkWithGun = 49,
            WalkWithWound = 50,
            Reload = 51
        }

        /// <summary>
        /// Translated once when the object is built, then reused as the label for the score added
        /// when a cop is killed.
        /// </summary>
        private readonly string _escapeString = Lang.Transl("Escape");
        private readonly NpcComps _npcCompsData = new NpcComps();
        private readonly PlayerPointsController playerPointsController = new PlayerPointsController();
        /// <summary>
        /// Extra offset added by GetReyCastPosition. ShiftRayCastCenter sets it, and it is zeroed
        /// on kill, on status reset and by ResetControllerToZeroPos.
        /// </summary>
        private Vector3 _rayCastPosShift = Vector3.zero;
        /// <summary>
        /// Sign anchor local position captured in Init, so ResetSignPosition can undo any number of
        /// ShiftSignPosition calls.
        /// </summary>
        private Vector3 _defaultSignPos = Vector3.zero;
        /// <summary>
        /// Holds the controller centre saved by ResetControllerToZeroPos for
        /// ResetControllerToDefaultPos to restore. A second zeroing before a restore overwrites it
        /// with zero.
        /// </summary>
        private Vector3 _defaultCharControllPos = Vector3.zero;
        private DialogController _dialogController;
        private TwitchUsernameNpcController _twitchUsernameNpcController;
        /// <summary>
        /// The current and previous path targets move together in SetPathTarget, which copies the
        /// current one into _prevTarget before replacing it.
        /// </summary>
        private TargetMono _currentTarget;
        private NpcInventory _npcInventory;
        private GameObject _dynamicTarget;
        private ObjectLayout _objectLayoutComp;
        private int _depthModifier;
        private bool _isInit;
        /// <summary>
        /// While true, UpdateFaceAngle forces the face back to the rotation saved in Init on every
        /// late update, so turning the clip does not turn the sprite.
        /// </summary>
        private bool _isFixedAngle = true;
        private int _instId;
        private int _bloodSpillCnt;
        /// <summary>
        /// Counts fixed steps between body searches in SearchBodyIterated.
        /// </summary>
        private int _bodySearchFilter;
        private int _playerSearchFilter;
        private TargetMono _prevTarget;
        /// <summary>
        /// Face world rotation captured in Init right after the component bundle is wired, and
        /// reapplied by UpdateFaceAngle.
        /// </summary>
        private Quaternion _rotation;
        private readonly SignController _signController = new SignController();

        public int npcId = 0;
        public NpcBaseAi BaseAiComp;
        /// <summary>
        /// When true, UpdateClipObject recomputes the clip's z from its transform on each fixed
        /// step, unless the NPC is static.
        /// </summary>
        public bool UpdateZcoords = true;
        public GameObject SpawnedSource = null;
        public ObjectLogger NpcLogger;
        public NpcSlaveController NpcSlaveController;
        public NpcSlaveReceiver NpcSlaveReceiver;
        public NpcStatusData StatusData = new NpcStatusData();
        public List<StatusEffectData> StatusEffectsList = new List<StatusEffectData>();
        public NpcParamsData ParamsData = new NpcParamsData();
        /// <summary>
        /// Chooses the highlight tint in SetHighLight. When a cop dies, Kill also uses it to find
        /// the player whose control may be restored.
        /// </summary>
        public int PlayerId = 0;
        public int CurrTrack = 0;
        public int CurrNodeInTrack = 0;
        public List<int> TrackIdList = new List<int>();
        public WorkshopEditItemData.OnCompleteTracksE OnCompleteTracks = WorkshopEditItemData.OnCompleteTracksE.Default;
        public string NameCache = string.Empty;
        public Weapon CurrWeapon = new Weapon(Weapon.WeaponTypeE.Fist, default(Vector2));
        /// <summary>
        /// Forwards to the component bundle. UpdateFaceAngle refills it from the child named Face
        /// when it is null, and Destruct sets it to null.
        /// </summary>
        public tk2dSprite Face { get { return _npcCompsData.Face; } set { _npcCompsData.Face = value; } }
        private bool _showVisionRay;
        private int _rayVisionCnt;
        private GameObject _rayVisionTarget;
        /// <summary>
        /// Timers advanced once per fixed step from UpdateClipObject. AddTimer appends to this list
        /// and DeleteTimers clears it.
        /// </summary>
        private List<TimerCustom> _timerList = new List<TimerCustom>();
        private AlternativeAnimation npcBaseAlternativeAnimation;

        /// <summary>
        /// Order matters here. _npcCompsData.Init must run before Face is read, and the dialog,
        /// username and points helpers all parent themselves to Face. If instantiation yields null
        /// the method returns with _isInit still false, so the position and name accessors stay
        /// no-ops. LaunchAnimation and SetPathTarget call NpcSlaveController, which is only created
        /// at the very end.
        /// </summary>
        public void Init(GameObject npcClip)
        {
            _npcCompsData.Clip = GOManager.Instantiate(npcClip);
            if (_npcCompsData.Clip == null)
            {
                Debug.Log("Npc clip is null");
                return;
            }

            _instId = _npcCompsData.Clip.GetInstanceID();
            _npcCompsData.Init(this);
            _rotation = this.Face.transform.rotation;
            // Registers the per-NPC frame work; Destruct removes both callbacks again.
            FrameCreator.AddFixed(UpdateClipObject);
            FrameCreator.AddLateUpdate(UpdateFaceAngle);
            AddLog("Inited");
            _defaultSignPos = _npcCompsData.SignAncor.transform.localPosition;
            SetName(_npcCompsData.Clip.name);
            _npcInventory = new NpcInventory(this);
            _signController.Init(this);
            InitDialogController();
            InitTwitchUsernameNpcController();
            playerPointsController.Init(Face.gameObject);
            NameCache = _npcCompsData.Clip.name;
            _npcCompsData.AiPathScript.Init(this);
            _isInit = true;

            // An AlternativeAnimation already on the prefab is reused as is. Otherwise one is
            // added, and only that path also calls InitDefaultAnimation.
            npcBaseAlternativeAnimation = _npcCompsData.Clip.GetComponent<AlternativeAnimation>();
            if (npcBaseAlternativeAnimation != null)
            {
                npcBaseAlternativeAnimation.Init(this);
            }
            else
            {
                npcBaseAlternativeAnimation = _npcCompsData.Clip.AddComponent<AlternativeAnimation>();
                npcBaseAlternativeAnimation.Init(this);
                npcBaseAlternativeAnimation.InitDefaultAnimation();
            }

            // Reads the clip name through ClipNameStartsWith, so it has to run after the clip
            // exists.
            DefineGender();

            NpcSlaveController = new NpcSlaveController();
            NpcSlaveController.Init(this);
            NpcSlaveReceiver = new NpcSlaveReceiver();
            NpcSlaveReceiver.Init(this);
        }

        public int GetinstId()
        {
            return _instId;
        }

        public ControllData GetNpcControllData()
        {
            return BaseAiComp.GetNpcControllData();
        }

        public bool IsInit()
        {
            return _isInit;
        }

        public NpcComps GetNpcCompsData()
        {
            return _npcCompsData;
        }

        /// <summary>
        /// Runs every late update. It logs and gives up if the clip is gone, tries to recover Face
        /// by child name, and restarts the default behaviour whenever the AI has no behaviour tree
        /// or external behaviour. A carried NPC gets its clip angles zeroed and copies the
        /// carrier's face rotation, so it turns with the carrier's sprite. Otherwise, with the
        /// fixed-angle flag set, the face is pinned to the saved rotation and the vision ray is
        /// refreshed.
        /// </summary>
        public void UpdateFaceAngle()
        {
            if (_npcCompsData.Clip == null)
            {
                Debug.Log("Npc crashes: " + NameCache);
                return;
            }

            if (Face == null)
            {
                Face = GOManager.GetChildByName(_npcCompsData.Clip, "Face").GetComponent<tk2dSprite>();
            }

            if (Face == null)
            {
                Debug.Log("Npc crashes: " + NameCache);
                return;
            }

            if (BaseAiComp.BehaviourTree == null || BaseAiComp.BehaviourTree.ExternalBehavior == null)
            {
                BaseAiComp.LaunchDefaultBeh();
            }

            if (StatusData.CarryingNpc == null)
            {
                if (_isFixedAngle && Face != null)
                {
                    Face.transform.rotation = _rotation;
                    UpdateRayVisionTarget();
                }
            }
            else
            {
                _npcCompsData.Clip.transform.eulerAngles = Vector3.zero;
                Face.transform.rotation = StatusData.CarryingNpc.Face.transform.rotation;
            }
        }

        /// <summary>
        /// Removing first keeps the search callback from being registered twice, so repeated
        /// activation still searches at a single rate.
        /// </summary>
        public void ActivateBodySearch()
        {
            StopBodySearch();
            FrameCreator.AddFixed(SearchBodyIterated);
        }

        public void StopBodySearch()
        {
            FrameCreator.RemoveFixed(SearchBodyIterated);
        }

        /// <summary>
        /// The counter rises once per fixed step, and the search runs when it passes 45.
        /// BaseAiComp.SearchBody is therefore called on every 46th step: starting from 0, the first
        /// search happens on step 46 and the counter returns to 0.
        /// </summary>
        private void SearchBodyIterated()
        {
            ++_bodySearchFilter;
            if (_bodySearchFilter > 45)
            {
                _bodySearchFilter = 0;
                if (BaseAiComp != null)
                {
                    BaseAiComp.SearchBody();
                }
            }
        }

        /// <summary>
        /// Fixed-step upkeep. Timers are processed first, even when the clip is missing; after that
        /// come depth, facing, status effects, slave sync and sign drawing.
        /// </summary>
        private void UpdateClipObject()
        {
            _timerList.ForEach((e) => { e.ProcessTimer(); });
            if (_npcCompsData.Clip == null)
            {
                Debug.Log("Somehthing wrong with this guy: " + NameCache);
                return;
            }

            if (UpdateZcoords)
            {
                if (!(BaseAiComp.Npc.StatusData.IsStatic))
                {
                    var z = GOManager.FixZIndex(_npcCompsData.Clip.transform);
                    GOManager.SetZ(_npcCompsData.Clip, z, false);
                }
            }

            // Facing follows clip rotation only for a non-player, or for a player the game is not
            // letting the user control. A z angle strictly between 90 and 270 degrees flips the
            // face: z = 180 flips, while z = 90 or z = 300 does not.
            if (!StatusData.IsPlayer || !GameController.Instance.PlayerCanControll)
            {
                if (_npcCompsData.Clip.transform.eulerAngles.z > 90f)
                {
                    if (_npcCompsData.Clip.transform.eulerAngles.z < 270f)
                    {
                        Flipped(true);
                    }
                    else
                    {
                        Flipped(false);
                    }
                }
                else
                {
                    Flipped(false);
                }
            }

            StatusEffectController.ProcessNpcEffect(this);

            // Status reaches the slave controller only on steps where NeedUpdate is set.
            if (StatusData.NeedUpdate)
            {
                NpcSlaveController.SendStatusDataToSlave();
            }

            _signController.DrawSigns();
        }

        public void AddLog(string log)
        {
        }

        /// <summary>
        /// Timers advance only inside UpdateClipObject, so cnt is counted in fixed steps of this
        /// NPC's upkeep.
        /// </summary>
        public void AddTimer(int cnt, Action onComplete, bool nullAfterComplete = true)
        {
            var timer = new TimerCustom();
            timer.InitTimer(cnt, onComplete, nullAfterComplete);
            _timerList.Add(timer);
        }

        /// <summary>
        /// Asks every timer in the list to drop the given callback; a timer that does not hold it
        /// has nothing to remove.
        /// </summary>
        public void RemoveTimerAction(Action onComplete)
        {
            foreach (var timer in _timerList)
            {
                timer.RemoveCustomAction(onComplete);
            }
        }

        public void DeleteTimers()
        {
            _timerList.Clear();
        }

        /// <summary>
        /// Only the flag is kept. UpdateFaceAngle reads it to decide whether to pin the face to the
        /// rotation saved in Init.
        /// </summary>
        public void SetFixedAngle(int angle, bool fixangle)
        {
            _isFixedAngle = fixangle;
        }

        /// <summary>
        /// Mirrors the face with a negative x scale and records the state in StatusData.IsFlipped.
        /// StartSawFlaresEmmiter reads that flag to place the chainsaw emitters.
        /// </summary>
        public void Flipped(bool isFlipped)
        {
            if (Face == null)
            {
                return;
            }

            if (isFlipped)
            {
                Face.scale = new Vector3(-1f, 1f, 1f);
                StatusData.IsFlipped = true;
            }
            else
            {
                Face.scale = new Vector3(1f, 1f, 1f);
                StatusData.IsFlipped = false;
            }
        }

        /// <summary>
        /// Shifts add up until ResetSignPosition restores the position captured in Init.
        /// </summary>
        public void ShiftSignPosition(Vector3 shift)
        {
            _npcCompsData.SignAncor.transform.localPosition += shift;
        }

        public void ResetSignPosition()
        {
            _npcCompsData.SignAncor.transform.localPosition = _defaultSignPos;
        }

        public void ShiftRayCastCenter(Vector3 shift)
        {
            _rayCastPosShift = shift;
        }

        /// <summary>
        /// Saves the current centre before zeroing it and also clears the ray-cast shift, so each
        /// call should be paired with ResetControllerToDefaultPos. It returns true whether or not a
        /// controller exists.
        /// </summary>
        public bool ResetControllerToZeroPos()
        {
            if (_npcCompsData.CharController != null)
            {
                _defaultCharControllPos = _npcCompsData.CharController.center;
                _npcCompsData.CharController.center = Vector3.zero;
                _rayCastPosShift = Vector3.zero;
            }

            return true;
        }

        /// <summary>
        /// Adds the clip position, the controller centre when a controller exists, and the ray-cast
        /// shift. A clip at (10, 20, 0) with centre (0, 15, 0) and no shift gives (10, 35, 0). With
        /// no clip it falls back to Vector3.one plus the shift. GetArea and UpdateSpecEffect sample
        /// areas at this point.
        /// </summary>
        public Vector3 GetReyCastPosition()
        {
            if (_npcCompsData.CharController != null)
            {
                if (_npcCompsData.Clip != null)
                {
                    return _npcCompsData.Clip.transform.position + _npcCompsData.CharController.center + _rayCastPosShift;
                }
            }
            else
            {
                if (_npcCompsData.Clip != null)
                {
                    return _npcCompsData.Clip.transform.position + _rayCastPosShift;
                }
            }

            return Vector3.one + _rayCastPosShift;
        }

        public void ActivateWinStar(bool state)
        {
            if (_npcCompsData.WinStar != null)
            {
                _npcCompsData.WinStar.SetActive(state);
            }
        }

        /// <summary>
        /// PlayerId 1 to 4 each get their own tint, and any other id shares player 3's tint. The
        /// tint is only written when turning the highlight on, while the highlight object's active
        /// state follows the argument whenever a highlight exists.
        /// </summary>
        public void SetHighLight(bool state)
        {
            tk2dBaseSprite sprite = null;
            if (_npcCompsData.Highlight != null)
            {
                sprite = _npcCompsData.Highlight.GetComponent<tk2dBaseSprite>();
            }

            if (state && sprite != null)
            {
                if (this.PlayerId == 1)
                {
                    sprite.color = new Color32(106, 255, 58, 198);
                }
                else if(this.PlayerId == 2)
                {
                    sprite.color = new Color32(32, 61, 255, 255);
                }
                else if(this.PlayerId == 3)
                {
                    sprite.color = new Color32(197, 32, 255, 255);
                }
                else if(this.PlayerId == 4)
                {
                    sprite.color = new Color32(255, 230, 32, 214);
                }
                else
                { 
                    sprite.color = new Color32(197, 32, 255, 255); 
                }
            }

            if (_npcCompsData.Highlight != null)
            {
                _npcCompsData.Highlight.gameObject.SetActive(state);
            }
        }

        /// <summary>
        /// Restores the centre saved by ResetControllerToZeroPos. Without a controller nothing
        /// changes, and it returns true either way.
        /// </summary>
        public bool ResetControllerToDefaultPos()
        {
            if (_npcCompsData.CharController != null)
            {
                _npcCompsData.CharController.center = _defaultCharControllPos;

                // Keeps the x and y rotation parts and takes away the turn about z.
                _npcCompsData.Clip.transform.rotation = new Quaternion(
                    _npcCompsData.Clip.transform.rotation.x,
                    _npcCompsData.Clip.transform.rotation.y,
                    0f,
                    1f);
            }

            return true;
        }

        /// <summary>
        /// If the alternative animation set is active but has no clip with this name, it is
        /// switched back to the default set before the lookup. A name still missing from the
        /// library is skipped without any message. The slave controller is told only when the clip
        /// is not already playing, so a call repeated every frame sends it once.
        /// </summary>
        public void LaunchAnimation(NpcBase.AnimationTypeE animation)
        {
            AddLog("Attempt to Play: " + animation);
            if (GetNpcBaseAlternativeAnimation() != null && GetNpcBaseAlternativeAnimation().ActiveAlternativeAnimation)
            {
                if (_npcCompsData.AnimatorComp.GetClipByName(animation.ToString()) == null)
                {
                    GetNpcBaseAlternativeAnimation().SwitchAnimationToType(AlternativeAnimation.AnimationTypeE.Default);
                }
            }

            if (_npcCompsData.AnimatorComp != null)
            {
                if (_npcCompsData.AnimatorComp.GetClipByName(animation.ToString()) != null)
                {
                    if (!_npcCompsData.AnimatorComp.IsPlaying(animation.ToString()))
                    {
                        NpcSlaveController.LaunchAnimation(Convert.ToInt32(animation));
                    }

                    _npcCompsData.AnimatorComp.Play(animation.ToString());
                    AddLog("Play: " + animation);

                    // While Walk is playing, the playback rate follows path speed: a speed of 1.2
                    // gives 13.2 frames per second.
                    if (_npcCompsData.AnimatorComp.IsPlaying("Walk"))
                    {
                        _npcCompsData.AnimatorComp.ClipFps = _npcCompsData.AiPathScript.Speed * 11f;
                    }
                }
            }
        }

        /// <summary>
        /// There is no range check. An int outside the enum turns into a numeric name, which
        /// matches no clip, so nothing plays.
        /// </summary>
        public void LaunchAnimation(int intAnimation)
        {
            LaunchAnimation((AnimationTypeE)intAnimation);
        }

        /// <summary>
        /// Run and Walk get a random offset: BiasedRandom picks from -3 to 3 with the paired
        /// weights, and the result is scaled by 0.05. A draw of 2 therefore turns a base speed of
        /// 1.0 into 1.1. SuperFastRun ignores the table value and always uses 3.5. The speed, the
        /// NotSlow flag and the speed type are written to the path script together.
        /// </summary>
        public void SetCurrSpeed(NpcParamsData.SpeedE speedType, bool notSlow = false)
        {
            float speed = ParamsData.GetSpeedByTid(speedType);

            if (speedType == NpcParamsData.SpeedE.Run || speedType == NpcParamsData.SpeedE.Walk)
            {
                speed += (0.05f) * MathHelper.BiasedRandom(
                    new[] { -3, -2, -1, 0, 1, 2, 3 },
                    new[] { 00020, 00030, 00045, 00050, 00045, 00030, 00020 });
            }
            else if (speedType == NpcParamsData.SpeedE.SuperFastRun)
            {
                speed = 3.5f;
            }

            _npcCompsData.AiPathScript.NotSlow = notSlow;

            _npcCompsData.AiPathScript.Speed = speed;

            _npcCompsData.AiPathScript.CurrSpeedType = speedType;
        }

        /// <summary>
        /// Nothing happens unless NpcStatusDataController reports CanBeKilled. IsStuned,
        /// IsCallingCops and IsDrunkSleep are read for achievements, target release and the choice
        /// of death animation before the block further down clears them, so any new check on those
        /// flags belongs above that block.
        /// </summary>
        public void Kill()
        {
            if (NpcStatusDataController.CompareToStatus(this, NpcStatusDataController.StatusE.CanBeKilled))
            {
                // A named character hands its username back to the server count before its label
                // is torn down.
                if (HasTwitchUserName())
                {
                    App.Server.ServerRequest.DecreaseNamedCharacterCount(_twitchUsernameNpcController.GetTwitchUserName());
                    _twitchUsernameNpcController.Destruct();
                }
                AddLog("NpcBase::Kill");
                BaseAiComp.StopAllChains(false);
                BehaviourController.StopBehavior(BaseAiComp.BehaviourTree);

                AudioController.Instance.PlayAudio(AudioController.Instance.S_NPCHIT);

                // Each achievement is reported through the enum that IsGOG selects, and both
                // branches carry the same state name.
                if (!GameOptionsController.Instance.IsGOG)
                {
                    AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.KillWithoutAlarm);
                }
                else
                {
                    AchievementController.Instance.ProcessAchievement(GOGStatsAndAchievements.EClientGameState.KillWithoutAlarm);
                }

                // NPCs in drunk sleep skip releasing their current target.
                if (!StatusData.IsDrunkSleep)
                {
                    TargetController.ReleaseTarget(this, GetCurrentTarget());
                }

                // Removal happens here, before the remaining-cop check further down reads the Cop
                // list.
                NpcController.RemoveFromSpecList(this);

                if (StatusData.IsStuned)
                {
                    if (!GameOptionsController.Instance.IsGOG)
                    {
                        AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.KillStuned);
                    }
                    else
                    {
                        AchievementController.Instance.ProcessAchievement(GOGStatsAndAchievements.EClientGameState.KillStuned);
                    }
                }

                if (StatusData.IsCallingCops)
                {
                    if (!GameOptionsController.Instance.IsGOG)
                    {
                        AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.KillCallingCop);
                    }
                    else
                    {
                        AchievementController.Instance.ProcessAchievement(GOGStatsAndAchievements.EClientGameState.KillCallingCop);
                    }
                }

                if (_npcCompsData.Clip.name.Contains("Thief"))
                {
                    if (!GameOptionsController.Instance.IsGOG)
                    {
                        AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.KillVegasThieves);
                    }
                    else
                    {
                        AchievementController.Instance.ProcessAchievement(GOGStatsAndAchievements.EClientGameState.KillVegasThieves);
                    }
                }

                if (BaseAiComp.IsMerchant())
                {
                    BaseAiComp.RemoveInvisibleItemSpawner();
                }

                // Bodies this caller had spotted are marked as no longer reported to the cops.
                if (StatusData.IsCallingCops)
                {
                    StatusData.SpotedBodyList.ForEach((e) =>
                    {
                        e.StatusData.IsReportedToCops = false;
                    });
                }

                // Stunned or drunk-sleeping NPCs go straight to Dead. Others play Dying first when
                // the library has that clip, and its completion callback switches to Dead and
                // leaves a blood trace. Blood is skipped for static NPCs and while alternative
                // animation is active. The callback clears itself so later clips do not trigger it
                // again.
                if (StatusData.IsStuned || StatusData.IsDrunkSleep)
                {
                    LaunchAnimation(AnimationTypeE.Dead);
                    if (!StatusData.IsStatic && !GetNpcBaseAlternativeAnimation().ActiveAlternativeAnimation)
                    {
                        CreateBloodTrace();
                    }

                    _npcCompsData.AnimatorComp.AnimationCompleted = null;
                }
                else
                {
                    if (_npcCompsData.AnimatorComp.GetClipByName(AnimationTypeE.Dying.ToString()) != null)
                    {
                        LaunchAnimation(AnimationTypeE.Dying);

                        _npcCompsData.AnimatorComp.AnimationCompleted = (a, b) =>
                        {
                            LaunchAnimation(AnimationTypeE.Dead);
                            if (!StatusData.IsStatic && !GetNpcBaseAlternativeAnimation().ActiveAlternativeAnimation)
                            {
                                CreateBloodTrace();
                            }

                            _npcCompsData.AnimatorComp.AnimationCompleted = null;
                        };
                    }
                    else
                    {
                        LaunchAnimation(AnimationTypeE.Dead);
                    }
                }

                // The flag lets the npc counter drop at most once, whichever of Kill or Destruct
                // runs first.
                if (ParamsData.GetAffectedOnCounter())
                {
                    NpcController.ChangeNpcCounter(-1);
                    ParamsData.SetAffectedOnCounter(false);
                }

                // For a player, the death message waits 60 fixed steps and then appears only if no
                // other player is left.
                if (StatusData.IsPlayer)
                {
                    GameController.Instance.GetScreenInventory().RemoveTracedNpc(this);
                    AddTimer(60, () =>
                    {
                        if (NpcController.CheckIsPlayerLast())
                        {
                            GameController.Instance.ShowMessage(GameController.ShowMessageE.Dead);
                        }
                    });
                    StatusData.CanBeControlled = false;
                    GameController.Instance.ActivateRedFlash();

                    if (!GameOptionsController.Instance.IsGOG)
                    {
                        AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.Die);
                    }
                    else
                    {
                        AchievementController.Instance.ProcessAchievement(GOGStatsAndAchievements.EClientGameState.Die);
                    }

                    AlienFXLightsController.Instance.PlayWinLight();
                }

                // Only non-players drop their inventory.
                if (!StatusData.IsPlayer)
                {
                    _npcInventory.DropItems();
                }

                StatusEffectsList.Clear();
                ShiftRayCastCenter(Vector3.zero);
                StatusData.CanSearchBodies = false;
                StatusData.IsDead = true;
                _npcCompsData.AiPathScript.enabled = false;
                _npcCompsData.SeekerScript.enabled = false;
                StatusData.IsStunable = false;
                StatusData.IsStuned = false;
                StatusData.IsCallingCops = false;
                StatusData.IsHandcuffs = false;
                StatusData.IsAlerted = false;
                StatusData.IsMassacreMode = false;
                StatusData.AgressiveVampire = false;
                StatusData.IsExhausted = false;

                // Killing a cop scores 200 under the escape label and fires the kill_cop trigger.
                // If the cop was carrying the last player's body, the death message is shown
                // before the body is dropped.
                if (StatusData.IsCop)
                {
                    GameController.Instance.AddScoreEscape(200, _escapeString);
                    TriggerController.Instance.ProcessTriggerListener("kill_cop", string.Empty, 1);
                    if (!GameOptionsController.Instance.IsGOG)
                    {
                        AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.EscapeFromCop);
                    }
                    else
                    {
                        AchievementController.Instance.ProcessAchievement(GOGStatsAndAchievements.EClientGameState.EscapeFromCop);
                    }

                    if (StatusData.CarriedBody != null)
                    {
                        if (StatusData.CarriedBody.StatusData.IsPlayer && NpcController.CheckIsPlayerLast())
                        {
                            GameController.Instance.ShowMessage(GameController.ShowMessageE.Dead);
                        }

                        BaseAiComp.DropCarriedBody();
                    }

                    // The arrest is cancelled and its handcuffs removed only when nobody is
                    // calling the cops and the Cop list is empty.
                    if (GameController.Instance.PoliceArrestNpc != null)
                    {
                        if (!NpcController.IsSomeoneCallingCops())
                        {
                            if (NpcController.GetSpecList(NpcAiController.NpcAiTypeE.Cop).Count <= 0)
                            {
                                GameController.Instance.PoliceArrestNpc.StatusData.IsHandcuffs = false;
                                GameController.Instance.PoliceArrestNpc = null;
                            }
                        }
                    }

                    // Control is handed back only if the player with this NPC's PlayerId is
                    // neither dead nor stunned.
                    if (NpcController.GetPlayer(PlayerId) != null)
                    {
                        if (!NpcController.GetPlayer(PlayerId).StatusData.IsDead && !NpcController.GetPlayer(PlayerId).StatusData.IsStuned)
                        {
                            if (!GameController.Instance.PlayerCanControll)
                            {
                                GameController.Instance.PlayerCanControll = true;
                            }
                        }
                    }
                }

                FrameCreator.RemoveFixed(SearchBodyIterated);
                StopBodySearch();
                // A disintegrating body vanishes after a random 200 to 349 fixed steps, because
                // Random.Range with int bounds excludes the upper value.
                if (StatusData.IsDisintigratable)
                {
                    AddTimer(UnityEngine.Random.Range(200, 350), Disintegrate);
                }

                if (_npcCompsData.RayToDeadBody != null)
                {
                    _npcCompsData.RayToDeadBody.gameObject.SetActive(false);
                }

                // Killing the GettoDealer completes that level.
                if (StatusData.NpcAiType == NpcAiController.NpcAiTypeE.GettoDealer)
                {
                    TriggerActions.CompleteGettoLevel();
                }

                SetHighLight(false);
                _npcCompsData.SwimmingPoolWater.gameObject.SetActive(false);

                // The dialog and username helpers are torn down at death rather than left for
                // Destruct.
                _dialogController.Destruct();
                _twitchUsernameNpcController.Destruct();
            }
        }

        /// <summary>
        /// Without a blood smash emitter the NPC is destroyed at once. Otherwise the emitter plays
        /// at local y -30 and the face renderer is hidden when emission stops.
        /// NpcController.DestructNpc runs only once the particles are cleared, so removal waits for
        /// the effect.
        /// </summary>
        private void Disintegrate()
        {
            if (_npcCompsData.BloodSmashEmmiter == null)
            {
                NpcController.DestructNpc(this);
                return;
            }
            _npcCompsData.BloodSmashEmmiter.PlayEmitter();
            GOManager.SetY(_npcCompsData.BloodSmashEmmiter.gameObject, -30f, true);

            _npcCompsData.BloodSmashEmmiter.OnClearParticlesAction = () =>
            {
                NpcController.DestructNpc(this);
            };

            _npcCompsData.BloodSmashEmmiter.OnStopAction = () =>
            {
                if (Face != null)
                {
                    Face.GetComponent<Renderer>().enabled = false;
                }
            };
        }

        public void ShowDogFlare()
        {
            _npcCompsData.DogFlare.PlayEmitter();
            GOManager.SetY(_npcCompsData.DogFlare.gameObject, -20f, true);
        }

        public void StartBloodSpillCounter()
        {
            _npcCompsData.BloodSpillEmmiter.PlayEmitter();
        }

        public void StartBloodSmashEmmiter()
        {
            if (_npcCompsData.BloodSmashEmmiter != null)
            {
                _npcCompsData.BloodSmashEmmiter.PlayEmitter();
            }
        }

        /// <summary>
        /// Nothing happens without a smoke emitter. The flares version below also realigns both
        /// emitters to the current facing before starting or stopping.
        /// </summary>
        public void StartSawSmokeEmmiter(bool state)
        {
            if (_npcCompsData.SawSmokeEmmiter == null)
            {
                return;
            }

            if (state)
            {
                _npcCompsData.SawSmokeEmmiter.PlayEmitter();
            }
            else
            {
                _npcCompsData.SawSmokeEmmiter.StopEmitter();
            }
        }

        public void StartSawFlaresEmmiter(bool state)
        {
            if (_npcCompsData.SawFlaresEmmiter == null)
            {
                return;
            }

            FlipChainSawEmmiters(StatusData.IsFlipped);

            if (state)
            {
                _npcCompsData.SawFlaresEmmiter.PlayEmitter();
            }
            else
            {
                _npcCompsData.SawFlaresEmmiter.StopEmitter();
            }
        }

        /// <summary>
        /// Mirrors both saw emitters and places the flares on the facing side: local x = 20 when
        /// flipped, -20 otherwise.
        /// </summary>
        private void FlipChainSawEmmiters(bool flipped)
        {
            _npcCompsData.SawFlaresEmmiter.FlipParams(flipped);
            _npcCompsData.SawSmokeEmmiter.FlipParams(flipped);

            if (flipped)
            {
                GOManager.SetX(_npcCompsData.SawFlaresEmmiter.gameObject, 20f, true);
            }
            else
            {
                GOManager.SetX(_npcCompsData.SawFlaresEmmiter.gameObject, -20f, true);
            }
        }

        private void SpillBloodCheck()
        {
        }

        /// <summary>
        /// Stops the spill emitter and removes SpillBloodCheck from any timer that holds it.
        /// </summary>
        public void StopBloodSpillCounter()
        {
            _npcCompsData.BloodSpillEmmiter.StopEmitter();
            RemoveTimerAction(SpillBloodCheck);
        }

        /// <summary>
        /// Places the blood spot at a local x of clip.right.x times a random value between -15 and
        /// -10. With right.x = 1 the spot lands between -15 and -10, and with right.x = -1 between
        /// 10 and 15; y and z stay as they were.
        /// </summary>
        public void CreateBloodTrace()
        {
            if (_npcCompsData.BloodSpotEmmiter != null)
            {
                _npcCompsData.BloodSpotEmmiter.transform
                    .localPosition = new Vector3(_npcCompsData.Clip.transform.right.x * UnityEngine.Random.Range(-10f, -15f), _npcCompsData.BloodSpotEmmiter.transform.localPosition.y, _npcCompsData.BloodSpotEmmiter.transform.localPosition.z);
                _npcCompsData.BloodSpotEmmiter.PlayEmitter();
            }
        }

        public void SetNpcFixedAngle(int angle, bool fixangle)
        {
            SetFixedAngle(angle, fixangle);
        }

        /// <summary>
        /// The position and name accessors do nothing, or return zero, until Init has finished.
        /// </summary>
        public void SetPostion(Vector3 position)
        {
            if (!_isInit)
            {
                return;
            }

            _npcCompsData.Clip.transform.position = position;
        }

        public Vector3 GetPostion()
        {
            if (!_isInit)
            {
                return Vector3.zero;
            }

            return _npcCompsData.Clip.transform.position;
        }

        public void SetName(string name)
        {
            if (!_isInit)
            {
                return;
            }

            _npcCompsData.Clip.name = name;
        }

        public TargetMono GetCurrentTarget()
        {
            return _currentTarget;
        }

        public void OccupyCurrentTarget()
        {
            if (_currentTarget != null)
            {
                _currentTarget.Occupied = true;
            }
        }

        public TargetMono GetPrevTarget()
        {
            return _prevTarget;
        }

        public void SetPrevTarget(TargetMono target)
        {
            _prevTarget = target;
        }

        /// <summary>
        /// Does nothing without a dynamic target. Old path data is released before the new target
        /// and path search are set, and the completion callback replaces any earlier one instead of
        /// being added to it.
        /// </summary>
        public void GoToDynamicTarget(Action onPathcomplete, bool chaseTarget)
        {
            if (_dynamicTarget != null)
            {
                AddLog("GoToDynamicTarget");
                _npcCompsData.AiPathScript.ReleasePathData();
                _npcCompsData.AiPathScript.SetTarget(_dynamicTarget.transform, chaseTarget);
                _npcCompsData.AiPathScript.SearchPath(_dynamicTarget.transform);
                _npcCompsData.AiPathScript.OnPathCompleteAction = onPathcomplete;
            }
        }

        /// <summary>
        /// No previous target with a current one counts as a change. Two nulls, or the same
        /// reference twice, count as equal.
        /// </summary>
        public bool NewTargetEgualPrevious()
        {
            if (_prevTarget == null && _currentTarget != null)
            {
                return false;
            }

            return _currentTarget == _prevTarget;
        }

        /// <summary>
        /// A null argument is ignored, so this method cannot clear the dynamic target.
        /// </summary>
        public void SetDynamicTarget(GameObject obj)
        {
            if (obj != null)
            {
                AddLog("SetDynamicTarget: " + obj.name + " " + obj.gameObject.transform.GetInstanceID());
                _dynamicTarget = obj;
            }
        }

        public GameObject GetDynamicTarget()
        {
            return _dynamicTarget;
        }

        /// <summary>
        /// The old current target becomes the previous one even when the new target is null, and
        /// every change is passed to the slave controller.
        /// </summary>
        public void SetPathTarget(TargetMono target)
        {
            if (target != null)
            {
                AddLog("SetPathTarget: " + target.targetMonoId + " " + target.gameObject.transform.GetInstanceID());
            }

            _prevTarget = _currentTarget;
            _currentTarget = target;
            NpcSlaveController.SelectTarget(_currentTarget);
        }

        /// <summary>
        /// Loads the dialog prefab and hangs it under Face at local y 45 and z -4.7 with unit
        /// scale, so Face must already be set.
        /// </summary>
        private void InitDialogController()
        {
            _dialogController = GOManager.LoadFromResources("Gui/Dialog").GetComponent<DialogController>();
            _dialogController.Init();

            GOManager.SetParent(Face.gameObject, _dialogController.gameObject, true);
            GOManager.SetZ(_dialogController.gameObject, -4.7f, true);
            GOManager.SetY(_dialogController.gameObject, 45f, true);
            _dialogController.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Same pattern for the username label, placed at local y 42 and z -4.5.
        /// </summary>
        private void InitTwitchUsernameNpcController()
        {
            _twitchUsernameNpcController = GOManager.LoadFromResources("Gui/TwitchUsernameOnNpc").GetComponent<TwitchUsernameNpcController>();
            _twitchUsernameNpcController.Init(this);

            GOManager.SetParent(Face.gameObject, _twitchUsernameNpcController.gameObject, true);
            GOManager.SetZ(_twitchUsernameNpcController.gameObject, -4.5f, true);
            GOManager.SetY(_twitchUsernameNpcController.gameObject, 42f, true);
        }

        public void ShowNpcSpot()
        {
            _npcCompsData.NpcSpot.gameObject.SetActive(true);
        }

        public void HideNpcSpot()
        {
            _npcCompsData.NpcSpot.gameObject.SetActive(false);
        }

        /// <summary>
        /// Restarts the count whenever it is called. The ray stays visible only while the counter
        /// has not passed 30, and the counter rises only in UpdateFaceAngle's fixed-angle branch
        /// while the NPC is not being carried.
        /// </summary>
        public void ShowVisionRayToTarget(GameObject targetObj)
        {
            if (targetObj == null)
            {
                return;
            }

            _rayVisionCnt = 0;
            _rayVisionTarget = targetObj;
            _showVisionRay = true;

            if (_npcCompsData.RayToDeadBody != null)
            {
                _npcCompsData.RayToDeadBody.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The ray runs from the sign anchor to a point 25 units above the target. Its width is set
        /// to that distance and it is rotated to face the point. Once the counter passes 30, the
        /// display is switched off.
        /// </summary>
        private void UpdateRayVisionTarget()
        {
            if (!_showVisionRay || _rayVisionTarget == null)
            {
                return;
            }

            var target = new Vector2(_rayVisionTarget.transform.position.x, _rayVisionTarget.transform.position.y + 25f);
            var d = Vector2.Distance(_npcCompsData.SignAncor.transform.position, target);
            _npcCompsData.RayToDeadBody.dimensions = new Vector2(d, 1f);
            _npcCompsData.RayToDeadBody.transform
                .rotation = GOManager.FaceObject(_npcCompsData.SignAncor.transform.position, target, GOManager.FacingDirection.RIGHT);
            _rayVisionCnt++;
            if (_rayVisionCnt > 30)
            {
                _showVisionRay = false;
                if (_npcCompsData.RayToDeadBody != null)
                {
                    _npcCompsData.RayToDeadBody.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Marks the NPC as a player and shows its ground spot with a grey tint.
        /// </summary>
        public void SetPlayer()
        {
            StatusData.IsPlayer = true;
            _npcCompsData.NpcSpot.color = new Color32(144, 144, 144, 125);
            ShowNpcSpot();
        }

        /// <summary>
        /// Stunning cancels cop calls and drunk sleep, removes the highlight and takes control away
        /// from a player. It then re-checks the area, so a stunned NPC in water gets the drowning
        /// effect.
        /// </summary>
        public void StunNpc()
        {
            StatusData.IsStuned = true;
            StatusData.IsCallingCops = false;
            StatusData.IsDrunkSleep = false;
            SetHighLight(false);

            if (StatusData.IsPlayer)
            {
                StatusData.CanBeControlled = false;
            }

            UpdateSpecEffect();
        }

        /// <summary>
        /// Arrested NPCs, and players once the game is lost, stay down. With a GetUp clip and no
        /// player carrying it, control or the default behaviour returns only when GetUp completes,
        /// followed by Stand; otherwise it returns at once.
        /// </summary>
        public void WakeNpc()
        {
            if (StatusData.IsArrested || (StatusData.IsPlayer && GameController.Instance.IsLoosedGame))
            {
                return;
            }

            _npcCompsData.AiPathScript.Speed = ParamsData.GetNormalSpeed();
            StatusData.IsStuned = false;
            StatusData.IsAlerted = false;
            StatusData.IsReportedToCops = false;

            if (_npcCompsData.AnimatorComp.GetClipByName(AnimationTypeE.GetUp.ToString()) != null
                && !NpcStatusDataController.CompareToStatus(this, NpcStatusDataController.StatusE.IsCarriedByPlayer))
            {
                LaunchAnimation(AnimationTypeE.GetUp);
                _npcCompsData.AnimatorComp.AnimationCompleted = (a, b) =>
                {
                    WakeUpAction();
                    _npcCompsData.GetNpc().AddLog("WakeNpc");
                    LaunchAnimation(NpcBase.AnimationTypeE.Stand);
                };
            }
            else
            {
                WakeUpAction();
            }
        }

        private void WakeUpAction()
        {
            if (StatusData.IsPlayer)
            {
                StatusData.CanBeControlled = true;
            }
            else
            {
                BaseAiComp.LaunchDefaultBeh();
            }
        }

        public NpcInventory GetInventory()
        {
            return _npcInventory;
        }

        public bool GetUnderSurveillance()
        {
            return StatusData.UnderSurveillance;
        }

        public DialogController GetDialogController()
        {
            return _dialogController;
        }

        /// <summary>
        /// The area is sampled at the ray-cast point, so ShiftRayCastCenter also moves where the
        /// area is read.
        /// </summary>
        public AreaManager.Areas GetArea()
        {
            return AreaManager.GetObjectArea(GetReyCastPosition());
        }

        /// <summary>
        /// Frame work is unregistered first. NPCs and objects parented under Face are then
        /// destroyed through their own controllers, and Face and BaseAiComp are nulled, all before
        /// the clip itself is destroyed.
        /// </summary>
        public void Destruct()
        {
            FrameCreator.RemoveFixed(UpdateClipObject);
            StopBodySearch();
            FrameCreator.RemoveLateUpdate(UpdateFaceAngle);
            NpcController.RemoveFromSpecList(this);

            if (ParamsData.GetAffectedOnCounter())
            {
                NpcController.ChangeNpcCounter(-1);
                ParamsData.SetAffectedOnCounter(false);
            }

            if (Face != null)
            {
                var childDisposableNpc = Face.GetComponentsInChildren<NpcBaseAi>();
                foreach (var npcBaseAi in childDisposableNpc)
                {
                    NpcController.DestructNpc(npcBaseAi.Npc);
                }

                var childDisposableUObject = Face.GetComponentsInChildren<UObjectBase>();
                foreach (var uObjectBase in childDisposableUObject)
                {
                    UObjectsController.DestructUObject(uObjectBase);
                }
            }

            // When a cop holding a player under arrest goes away, cop chases get harder, and Ninja
            // players leave the investigation list and lose their reported flag. Any cop being
            // destroyed clears the arrest reference.
            if (StatusData.IsCop)
            {
                if (GameController.Instance.PoliceArrestNpc != null)
                {
                    if (GameController.Instance.PoliceArrestNpc.StatusData.IsPlayer)
                    {
                        NpcController.IncreaseCopChaseDifficulty();
                        foreach (var player in NpcController.GetAllPlayersList())
                        {
                            if (player.StatusData.PlayerType == NpcStatusData.PlayerTypeE.Ninja)
                            {
                                GameController.Instance.GetInvestigationBodyList().Remove(player);
                                player.StatusData.IsReportedToCops = false;
                            }
                        }
                    }
                }

                GameController.Instance.NullPoliceArrestNpc();
            }

            GameController.Instance.GetScreenInventory().RemoveTracedNpc(this);

            // A destroyed player triggers the Dead or Busted message only if no other player is
            // left.
            if (StatusData.IsPlayer)
            {
                if (StatusData.IsDead)
                {
                    if (NpcController.CheckIsPlayerLast())
                    {
                        GameController.Instance.ShowMessage(GameController.ShowMessageE.Dead);
                    }
                }

                if (StatusData.IsArrested)
                {
                    if (NpcController.CheckIsPlayerLast())
                    {
                        GameController.Instance.ShowMessage(GameController.ShowMessageE.Busted);
                    }
                }
            }

            Face = null;
            StatusData.CarriedBody = null;

            if (BaseAiComp != null)
            {
                BaseAiComp.Destruct();
            }

            BaseAiComp = null;

            if (_npcInventory != null)
            {
                _npcInventory.ClearInventory();
            }

            if (_dialogController != null)
            {
                _dialogController.Destruct();
            }

            if (_twitchUsernameNpcController != null)
            {
                _twitchUsernameNpcController.Destruct();
            }

            UnityEngine.Object.Destroy(_npcCompsData.Clip);
            _npcCompsData.Destruct();
        }

        /// <summary>
        /// Clears the alert, cop-call, sleep, stun, love and attack flags, zeroes the ray-cast
        /// shift and re-enables dance reactions. Unlike Kill, it leaves IsDead and the path scripts
        /// as they are.
        /// </summary>
        public void ResetToDefaultStatusParams()
        {
            ShiftRayCastCenter(Vector3.zero);
            StatusData.IsAlerted = false;
            StatusData.IsCallingCops = false;
            StatusData.IsDrunkSleep = false;
            StatusData.IsStuned = false;
            StatusData.InLove = false;
            StatusData.InAttack = false;
            StatusData.CanReactToDance = true;
            StatusData.CanReactToDance = true;
        }

        /// <summary>
        /// Points are not shown for dead or arrested NPCs, while the combo points below are shown
        /// without that check.
        /// </summary>
        public void ShowPoints(int points, string text)
        {
            if (StatusData.IsDead || StatusData.IsArrested)
            {
                return;
            }

            playerPointsController.AddPointsToLine(points, text, PlayerPoints.PointsTypeE.regular);
        }

        public void ShowComboPoints(int points, string text)
        {
            playerPointsController.AddPointsToLine(points, text, PlayerPoints.PointsTypeE.combo);
        }

        /// <summary>
        /// Each of the three trace methods hides the body and leaves a trace prefab parented to the
        /// clip at local z 0.05.
        /// </summary>
        public void ShowVerticalRoadBloodTraceAndHideBody()
        {
            BaseAiComp.HideBody();
            var traceObj = UnityEngine.Object.Instantiate(NpcCompsFarm.Instance.BoodtraceVertical);
            GOManager.SetParent(_npcCompsData.Clip, traceObj.gameObject, true);
            GOManager.SetZ(traceObj.gameObject, 0.05f, true);
        }

        public void ShowHorizontalRoadBloodTraceAndHideBody()
        {
            BaseAiComp.HideBody();
            var traceObj = UnityEngine.Object.Instantiate(NpcCompsFarm.Instance.BoodtraceHorizontal);
            GOManager.SetParent(_npcCompsData.Clip, traceObj.gameObject, true);
            GOManager.SetZ(traceObj.gameObject, 0.05f, true);
        }

        public void ShowBloodTraceEmm()
        {
            BaseAiComp.HideBody();
            var traceObj = UnityEngine.Object.Instantiate(NpcCompsFarm.Instance.BoodtraceOnlyEmm);
            GOManager.SetParent(_npcCompsData.Clip, traceObj.gameObject, true);
            GOManager.SetZ(traceObj.gameObject, 0.05f, true);
        }

        /// <summary>
        /// Swaps the whole animator library for the special one, after which LaunchAnimation looks
        /// clips up there.
        /// </summary>
        public void ChangeAnimation()
        {
            _npcCompsData.AnimatorComp.Library = _npcCompsData.SpecialAnimation;
        }

        /// <summary>
        /// Looks up the area at the ray-cast point. In water the splash object shows and players
        /// get a looped water-walk sound tied to the clip; on land both stop. A non-carried NPC
        /// that is asleep, stunned or dead loses the splash, gets a unique Drown effect, and has
        /// IsDrowing set to whether the area is water. A body this NPC carries is updated through
        /// the same method.
        /// </summary>
        public void UpdateSpecEffect()
        {
            var area = AreaManager.GetObjectArea(GetReyCastPosition());

            AddLog("UpdateSpecEffect");
            var thisAreaIsWater = AreaManager.IsWater(area);
            if (thisAreaIsWater)
            {
                _npcCompsData.SwimmingPoolWater.gameObject.SetActive(true);
                if (StatusData.IsPlayer)
                {
                    AudioController.Instance.PlayAudio(AudioController.Instance.S_WALK_WATER, AudioController.ChannelTypeE.Effects, true);
                    AudioController.Instance.SetSoundProps(AudioController.Instance.S_WALK_WATER, _npcCompsData.Clip.transform.position, 100f, 50f, _npcCompsData.Clip);
                }
            }
            else
            {
                if (StatusData.IsPlayer)
                {
                    AudioController.Instance.StopAudio(AudioController.Instance.S_WALK_WATER);
                }

                _npcCompsData.SwimmingPoolWater.gameObject.SetActive(false);
            }

            if (StatusData.CarryingNpc == null)
            {
                if (StatusData.IsDrunkSleep || StatusData.IsStuned || StatusData.IsDead)
                {
                    _npcCompsData.SwimmingPoolWater.gameObject.SetActive(false); // Hide water. Seems we are no longer walking
                    StatusEffectData sFx = new StatusEffectData(this, StatusEffectData.EffectTidE.Drown);
                    StatusEffectController.AddUnique(this, sFx);
                    if (thisAreaIsWater)
                    {
                        StatusData.IsDrowing = true;
                    }
                    else
                    {
                        StatusData.IsDrowing = false;
                    }
                }
            }

            if (StatusData.CarriedBody != null)
            {
                StatusData.CarriedBody.UpdateSpecEffect();
            }
        }

        public AlternativeAnimation GetNpcBaseAlternativeAnimation()
        {
            return npcBaseAlternativeAnimation;
        }

        /// <summary>
        /// A null or empty prefix matches every clip name.
        /// </summary>
        public bool ClipNameStartsWith(string namePart)
        {
            if (namePart == null || namePart.Length == 0)
                return true;
            return _npcCompsData.Clip.name.StartsWith(namePart);
        }

        /// <summary>
        /// Female prefixes are tried first, then creature prefixes, and anything else is male, so a
        /// name matching both lists counts as female.
        /// </summary>
        void DefineGender()
        {
            foreach (var femaleName in StatusData.FemaleList)
            {
                if (ClipNameStartsWith(femaleName))
                {
                    StatusData.Gender = NpcStatusData.GenderE.Female;
                    AddLog(StatusData.Gender.ToString());
                    return;
                }
            }

            foreach (var creatureName in StatusData.Creature)
            {
                if (ClipNameStartsWith(creatureName))
                {
                    StatusData.Gender = NpcStatusData.GenderE.Creature;
                    AddLog(StatusData.Gender.ToString());
                    return;
                }
            }

            StatusData.Gender = NpcStatusData.GenderE.Male;
            AddLog(StatusData.Gender.ToString());
        }

        /// <summary>
        /// One random draw decides both whether to scream and which clip. Below 0.2 it returns a
        /// single empty-string entry, above 0.6 the first clip, and otherwise the second; a draw of
        /// 0.5 for a male picks S_MAN_SCREAM_15. Creatures get the empty entry whenever the draw
        /// passes 0.2.
        /// </summary>
        public string[] GetWitnessScream()
        {
            var audio = new[] { String.Empty };
            var rnd = UnityEngine.Random.Range(0F, 1F);
            if (rnd < 0.2)
            {
                return audio;
            }

            switch (StatusData.Gender)
            {
                case NpcStatusData.GenderE.Male:
                    audio = rnd > 0.6 ? AudioController.Instance.S_MAN_SCREAM_11 : AudioController.Instance.S_MAN_SCREAM_15;
                    break;
                case NpcStatusData.GenderE.Female:
                    audio = rnd > 0.6 ? AudioController.Instance.S_WOMAN_SCREAM_1 : AudioController.Instance.S_WOMAN_SCREAM_3;
                    break;
            }

            return audio;
        }

        /// <summary>
        /// Creatures get a one-element array holding an empty string, and the burning and falling
        /// variants below follow the same rule.
        /// </summary>
        public string[] GetVictimScream()
        {
            var audio = new[] { String.Empty };
            switch (StatusData.Gender)
            {
                case NpcStatusData.GenderE.Male:
                    audio = AudioController.Instance.S_MAN_SCREAM_2;
                    break;
                case NpcStatusData.GenderE.Female:
                    audio = AudioController.Instance.S_WOMAN_SCREAM_5;
                    break;
            }

            return audio;
        }

        public string[] GetBurningVictimScream()
        {
            var audio = new[] { String.Empty };
            switch (StatusData.Gender)
            {
                case NpcStatusData.GenderE.Male:
                    audio = AudioController.Instance.S_BURNING_MAN;
                    break;
                case NpcStatusData.GenderE.Female:
                    audio = AudioController.Instance.S_BURNING_WOMAN;
                    break;
            }

            return audio;
        }

        public string[] GetFallingVictimScream()
        {
            var audio = new[] { String.Empty };
            switch (StatusData.Gender)
            {
                case NpcStatusData.GenderE.Male:
                    audio = AudioController.Instance.S_MAN_FALL;
                    break;
                case NpcStatusData.GenderE.Female:
                    audio = AudioController.Instance.S_WOMAN_FALL;
                    break;
            }

            return audio;
        }

        /// <summary>
        /// These forward to the username label created in Init, so they rely on Init having run.
        /// </summary>
        public void EnableTwitchUserName(string text)
        {
            _twitchUsernameNpcController.SetName(text);
        }

        public void DisableTwitchUserName()
        {
            _twitchUsernameNpcController.DisableName();
        }

        public bool HasTwitchUserName()
        {
            return _twitchUsernameNpcController.HasName();
        }

        public string GetTwitchUserName()
        {
            return _twitchUsernameNpcController.GetTwitchUserName();
        }

        public void SetLocalPosition(Vector3 pos)
        {
            if (!IsInit())
            {
                return;
            }

            GetNpcCompsData().Clip.transform.localPosition = pos;
        }

        /// <summary>
        /// Reactivates the clip, fires the enable_player_face trigger and clears the hidden flag.
        /// HidePlayer only deactivates the clip and sets that flag.
        /// </summary>
        public void UnhidePlayer()
        {
            Debug.Log("UnhidePlayer");
            TriggerController.Instance.ProcessTriggerListener("enable_player_face", string.Empty, 1);
            GetNpcCompsData().Clip.SetActive(true);
            StatusData.PlayerIsHidden = false;
        }

        public void HidePlayer()
        {
            Debug.Log("HidePlayer");
            GetNpcCompsData().Clip.SetActive(false);
            StatusData.PlayerIsHidden = true;
        }
    }

}
