/*
 * Holds references to the parts of one NPC's game object and builds that NPC's own effect objects.
 * Init stores the NPC and runs AddComponents. AddComponents reads components from Clip, copies
 * each effect prefab from NpcCompsFarm.Instance, and calls Positioning to parent those copies
 * under the face or the SignAncor child at fixed offsets. Clip must be assigned, and the NPC's
 * Face and ParamsData available, before Init. Destruct only drops the references and destroys
 * nothing.
 */
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.ParticlesSystem;
using Assets.Scripts.Controllers.Audio;
using Holoville.HOTween;
using Assets.Scripts.Utilites.Debug;
using UnityEngine;
using BehaviorDesigner.Runtime;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Engine;

public class NpcComps {
	private Assets.Scripts.Npc.NpcBase _npc;
	
	public Seeker SeekerScript;
	public AIPath AiPathScript;
	
	//emmiters
	public ZennerelEmitter BloodSpillEmmiter;
	public ZennerelEmitter BloodSmashEmmiter;
	public ZennerelEmitter DogFlare;
	public ZennerelEmitter SawSmokeEmmiter;
	public ZennerelEmitter SawFlaresEmmiter;

	public ZennerelEmitter BloodSpotEmmiter;
	
	public tk2dSprite SwimmingPoolWater;
	public tk2dBaseSprite NpcSpot;
	public tk2dTiledSprite RayToDeadBody;

	public SpawnerObject BloodSpawner;

	public GameObject SignAncor;

	public CharacterController CharController;
	public BoxCollider BoxColliders;
	public tk2dSprite Face;

	public tk2dBaseSprite StunStars;
	public GameObject WinStar;
	public GameObject Highlight;
	public GameObject Clip;
    public int InstId;
	public tk2dSpriteAnimator AnimatorComp;
	public tk2dSpriteAnimation SpecialAnimation;
	
	/// <summary>
	/// The NPC is stored first because AddComponents reads its Face and ParamsData.
	/// </summary>
	public void Init(Assets.Scripts.Npc.NpcBase npc) {
		this._npc = npc;
		this.AddComponents();
	}

	public Assets.Scripts.Npc.NpcBase GetNpc() {
		return this._npc;
	}
	
	
	/*********************
	      SET UP STUFF
	 *********************/
	private void AddComponents()
	{
        // The logger is attached to Clip and handed back to the NPC through its NpcLogger field.
        this.InstId = this.Clip.GetInstanceID();
		this._npc.NpcLogger = this.Clip.AddComponent<ObjectLogger>();

		this.SeekerScript  = this.Clip.GetComponent<Seeker>();
		this.AiPathScript  = this.Clip.GetComponent<AIPath>();
		
		// Face is found here as Clip's child named Face, while the animator, SignAncor and
		// HighLight are read from the NPC's own Face reference.
		this.Face = this.Clip.GetChildByName("Face").GetComponent<tk2dSprite>();
		this.AnimatorComp = this._npc.Face.gameObject.GetComponent<tk2dSpriteAnimator>();

		this.CharController = this.Clip.GetComponent<CharacterController>();
		this.BoxColliders = this.Clip.gameObject.GetComponent<BoxCollider>();

		// Path speed starts at the NPC's normal speed from its parameter data.
		this.AiPathScript.Speed = this._npc.ParamsData.GetNormalSpeed();
		
		this.SignAncor = this._npc.Face.gameObject.GetChildByName("SignAncor").gameObject;

		// Each effect is a new copy of the prefab held by NpcCompsFarm, so every NPC owns its own
		// emitters and sprites.
		this.BloodSpillEmmiter = GameObject.Instantiate(NpcCompsFarm.Instance.BloodSpillEmmiter);
		this.BloodSmashEmmiter = GameObject.Instantiate(NpcCompsFarm.Instance.BloodSmashEmmiter);
		this.DogFlare = GameObject.Instantiate(NpcCompsFarm.Instance.DogFlareEmmiter);
		this.SawSmokeEmmiter = GameObject.Instantiate(NpcCompsFarm.Instance.SawSmokeEmmiter);
		this.SawFlaresEmmiter = GameObject.Instantiate(NpcCompsFarm.Instance.SawFlaresEmmiter);
		this.BloodSpotEmmiter = GameObject.Instantiate(NpcCompsFarm.Instance.BloodSpotEmmiter);
		
		this.NpcSpot = GameObject.Instantiate(NpcCompsFarm.Instance.NpcSpot);
		this.RayToDeadBody = GameObject.Instantiate(NpcCompsFarm.Instance.RayToDeadBody);
		this.SwimmingPoolWater = GameObject.Instantiate(NpcCompsFarm.Instance.SwimmingPoolWater);

		this.WinStar = GameObject.Instantiate(NpcCompsFarm.Instance.WinStar);
		// The star is parented to the face, then placed 25 units above the clip and at a z 15 less
		// than the clip's.
		GOManager.SetParent(this.Face.gameObject, this.WinStar, true);
		this.WinStar.SetPosition(this.Clip.transform.position + new Vector3(0, 25, -15));
		
		this.Highlight = this._npc.Face.gameObject.GetChildByName("HighLight");

		// Positioning uses the copies made above and SignAncor, so it has to come last.
		this.Positioning();
	}

