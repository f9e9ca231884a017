/*
 * Holds one character's changeable status as a flat set of flags, counters, references and lists.
 * It has no behaviour beyond storing values and tracking changes. Most properties compare the
 * incoming value with the stored one. Only when the two differ do they write it and set the public
 * NeedUpdate flag, so assigning the same value again leaves NeedUpdate as it was. Some properties,
 * every public field and every list change silently without touching NeedUpdate, and nothing in
 * this class ever sets NeedUpdate back to false.
 */
using System.Collections.Generic;
using Assets.Scripts.Weapons;

namespace Assets.Scripts.Npc
{
    /// <summary>
    /// Plain class with no base type. A new instance starts from the field initializers below, then
    /// the constructor adds the two name lists.
    /// </summary>
    public class NpcStatusData
    {
        /// <summary>
        /// Values are explicit, and No is 0, so No is also what default(GenderE) or a cast of 0
        /// produces.
        /// </summary>
        public enum GenderE
        {
            No = 0,
            Male = 1,
            Female = 2,
            Creature = 3
        }

        /// <summary>
        /// Members are numbered implicitly from Common = 0 to Hellsing = 5. Inserting a member in
        /// the middle shifts the number of every later member, which matters anywhere these values
        /// are kept as integers.
        /// </summary>
        public enum PlayerTypeE
        {
            Common,
            Policeman,
            Ninja,
            Girl,
            Woodman,
            Hellsing
        }

        /// <summary>
        /// Set to true by the change-detecting setters below and never cleared by this class, so it
        /// stays true from the first change until outside code resets it. Because it is a public
        /// field, writing it directly is allowed and does not go through any check.
        /// </summary>
        public bool NeedUpdate;
        /// <summary>
        /// Public fields from here down to PlayerType bypass change tracking, so assigning any of
        /// them never raises NeedUpdate.
        /// </summary>
        public bool KilledWithAccident;
        public bool IsStatic;
        public bool IsCop;
        public bool IsSWAT;
        public bool IsDoctor;
        public bool IsDog;
        public bool IsMario;

        public bool IsSpecial;
        /// <summary>
        /// Starts true, while the flags around it default to false.
        /// </summary>
        public bool IsStunable = true;
        public bool IsSwatTarget;
        public bool IsPlayer;
        public bool IsFlipped;
        public bool IsMerchant;
        public bool IsBodyguard;
        public bool IsBossMikey;

        /// <summary>
        /// CanReactToDance, CanBeControlled and EnableBodySearch also start true, like IsStunable;
        /// AggressiveToDance and IsImmuneToDamage start false.
        /// </summary>
        public bool AggressiveToDance;
        public bool CanReactToDance = true;
        public bool IsImmuneToDamage;
        public bool CanBeControlled = true;
        public bool EnableBodySearch = true;

        /// <summary>
        /// Starts at 0, and nothing limits its range, so a negative count is stored as given.
        /// </summary>
        public int LifesCnt;

        /// <summary>
        /// Each instance creates its own lists, so they are not null unless something replaces
        /// them. Adding or removing entries never raises NeedUpdate, and nothing here stops the
        /// same NpcBase from being added twice.
        /// </summary>
        public List<NpcBase> SpotedBodyList = new List<NpcBase>();
        public List<Weapon.WeaponTypeE> WeaponImmuneList = new List<Weapon.WeaponTypeE>();
        /// <summary>
        /// Holds plain ints, and duplicate values are accepted.
        /// </summary>
        public List<int> SpotedBloodInstancesList = new List<int>();
        /// <summary>
        /// Null until something assigns it, and it is not tracked.
        /// </summary>
        public NpcBase SpotedKiller;

        /// <summary>
        /// Starts at Normal. As a plain field, changing it does not raise NeedUpdate.
        /// </summary>
        public NpcAiController.NpcAiTypeE NpcAiType = NpcAiController.NpcAiTypeE.Normal;

        /// <summary>
        /// Gender is set explicitly to No, its zero value, while PlayerType starts at Policeman
        /// rather than Common, which is the enum's zero value.
        /// </summary>
        public GenderE Gender = NpcStatusData.GenderE.No;
        public PlayerTypeE PlayerType = PlayerTypeE.Policeman;

