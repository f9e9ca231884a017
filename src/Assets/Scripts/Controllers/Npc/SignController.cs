/*
 * Chooses and draws at most two status icons above an NPC, one in an upper slot and one in a lower
 * slot. When the NPC's NeedUpdate flag is set, SignController.DrawSigns rebuilds a list of
 * SignBase entries from the NPC's status flags. SignBase.GetSignByTid fills each entry with an
 * offset, colour, slot, priority, render kind and emitter for its type. For each slot the entry
 * with the lowest Priority wins and its bar width is filled from live values. That slot's
 * SignContainer then moves the clip, shows only the matching animator, sliced sprite or text
 * child, and toggles the effect emitters. Init must run before DrawSigns so both containers hold
 * their clip and child references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.InputButton;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.ParticlesSystem;
using Assets.Scripts.Npc;
using UnityEngine;

namespace Assets.Scripts.Controllers.Npc
{
    public class SignBase
    {
        /// <summary>
        /// Builds a fresh sign for a type. Name is the enum member's text, which UpdateAnimated
        /// later plays as the clip name. Priority is the member's ordinal, so members declared
        /// earlier win their slot: Stun gets 9 and Target gets 13. Types not listed in the switch
        /// keep the field defaults: upper slot, no offset, white, animated and no emitter.
        /// </summary>
        public static SignBase GetSignByTid(StateAnimationTypeE type)
        {
            SignBase sign = new SignBase();
            sign.Type = type;
            sign.Name = type.ToString();
            // Reordering or inserting StateAnimationTypeE members changes every later priority,
            // because the value is the ordinal.
            sign.Priority = (int)type;
            switch (type)
            {
                case StateAnimationTypeE.Stun:
                    sign.PositionModification = new Vector2(-2, -20);
                    break;
                case StateAnimationTypeE.WaterBubble:
                    sign.PositionModification = new Vector2(-15, -15);
                    break;
                case StateAnimationTypeE.XboxUseGoButton:
                    sign.PositionModification = new Vector2(-1, -15);
                    // Button prompts override the ordinal with 0, which ties with UObjTargetSign.
                    // Ties then keep list insertion order because LINQ OrderBy is stable.
                    sign.Priority = 0;
                    break;
                case StateAnimationTypeE.XboxAdvanceButton:
                    sign.PositionModification = new Vector2(-1, -15);
                    sign.Priority = 0;
                    break;
                case StateAnimationTypeE.KeyboardUseGoButton:
                    sign.PositionModification = new Vector2(-1, -15);
                    sign.Priority = 0;
                    break;
                case StateAnimationTypeE.Attention2:
                    sign.AliginPosType = AliginPositionE.Lower;
                    break;
                case StateAnimationTypeE.Terrifying:
                    sign.PositionModification = new Vector2(-1, 6);
                    break;
                case StateAnimationTypeE.UObjTargetSign:
                    sign.PositionModification = new Vector2(-1, 6);
                    break;
				case StateAnimationTypeE.VampireAgression:
				    sign.PositionModification = new Vector2(0, 5);
				    sign.SignEmmiterType = SignEmmiterTypeE.VampAgression;
				    break;
				case StateAnimationTypeE.VampireStun:
				    sign.PositionModification = new Vector2(-5, -15);
				    sign.SignEmmiterType = SignEmmiterTypeE.VampStun;
				    break;
                case StateAnimationTypeE.Handcuffs:
                    sign.PositionModification = new Vector2(-2, 2);
                    break;
                case StateAnimationTypeE.Phone:
                    sign.PositionModification = new Vector2(-1, 7);
                    break;
                case StateAnimationTypeE.XboxAttackButton:
                    sign.PositionModification = new Vector2(-1, 7);
                    break;
                case StateAnimationTypeE.KeyboardAttackButton:
                    sign.PositionModification = new Vector2(-1, 7);
                    break;
                case StateAnimationTypeE.Question:
                    sign.PositionModification = new Vector2(-1, 10);
                    break;
                case StateAnimationTypeE.SuspensionBar:
                    sign.PositionModification = new Vector2(-7, 3);
                    // Width per unit of the bar's value. UpdateSignProgress multiplies its x by
                    // the live value, so a value of 100 gives a width of about 14.
                    sign.DimensionsOnePercent = new Vector2(0.14f, 0.01f);
                    sign.SignContainerType = SignBase.SignClipTypeE.SlicedSign;
                    // Only this type uses the MaxSusp emitter, which UpdateEmmiters shows once the
                    // bar reaches its full width.
                    sign.SignEmmiterType = SignEmmiterTypeE.MaxSusp;
                    break;
                case StateAnimationTypeE.SprintBar:
                    sign.PositionModification = new Vector2(-7, 10);
                    sign.DimensionsOnePercent = new Vector2(0.14f, 0.01f);
                    sign.AliginPosType = SignBase.AliginPositionE.Lower;
                    sign.SignColor = Color.green;
                    sign.SignContainerType = SignBase.SignClipTypeE.SlicedSign;
                    break;
                case StateAnimationTypeE.Massacre:
                    sign.PositionModification = new Vector2(-7, 10);
                    sign.DimensionsOnePercent = new Vector2(0.14f, 0.01f);
                    sign.AliginPosType = SignBase.AliginPositionE.Lower;
                    sign.SignColor = Color.yellow;
                    sign.SignContainerType = SignBase.SignClipTypeE.SlicedSign;
                    break;
                case StateAnimationTypeE.Target:
                    sign.SignColor = Color.red;
                    sign.AliginPosType = SignBase.AliginPositionE.Lower;
                    // Target sits in the lower slot, so its local offset is (0,-10)+(-1,-20) =
                    // (-1,-30).
                    sign.PositionModification = new Vector2(-1, -20);
                    break;
                case StateAnimationTypeE.Siren:
                    sign.PositionModification = new Vector2(-5, -25);
                    sign.SignEmmiterType = SignEmmiterTypeE.Siren;
                    break;
            }

            return sign;
        }

        public enum AliginPositionE
        {
            Upper,
            Lower
        }

        public enum SignClipTypeE
        {
            AnimatorSign,
            SlicedSign,
            Textsign,
        }

        public enum SignEmmiterTypeE
        {
            No,
            Siren,
            MaxSusp,
            VampAgression,
            VampStun,
        }

		/// <summary>
		/// Member order sets the default priority. Names of animated members must match clip names
		/// in the sign animator, since Name is passed to Play.
		/// </summary>
		public enum StateAnimationTypeE
        {
            UObjTargetSign,
            XboxAttackButton,
            KeyboardAttackButton,
            KeyboardPickBodyButton,
            SprintBar,
            Handcuffs,
            Phone,
            SuspensionBar,
            WaterBubble,
            Stun,
            VampireStun,
            Poisoned,
            Achtung,
            Target,
            Attention,
            Attention2,
            StarsRolling,
            XboxUseGoButton,
            XboxDanceButton,
            XboxUseHandItemButton,
            XboxAimButton,
            XboxAdvanceButton,
            Question,
            Terrifying,
            Siren,
            KeyboardUseGoButton,
            KeyboardDanceButton,
            KeyboardUseHandItemButton,
            KeyboardAimButton,
            InLove,
            XboxRBButton,
            Blind,
            Massacre,
            InAttack,
            KeyCode_R,
            KeyCode_T,
            VampireAgression,
        }

        /// <summary>
        /// Smaller wins: DrawSigns orders each slot ascending and takes the first entry.
        /// </summary>
        public int Priority;
        public StateAnimationTypeE Type;
        public AliginPositionE AliginPosType;
        /// <summary>
        /// Current bar size, recalculated on each redraw by UpdateSignProgress for the three bar
        /// types, with y always 1.
        /// </summary>
        public Vector2 Dimensions = Vector2.zero;
        public Vector2 DimensionsOnePercent = Vector2.zero;
        /// <summary>
        /// Added to the slot's default local position in SignParamsUpdate.
        /// </summary>
        public Vector2 PositionModification = Vector2.zero;
        public string Name = string.Empty;
        public Color SignColor = Color.white;
        public string UpdateTag = string.Empty;
        /// <summary>
        /// Read only when SignContainerType is Textsign.
        /// </summary>
        public string TextSign = string.Empty;
        public SignClipTypeE SignContainerType = SignClipTypeE.AnimatorSign;
        public SignEmmiterTypeE SignEmmiterType = SignEmmiterTypeE.No;
    }
}

/// <summary>
/// All sign information
/// </summary>
public class SignContainer
{
    public GameObject Clip = null;
    public tk2dSpriteAnimator SignNormalAnimator = null;
    public tk2dSlicedSprite SignSliced = null;
    public tk2dTextMesh SignText = null;
    public GameObject EmmitersContainer = null;
    public ZennerelEmitter SirenEmmiter = null;
    public ZennerelEmitter MaxSuspEmmiter = null;
	public ZennerelEmitter VampAgressionEmmiter = null;
	public ZennerelEmitter VampStunEmmiter = null;

    private SignBase _signData = null;
	private NpcBase _npc = null;

    /// <summary>
    /// The clip must contain children named SignNormal, SignSliced, SignText and Emmiters, and
    /// Emmiters must hold the four emitter children looked up below.
    /// </summary>
    public void Init(GameObject clip, NpcBase npc = null)
    {
        Clip = clip;
		_npc = npc;

        // Lookups are by child name on this clip, so each slot needs its own Init call with its
        // own clip.
        SignNormalAnimator = clip.GetChildByName("SignNormal").GetComponent<tk2dSpriteAnimator>();
        SignSliced = clip.GetChildByName("SignSliced").GetComponent<tk2dSlicedSprite>();
        SignText = clip.GetChildByName("SignText").GetComponent<tk2dTextMesh>();
        
        EmmitersContainer = Clip.GetChildByName("Emmiters");
        SirenEmmiter = EmmitersContainer.GetChildByName("SirenEmmiter").GetComponent<ZennerelEmitter>();
        MaxSuspEmmiter = EmmitersContainer.GetChildByName("MaxSuspEmmiter").GetComponent<ZennerelEmitter>();
		VampAgressionEmmiter = EmmitersContainer.GetChildByName("VampAgression").GetComponent<ZennerelEmitter>();
		VampStunEmmiter = EmmitersContainer.GetChildByName("VampStun").GetComponent<ZennerelEmitter>();
    }

    //Update sign animation.
    public void UpdateContainer(SignBase sign)
    {
        // Hides all three renderers first, so after a change of sign only the one matching the new
        // sign's kind stays visible.
        SignNormalAnimator.gameObject.SetActive(false);
        SignSliced.gameObject.SetActive(false);
        SignText.gameObject.SetActive(false);

        Clip.SetActive(true);
        // Stored for the private helpers below, which read it instead of taking a parameter, so it
        // must be set before they run.
        _signData = sign;

        if (sign.SignContainerType == SignBase.SignClipTypeE.AnimatorSign)
            UpdateAnimated();
        else if (sign.SignContainerType == SignBase.SignClipTypeE.Textsign)
            UpdateText();
        else if (sign.SignContainerType == SignBase.SignClipTypeE.SlicedSign)
            UpdateSliced();

        // Runs after the kind-specific update because the MaxSusp check reads
        // SignSliced.dimensions, which UpdateSliced has just set.
        UpdateEmmiters();
    }

    //Update animated sign
    private void UpdateAnimated()
    {
        SignNormalAnimator.Sprite.color = _signData.SignColor;
        SignNormalAnimator.gameObject.SetActive(true);
        // Starts the clip only when it isn't already playing, so repeated redraws of the same sign
        // don't restart the animation.
        if (!SignNormalAnimator.IsPlaying(_signData.Name))
            SignNormalAnimator.Play(_signData.Name);
    }

    //Update textSign
    private void UpdateText()
    {
        SignText.gameObject.SetActive(true);
        SignText.color = _signData.SignColor;
        SignText.text = _signData.TextSign;
    }

    //Update sliced sign
    private void UpdateSliced()
    {
        SignSliced.gameObject.SetActive(true);
        SignSliced.color = _signData.SignColor;
        // Dimensions come from UpdateSignProgress, which SignParamsUpdate calls before
        // UpdateContainer.
        SignSliced.dimensions = _signData.Dimensions;
    }

    //Update sign emmiters VFX 
    private void UpdateEmmiters()
    {
        // Every emitter is switched off first, so at most one is active afterwards: the one
        // matching the sign.
        EmmitersContainer.DeactivateAllChilds();

        if (_signData.SignEmmiterType == SignBase.SignEmmiterTypeE.Siren)
            this.SirenEmmiter.gameObject.SetActive(true);

        else if (_signData.SignEmmiterType == SignBase.SignEmmiterTypeE.MaxSusp)
            this.MaxSuspEmmiter.gameObject.SetActive(Mathf.Ceil(SignSliced.dimensions.x) >= Mathf.Ceil(_signData.DimensionsOnePercent.x * 100f));
        
		else if (_signData.SignEmmiterType == SignBase.SignEmmiterTypeE.VampAgression) 
			this.VampAgressionEmmiter.gameObject.SetActive(true);

		else if (_signData.SignEmmiterType == SignBase.SignEmmiterTypeE.VampStun) 
			this.VampStunEmmiter.gameObject.SetActive(true);
	}
}

namespace Assets.Scripts.Controllers.Npc
{
    /// <summary>
    /// NPCsigns - works just like clothes in the fitting room
    /// </summary>
    public class SignController
    {
        private NpcBase _npc = null;

        /// <summary>
        /// Two fixed slots; each redraw assigns at most one sign to each.
        /// </summary>
        private SignContainer _signUpperContainer = new SignContainer();
        private SignContainer _signLowerContainer = new SignContainer();

        private float _lastTimeChangedCache = -1f;
        private List<SignBase> _signsList = new List<SignBase>();

        private Vector2 _defaultUpperSignPos = Vector2.zero;
        /// <summary>
        /// The lower slot sits 10 units below the upper one before each sign's own offset is added.
        /// </summary>
        private Vector2 _defaultLowerSignPos = new Vector2(0f, -10f);

        /// <summary>
        /// Loads the sign prefab for the upper slot and parents it under the NPC's sign anchor,
        /// then clones that clip for the lower slot. The upper clip gets z -2 and the lower z -5,
        /// and each container then caches its own clip's children.
        /// </summary>
        public void Init(NpcBase npc)
        {
            _npc = npc;

            GameObject upClip = GOManager.LoadFromResources("Stuff/NpcSignContainer");
            // Starts hidden; SignParamsUpdate activates it once a sign is chosen for the slot.
            upClip.gameObject.SetActive(false);
            upClip.gameObject.name = "UpperSign";

            GOManager.SetParent(_npc.GetNpcCompsData().SignAncor, upClip.gameObject);
            GOManager.SetZ(upClip.gameObject, -2.0f);

            _signUpperContainer.Init(upClip);

            // Cloned after the upper clip is named, parented and placed, so the copy starts from
            // that configured instance.
            GameObject downClip = GOManager.Instantiate(_signUpperContainer.Clip);
            downClip.gameObject.name = "LowerSign";

            GOManager.SetParent(_npc.GetNpcCompsData().SignAncor, downClip.gameObject);
            GOManager.SetZ(downClip.gameObject, -5f);

            _signLowerContainer.Init(downClip);
        }

        //Rebuild sign conditions queue
        private void UpdateSignsList()
        {
            // Rebuilt from scratch on each call with new SignBase objects, so no sign carries
            // state from one redraw to the next.
            _signsList.Clear();

            // Stun shows only when the NPC is outside war fog, stunned or drunk-asleep, not
            // arrested and not dead.
            if ((_npc.StatusData.IsHidenInWarFog == false) && ((_npc.StatusData.IsStuned || _npc.StatusData.IsDrunkSleep) && _npc.StatusData.IsArrested == false) && (_npc.StatusData.IsDead == false))
            {
                // A vampire that is stunned rather than drunk-asleep gets VampireStun in place of
                // Stun.
                if (_npc.StatusData.IsVampire && _npc.StatusData.IsDrunkSleep == false)
                    _signsList.Add(SignBase.GetSignByTid(SignBase.StateAnimationTypeE.VampireStun));
                else
                    _signsList.Add(SignBase.GetSignByTid(SignBase.StateAnimationTypeE.Stun));
            }

            // The suspicion bar shows when forced by ShowSuspSign or once SuspVal reaches 80, even
            // under war fog.
            if ((_npc.StatusData.ShowSuspSign || _npc.StatusData.SuspVal >= 80) && (_npc.StatusData.IsArrested == false) && (_npc.StatusData.IsDead == false))
                _signsList.Add(SignBase.GetSignByTid(SignBase.StateAnimationTypeE.SuspensionBar));

            if ((_npc.StatusData.IsHidenInWarFog == false) && (_npc.StatusData.MassacreTimeVal > 0) && (_npc.StatusData.IsArrested == false) && (_npc.StatusData.IsDead == false))
                _signsList.Add(SignBase.GetSignByTid(SignBase.StateAnimationTypeE.Massacre));

            if (_npc.StatusData.IsHidenInWarFog == false && (_npc.StatusData.IsBlinded && _npc.StatusData.IsArrested == false) && (_npc.StatusData.IsDead == false))
                _signsList.Add(SignBase.GetSignByTid(SignBase.StateAnimationTypeE.Blind));

            if (_npc.StatusData.IsCallingCops)
                _signsList.Add(SignBase.GetSignByTid(SignBase.StateAnimationTypeE.Phone));

            if (_npc.StatusData.IsHandcuffs)
                _signsList.Add(SignBase.GetSignByTid(SignBase.StateAnimationTypeE.Handcuffs));

            if (_npc.StatusData.IsHidenInWarFog == false && _npc.StatusData.IsWitnessSign)
                _signsList.Add(SignBase.GetSignByTid(SignBase.StateAnimationTypeE.Attention2));

            // The sprint bar appears only for NPCs that can be controlled, while they sprint or
            // are exhausted.
            if ((_npc.StatusData.IsSprinting || _npc.StatusData.IsExhausted) && _npc.StatusData.CanBeControlled)
                _signsList.Add(SignBase.GetSignByTid(SignBase.StateAnimationTypeE.SprintBar));

            if (_npc.StatusData.AgressiveVampire && _npc.StatusData.CarryingNpc == null)
    			_signsList.Add(SignBase.GetSignByTid(SignBase.StateAnimationTypeE.VampireAgression));

            // A target adds two signs: Target in the lower slot and an attack-button prompt. The
            // prompt's type, and so its slot and priority, comes from InputButtonSignController.
            if (_npc.StatusData.IsTarget)
            {
                _signsList.Add(SignBase.GetSignByTid(SignBase.StateAnimationTypeE.Target));
                _signsList.Add(SignBase.GetSignByTid(InputButtonSignController.Instance.GetAttackButtonSign()));
            }
            
            if (_npc.StatusData.IsHidenInWarFog == false && _npc.StatusData.UnderSurveillance)
                _signsList.Add(SignBase.GetSignByTid(SignBase.StateAnimationTypeE.Question));

            if (_npc.StatusData.IsHidenInWarFog == false && _npc.StatusData.InLove && !_npc.StatusData.IsDead)
                _signsList.Add(SignBase.GetSignByTid(SignBase.StateAnimationTypeE.InLove));

            // The water bubble needs drowning while stunned or drunk-asleep and not carrying
            // another NPC.
            if ((_npc.StatusData.IsHidenInWarFog == false) && ((_npc.StatusData.IsDrunkSleep || _npc.StatusData.IsStuned) && _npc.StatusData.IsDrowing && _npc.StatusData.CarryingNpc == null) && (_npc.StatusData.IsDead == false))
            {
                _signsList.Add(SignBase.GetSignByTid(SignBase.StateAnimationTypeE.WaterBubble));
            }

            if (_npc.StatusData.IsHidenInWarFog == false && _npc.StatusData.IsPoisoned && (_npc.StatusData.IsDead == false))
    			this._signsList.Add(SignBase.GetSignByTid(SignBase.StateAnimationTypeE.Poisoned));

    		if (_npc.StatusData.IsAlerted)
                this._signsList.Add(SignBase.GetSignByTid(SignBase.StateAnimationTypeE.Terrifying));

            if (_npc.StatusData.IsShotgunTarget)
                this._signsList.Add(SignBase.GetSignByTid(SignBase.StateAnimationTypeE.UObjTargetSign));
            
    		// Siren needs the NPC reported, not covered, not a vampire and not carrying another
    		// NPC.
    		if (_npc.StatusData.IsHidenInWarFog == false && _npc.StatusData.IsReportedToCops && !_npc.StatusData.IsCovered 
                && _npc.StatusData.IsVampire == false && _npc.StatusData.CarryingNpc == null)
    			this._signsList.Add(SignBase.GetSignByTid(SignBase.StateAnimationTypeE.Siren));

            if (_npc.StatusData.IsHidenInWarFog == false && _npc.StatusData.InAttack && (_npc.StatusData.IsDead == false))
                this._signsList.Add(SignBase.GetSignByTid(SignBase.StateAnimationTypeE.InAttack));
        }

        //Update sliced sign (sus line or sprint line)
        private void UpdateSignProgress(SignBase sign)
        {
            // Only the three bar types are resized. Width is DimensionsOnePercent.x times the live
            // value and height stays 1, so SuspVal 50 gives 0.14*50 = 7.
            if (sign.Type == SignBase.StateAnimationTypeE.SuspensionBar)
            {
                sign.Dimensions = new Vector2((sign.DimensionsOnePercent.x * (this._npc.StatusData.SuspVal)), 1);
            }
            else if (sign.Type == SignBase.StateAnimationTypeE.SprintBar)
            {
                // Each unit of sprint charge adds 0.14 to the width.
                sign.Dimensions = new Vector2((sign.DimensionsOnePercent.x * _npc.ParamsData.GetSprintCharge()), 1);
            }
            else if (sign.Type == SignBase.StateAnimationTypeE.Massacre)
            {
                // Each unit of massacre time adds 0.14 to the width.
                sign.Dimensions = new Vector2((sign.DimensionsOnePercent.x * this._npc.StatusData.MassacreTimeVal), 1);
            }
        }

        //Here all conditions -> Only two signsplaces possible upper and lower
        //Rebuild queue and priority for render
        public void DrawSigns()
        {
            // Skips all work unless the NPC's status flagged a change. The flag is cleared before
            // the rebuild, so one change causes one redraw.
            if (_npc.StatusData.NeedUpdate == false) 
                return;

            _npc.StatusData.NeedUpdate = false;

            UpdateSignsList();

            // Each slot takes the lowest Priority among the signs aligned to it; with Stun (9) and
            // SuspensionBar (7) both upper, the bar wins. The result is null when no sign
            // qualifies.
            SignBase signUp = this._signsList.Where(x => x.AliginPosType == SignBase.AliginPositionE.Upper).OrderBy(e =>e.Priority).FirstOrDefault();
            SignParamsUpdate(_signUpperContainer, signUp);

            SignBase signDown = this._signsList.Where(x => x.AliginPosType == SignBase.AliginPositionE.Lower).OrderBy(e => e.Priority).FirstOrDefault();
            SignParamsUpdate(_signLowerContainer, signDown);
        }

        //Place the sign and start its animation
        private void SignParamsUpdate(SignContainer signContainer, SignBase sign)
        {
            // When the slot has no sign, its whole clip is hidden.
            if (sign == null)
            {
                signContainer.Clip.SetActive(false);
                return;
            }

            signContainer.Clip.SetActive(true);

            Vector2 vSign;
            
            // The offset base follows the sign's own alignment, which matches the container
            // because DrawSigns filtered by it.
            if (sign.AliginPosType == SignBase.AliginPositionE.Lower)
                vSign = _defaultLowerSignPos + sign.PositionModification;
            else
                vSign = _defaultUpperSignPos + sign.PositionModification;

            // Keeps the clip's existing z so the layering set in Init is preserved.
            signContainer.Clip.transform.localPosition = new Vector3(vSign.x, vSign.y, signContainer.Clip.transform.localPosition.z);
            // The bar size must be computed before UpdateContainer copies it into the sliced
            // sprite.
            UpdateSignProgress(sign);
            signContainer.UpdateContainer(sign);
        }

        /// <summary>
        /// Free allocated memory
        /// </summary>
        public void Destruct()
        {
            // After this the controller must not be used, since its list, NPC and containers are
            // null.
            this._signsList.Clear();
            this._signsList = null;
            this._npc = null;

            this._signUpperContainer = null;
            this._signLowerContainer = null;
        }
    }
}