	/// <summary>
	/// Gives each effect copy a parent and an offset: the blood spill goes under the face, and the
	/// rest go under SignAncor. Most emitters sit 0.001 in z away from the face or their parent.
	/// </summary>
	private void Positioning()
	{	
		//emmmiters positioning
		this.BloodSpillEmmiter.gameObject.SetActive(true);
		GOManager.SetParent(this._npc.Face.gameObject, this.BloodSpillEmmiter.gameObject, true);
		this.BloodSpillEmmiter.gameObject.SetZ(-0.001f, true);
		this.BloodSpillEmmiter.gameObject.transform.localPosition = new Vector3(-6.5f, 13f, -0.001f);
		
		this.SawSmokeEmmiter.gameObject.SetActive(true);
		GOManager.SetParent(this.SignAncor.gameObject, this.SawSmokeEmmiter.gameObject, true);
		// SetZ gets the face's world z minus 0.001, and the local x and y set next keep the z just
		// set.
		this.SawSmokeEmmiter.gameObject.SetZ(this._npc.Face.transform.position.z - 0.001f);
		this.SawSmokeEmmiter.gameObject.transform.localPosition = new Vector3(0, -13, this.SawSmokeEmmiter.gameObject.transform.localPosition.z);
		
		this.SawFlaresEmmiter.gameObject.SetActive(true);
		GOManager.SetParent(this.SignAncor.gameObject, this.SawFlaresEmmiter.gameObject, true);
		this.SawFlaresEmmiter.gameObject.SetZ(this._npc.Face.transform.position.z - 0.001f);
		this.SawFlaresEmmiter.gameObject.transform.localPosition = new Vector3(-20, -32, this.SawFlaresEmmiter.gameObject.transform.localPosition.z);
		
		this.BloodSmashEmmiter.gameObject.SetActive(true);
		GOManager.SetParent(this.SignAncor.gameObject, this.BloodSmashEmmiter.gameObject, true);
		// Blood smash and dog flare take the face's local position as their own local position
		// under SignAncor.
		this.BloodSmashEmmiter.gameObject.transform.localPosition = this._npc.Face.transform.localPosition;
		this.BloodSmashEmmiter.gameObject.SetZ(-0.001f, true);
		this.DogFlare.gameObject.SetActive(true);
		GOManager.SetParent(this.SignAncor.gameObject, this.DogFlare.gameObject, true);
		this.DogFlare.gameObject.transform.localPosition = this._npc.Face.transform.localPosition;
		this.DogFlare.gameObject.SetZ(-0.001f, true);
		
		GOManager.SetParent(this.SignAncor, this.BloodSpotEmmiter.gameObject, true);
		// The local position is set first, then z and y are set again to the same values through
		// SetZ and SetY.
		this.BloodSpotEmmiter.gameObject.transform.localPosition = new Vector3(5, 3.0005f, -32);
		this.BloodSpotEmmiter.gameObject.SetZ(3.0005f, true);
		this.BloodSpotEmmiter.gameObject.SetY(-32f, true);
		
		// The spot is tinted opaque red and hidden; the ray and the pool water below also start
		// inactive.
		this.NpcSpot.color = new Color32(255, 0, 0, 255);
		this.NpcSpot.gameObject.SetActive(false);
		GOManager.SetParent(this.SignAncor, this.NpcSpot.gameObject, true);
		this.NpcSpot.gameObject.SetZ(3.0005f, true); 
		this.NpcSpot.gameObject.SetY(-32f, true);

		this.RayToDeadBody.gameObject.SetActive(false);
		GOManager.SetParent(this.SignAncor, this.RayToDeadBody.gameObject, true);
		this.RayToDeadBody.gameObject.SetZ(0.001f, true);
		this.RayToDeadBody.gameObject.SetY(-5f, true);

		this.SwimmingPoolWater.gameObject.SetActive(false);
		GOManager.SetParent(this.SignAncor, this.SwimmingPoolWater.gameObject, true);
		this.SwimmingPoolWater.gameObject.SetZ(2.9999f, true);
		this.SwimmingPoolWater.gameObject.SetY(-17f, true);
	}

	/*********************
	 CLEAR STUFF
     *********************/

	public void Destruct() {
		// Only clears references; the effect copies made in AddComponents are not destroyed here.
		// After this, GetNpc returns null.
		this._npc = null;

		this.SeekerScript = null;
		this.AiPathScript = null;
		
		this.BloodSpillEmmiter = null;
		this.BloodSmashEmmiter = null;
		this.DogFlare = null;
		this.SawSmokeEmmiter = null;
		this.SawFlaresEmmiter = null;
		this.BloodSpotEmmiter = null;

		this.SwimmingPoolWater = null;
		this.NpcSpot = null;
		this.RayToDeadBody = null;
		this.BloodSpawner = null;

		this.WinStar = null;
		this.Highlight = null;
		this.Clip = null;
		this.AnimatorComp = null;
		this.SpecialAnimation = null;
		this.SignAncor = null;
		this.CharController = null;
		this.BoxColliders = null;
	}
}