        #region private

        /// <summary>
        /// Backing fields for the properties below. Their initializers give each property's
        /// starting value, such as _isKillable true and _speedMultiplier 1f.
        /// </summary>
        private int _suspVal;
        private float _massacreTimeVal;
        private bool _isExhausted;
        private bool _isMassacreMode;
        private bool _isBusyWithTask;
        private bool _canModifySusp = true;
        private bool _showSuspSign;
        private bool _isKillable = true;
        private bool _isDead;
        private bool _isCovered;
        private bool _underInvestigation;
        private bool _isAlerted;
        private bool _isArrested;
        private bool _isCallingCops;
        private bool _canSearchBodies;
        private bool _isStuned;
        private bool _isStunedVampire;
        private bool _isReportedToCops;
        private bool _isWitnessSign;
        private bool _isDrunkSleep;
        private bool _isHidenInWarFog;
        private NpcBase _carriedBody;
        private bool _underSurveillance;
        private bool _isTarget;
        private NpcBase _carryingNpc;
        private bool _playerInRange;
        private bool _showPickSign;
        private bool _isHandcuffs;
        /// <summary>
        /// Starts at 1f rather than the float default of 0.
        /// </summary>
        private float _speedMultiplier = 1f;
        private int _stunTimer;
        private bool _isCreature;
        private bool _inLove;
        private bool _isPoisoned;
        private bool _isSpecialDead;

        private bool _canUseTraps = true;
        private bool _canCarryBodyUndetected;
        private bool _invisible;
        private bool _canCarryBody = true;
        private bool _isPanic;
        private bool _isSprinting;
        private bool _isBlinded;
        private bool _nearWall;
        private bool _isDrowing;


        private bool _isZombie;
        /// <summary>
        /// Written as false, which is the same as a bool's default.
        /// </summary>
        private bool _isUndead = false;
        private bool _isHibernated;
        private bool _isDisintigratable;
        private bool _isAttack;
        /// <summary>
        /// Starts true, so IsVampire reads true on a new instance until something sets it to false.
        /// </summary>
        private bool _isVampire = true;
        private int _stunVampireTimer;
        private bool _agressiveVampire;
        /// <summary>
        /// Starts true, so CanAwake reads true on a new instance.
        /// </summary>
        private bool _canAwake = true;


        private bool _hasHostage;
        private bool _playerIsHidden;
        private bool _shotgunTarget;

        private bool _isPlayAttack;

        private bool _isShooting;

        #endregion private

        /// <summary>
        /// Raises NeedUpdate on a change, unlike IsVampire, IsStunedVampire and StunVampireTimer,
        /// which store their values silently.
        /// </summary>
        public bool AgressiveVampire
        {
            get { return _agressiveVampire; }
            set
            {
                if (_agressiveVampire != value)
                {
                    _agressiveVampire = value;
                    NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// The guard only skips writing an equal value, and no flag is raised, so this behaves the
        /// same as a plain assignment.
        /// </summary>
        public bool IsUndead
        {
            get { return _isUndead; }
            set
            {
                if (_isUndead != value)
                {
                    _isUndead = value;
                }
            }
        }
        /// <summary>
        /// Stores silently. Toggling it is not reported through NeedUpdate.
        /// </summary>
        public bool CanAwake
        {
            get { return _canAwake; }
            set
            {
                if (_canAwake != value)
                {
                    _canAwake = value;
                }
            }
        }



        /// <summary>
        /// Stores silently, while the separate IsStuned property raises NeedUpdate. The two flags
        /// are independent, and neither setter changes the other.
        /// </summary>
        public bool IsStunedVampire
        {
            get { return _isStunedVampire; }
            set
            {
                if (_isStunedVampire != value)
                {
                    _isStunedVampire = value;
                }
            }
        }
        public bool IsVampire
        {
            get { return _isVampire; }
            set
            {
                if (_isVampire != value)
                {
                    _isVampire = value;
                }
            }
        }


        /// <summary>
        /// Raises NeedUpdate on a change, whereas IsUndead and IsHibernated store silently.
        /// </summary>
        public bool IsZombie
        {
            get { return _isZombie; }
            set
            {
                if (_isZombie != value)
                {
                    _isZombie = value;
                    NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// Stores silently, and no flag is raised.
        /// </summary>
        public bool IsHibernated
        {
            get { return _isHibernated; }
            set
            {
                if (_isHibernated != value)
                {
                    _isHibernated = value;
                }
            }
        }

        /// <summary>
        /// Typical tracked property. With _isExhausted false, setting true stores it and sets
        /// NeedUpdate. Setting true again finds the values equal and skips both steps, so
        /// NeedUpdate keeps whatever it held, which may be false if a reader has already cleared
        /// it.
        /// </summary>
        public bool IsExhausted
        {
            get { return _isExhausted; }
            set
            {
                if (_isExhausted != value)
                {
                    _isExhausted = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool IsMassacreMode
        {
            get { return _isMassacreMode; }
            set
            {
                if (_isMassacreMode != value)
                {
                    _isMassacreMode = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool IsDisintigratable
        {
            get { return _isDisintigratable; }
            set
            {
                if (_isDisintigratable != value)
                {
                    _isDisintigratable = value;
                    NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// Raises NeedUpdate only when the sprint state actually flips.
        /// </summary>
        public bool IsSprinting
        {
            get { return _isSprinting; }
            set
            {
                if (_isSprinting != value)
                {
                    _isSprinting = value;
                    NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// Only stores the permission and raises NeedUpdate. SuspVal does not consult it, so the
        /// permission has effect only where other code checks it.
        /// </summary>
        public bool CanModifySusp
        {
            get { return _canModifySusp; }
            set
            {
                if (_canModifySusp != value)
                {
                    _canModifySusp = value;
                    NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// Uses exact float comparison, so a change from 1f to 1.0000001f counts and raises
        /// NeedUpdate. NaN compares unequal to every value, itself included, so each NaN assignment
        /// raises NeedUpdate again. Zero and negative values are stored without clamping.
        /// </summary>
        public float SpeedMultiplier
        {
            get { return _speedMultiplier; }
            set
            {
                if (_speedMultiplier != value)
                {
                    _speedMultiplier = value;
                    NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// Stores silently with no range check. A change from 5 to 4 does not raise NeedUpdate,
        /// although a change to IsStuned does.
        /// </summary>
        public int StunTimer
        {
            get { return _stunTimer; }
            set
            {
                if (_stunTimer != value)
                {
                    _stunTimer = value;
                }
            }
        }

        /// <summary>
        /// Stores silently and, like StunTimer, accepts any int, including negative values.
        /// </summary>
        public int StunVampireTimer
        {
            get { return _stunVampireTimer; }
            set
            {
                if (_stunVampireTimer != value)
                {
                    _stunVampireTimer = value;
                }
            }
        }

        public bool IsDrunkSleep
        {
            get { return _isDrunkSleep; }
            set
            {
                if (_isDrunkSleep != value)
                {
                    _isDrunkSleep = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool IsPanic
        {
            get { return _isPanic; }
            set
            {
                if (_isPanic != value)
                {
                    _isPanic = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool IsBlinded
        {
            get { return _isBlinded; }
            set
            {
                if (_isBlinded != value)
                {
                    _isBlinded = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool NearWall
        {
            get { return _nearWall; }
            set
            {
                if (_nearWall != value)
                {
                    _nearWall = value;
                    NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// Every distinct float value raises NeedUpdate, so a value rewritten with a new amount on
        /// each assignment sets NeedUpdate every time.
        /// </summary>
        public float MassacreTimeVal
        {
            get { return _massacreTimeVal; }
            set
            {
                if (_massacreTimeVal != value)
                {
                    _massacreTimeVal = value;
                    NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// Any change, such as 10 to 11, raises NeedUpdate. There is no range check, and the setter
        /// does not look at CanModifySusp, so it writes even while that flag is false.
        /// </summary>
        public int SuspVal
        {
            get { return _suspVal; }
            set
            {
                if (_suspVal != value)
                {
                    _suspVal = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool IsHandcuffs
        {
            get { return _isHandcuffs; }
            set
            {
                if (_isHandcuffs != value)
                {
                    _isHandcuffs = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool IsBusyWithTask
        {
            get { return _isBusyWithTask; }
            set
            {
                if (_isBusyWithTask != value)
                {
                    _isBusyWithTask = value;
                    NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// Tracked like the other sign flags, ShowPickSign and IsWitnessSign. Each one is stored
        /// independently of the others.
        /// </summary>
        public bool ShowSuspSign
        {
            get { return _showSuspSign; }
            set
            {
                if (_showSuspSign != value)
                {
                    _showSuspSign = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool ShowPickSign
        {
            get { return _showPickSign; }
            set
            {
                if (_showPickSign != value)
                {
                    _showPickSign = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool PlayerInRange
        {
            get { return _playerInRange; }
            set
            {
                if (_playerInRange != value)
                {
                    _playerInRange = value;
                    NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// Starts true. This setter does not alter IsDead, and IsDead does not alter it.
        /// </summary>
        public bool IsKillable
        {
            get { return _isKillable; }
            set
            {
                if (_isKillable != value)
                {
                    _isKillable = value;
                    NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// Changes only its own field. Related state such as IsSpecialDead, IsArrested or
        /// CarriedBody is left as it is.
        /// </summary>
        public bool IsDead
        {
            get { return _isDead; }
            set
            {
                if (_isDead != value)
                {
                    _isDead = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool IsCovered
        {
            get { return _isCovered; }
            set
            {
                if (_isCovered != value)
                {
                    _isCovered = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool IsAlerted
        {
            get { return _isAlerted; }
            set
            {
                if (_isAlerted != value)
                {
                    _isAlerted = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool UnderInvestigation
        {
            get { return _underInvestigation; }
            set
            {
                if (_underInvestigation != value)
                {
                    _underInvestigation = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool IsArrested
        {
            get { return _isArrested; }
            set
            {
                if (_isArrested != value)
                {
                    _isArrested = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool IsCallingCops
        {
            get { return _isCallingCops; }
            set
            {
                if (_isCallingCops != value)
                {
                    _isCallingCops = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool CanSearchBodies
        {
            get { return _canSearchBodies; }
            set
            {
                if (_canSearchBodies != value)
                {
                    _canSearchBodies = value;
                    NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// A change raises NeedUpdate, but StunTimer is neither set nor reset here.
        /// </summary>
        public bool IsStuned
        {
            get { return _isStuned; }
            set
            {
                if (_isStuned != value)
                {
                    _isStuned = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool IsReportedToCops
        {
            get { return _isReportedToCops; }
            set
            {
                if (_isReportedToCops != value)
                {
                    _isReportedToCops = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool IsHidenInWarFog
        {
            get { return _isHidenInWarFog; }
            set
            {
                if (_isHidenInWarFog != value)
                {
                    _isHidenInWarFog = value;
                    NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// Wraps _carryingNpc. It holds a character reference, and null means
        /// none. A change is detected by reference, so assigning a different object raises
        /// NeedUpdate.
        /// </summary>
        public NpcBase CarryingNpc
        {
            get { return _carryingNpc; }
            set
            {
                if (_carryingNpc != value)
                {
                    _carryingNpc = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool IsTarget
        {
            get { return _isTarget; }
            set
            {
                if (_isTarget != value)
                {
                    _isTarget = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool IsWitnessSign
        {
            get { return _isWitnessSign; }
            set
            {
                if (_isWitnessSign != value)
                {
                    _isWitnessSign = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool UnderSurveillance
        {
            get { return _underSurveillance; }
            set
            {
                if (_underSurveillance != value)
                {
                    _underSurveillance = value;
                    NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// Uses the same change test as CarryingNpc, and the two references are independent, so
        /// setting one leaves the other untouched. Assigning null over a stored body counts as a
        /// change and raises NeedUpdate.
        /// </summary>
        public NpcBase CarriedBody
        {
            get { return _carriedBody; }
            set
            {
                if (_carriedBody != value)
                {
                    _carriedBody = value;
                    NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// This flag is not kept in step with Gender or with the Creature name list; each is set
        /// separately.
        /// </summary>
        public bool IsCreature
        {
            get { return _isCreature; }
            set
            {
                if (_isCreature != value)
                {
                    _isCreature = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool InLove
        {
            get { return _inLove; }
            set
            {
                if (_inLove != value)
                {
                    _inLove = value;
                    NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// Backed by _isAttack despite the property name. It is tracked, unlike IsPlayAttack, which
        /// uses its own field and stores silently.
        /// </summary>
        public bool InAttack
        {
            get { return _isAttack; }
            set
            {
                if (_isAttack != value)
                {
                    _isAttack = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool IsDrowing
        {
            get { return _isDrowing; }
            set
            {
                if (_isDrowing != value)
                {
                    _isDrowing = value;
                    NeedUpdate = true;
                }
            }
        }

        public bool IsPoisoned
        {
            get { return _isPoisoned; }
            set
            {
                if (_isPoisoned != value)
                {
                    _isPoisoned = value;
                    NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// Stored separately from IsDead, so setting one does not set the other.
        /// </summary>
        public bool IsSpecialDead
        {
            get { return _isSpecialDead; }
            set
            {
                if (_isSpecialDead != value)
                {
                    _isSpecialDead = value;
                    NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// Starts true. This setter and the ones from here through IsPlayAttack store changes
        /// silently, so code that waits on NeedUpdate will not notice them.
        /// </summary>
        public bool CanUseTraps
        {
            get { return _canUseTraps; }
            set
            {
                if (_canUseTraps != value)
                {
                    _canUseTraps = value;
                }
            }
        }

        public bool CanCarryBodyUndetected
        {
            get { return _canCarryBodyUndetected; }
            set
            {
                if (_canCarryBodyUndetected != value)
                {
                    _canCarryBodyUndetected = value;
                }
            }
        }

        /// <summary>
        /// Stores silently, and it is not linked to IsHidenInWarFog or PlayerIsHidden.
        /// </summary>
        public bool Invisible
        {
            get { return _invisible; }
            set
            {
                if (_invisible != value)
                {
                    _invisible = value;
                }
            }
        }

        /// <summary>
        /// Starts true and stores silently. It is separate from CanCarryBodyUndetected, and neither
        /// setter affects the other.
        /// </summary>
        public bool CanCarryBody
        {
            get { return _canCarryBody; }
            set
            {
                if (_canCarryBody != value)
                {
                    _canCarryBody = value;
                }
            }
        }

        public bool HasHostage
        {
            get { return _hasHostage; }
            set
            {
                if (_hasHostage != value)
                {
                    _hasHostage = value;
                }
            }
        }

        public bool PlayerIsHidden
        {
            get { return _playerIsHidden; }
            set
            {
                if (_playerIsHidden != value)
                {
                    _playerIsHidden = value;
                }
            }
        }

        public bool IsShotgunTarget
        {
            get { return _shotgunTarget; }
            set
            {
                if (_shotgunTarget != value)
                {
                    _shotgunTarget = value;
                }
            }
        }

        public bool IsPlayAttack
        {
            get { return _isPlayAttack; }
            set
            {
                if (_isPlayAttack != value)
                {
                    _isPlayAttack = value;
                }
            }
        }

        /// <summary>
        /// Assigns without comparing and never raises NeedUpdate, which gives the same result as
        /// the guarded silent setters.
        /// </summary>
        public bool IsShooting
        {
            get { return _isShooting; }
            set { _isShooting = value; }
        }

        #region Lists

        /// <summary>
        /// Public and assigned in the constructor, so replacing it or setting it to null affects
        /// only this instance.
        /// </summary>
        public List<string> FemaleList;

        public List<string> Creature;

        #endregion

        /// <summary>
        /// Field initializers have already run when this body starts, so every default above is in
        /// place. It only builds the two string lists, new for each instance, so editing one
        /// instance's list leaves every other instance unchanged.
        /// </summary>
        public NpcStatusData()
        {
            FemaleList = new List<string>
            {
                "Chik",
                "Drummer",
                "Nude",
                "Pamela",
                "Cheerleder",
                "Model",
                "MonsterHigh"
            };

            // This list is filled independently of GenderE.Creature and the IsCreature flag, and
            // nothing in this class links the three.
            Creature = new List<string>
            {
                "Bear",
                "Cock",
                "Hen"
            };
        }
    }
}
