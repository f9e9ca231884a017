/*
 * Base MonoBehaviour for interactive scene objects. Init binds the clip's child state objects
 * (Normal, HighLight, Active, Used), builds the floating sign objects and registers
 * SearchPlayerInRange with FrameCreator. That search then switches the highlight and status-bar
 * hint from player-range flags that other code sets. Use counts uses against a limit, consumes the
 * required item from players' inventories and drops the highlight; Reset, Reactivate and
 * ChangeRequiredItem reopen the object. Subclasses fill the callback lists, add timers that
 * FixedUpdate ticks, and use the shared _weapon and the NPC search, behaviour and effect helpers,
 * which all measure from GetRaycastPosition. Destruct must come last, because it destroys Clip.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.FrameManager;
using GameObjectManager = Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Core.TaskManager;
using Assets.Scripts.Weapons;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.AchievementController;
using Assets.Scripts.Controllers.InputButton;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.Objects;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Npc;
using Assets.Scripts.Item;
using Assets.Scripts.Workshop;
using Assets.Scripts.Workshop.LevelManagement;

namespace Assets.Scripts.SceneObjects
{
	public class UObjectBase : MonoBehaviour
	{
		/// <summary>
		/// Init compares aiType against this enum: ConstructionFloor, ConstructionWall and
		/// AnimatedObject get no sign objects, and ItemSpawner, StunningBottlesMag and Summoner
		/// clips named InvisibleItemSpawner have their renderers hidden outside the workshop.
		/// </summary>
		public enum ObjectAiTypeE
		{
			GasTrap,
			Newspaper,
			Tree,
			PoliceCar,
			DoorsNormal,
			TreeTrap,
			BedCover,
			Telephone,
			PsychoTrigger,
			BookshelfTrap,
			FireExTrap,
			ElectricBoxTrap,
			Window,
			ItemSpawner,
			Refrigerator,
			Hatchway,
			HideBody,
			Blood,
			FireBarrelTrap,
			CarHorisontal,
			CarVertical,
			BombWithRemoteControll,
			Summoner,
			InflictDamageTimer,
			KillAndHideBodyAfterFall,
			DoorWithCollider,
			FireBBQ,
			AnimatedObject,
			InflictDamageInstant,
			RunRoofKonga,
			SwimmingPoolEnter,
			RoofFan,
			RoofBreach,
			RoofBungalow,
			RoofBreakRope,
			HorseTrap,
			ToiletTrap,
			LogsTrap,
			PoisonedFood,
			SawTrap,
			TowerTrap,
			FireTent,
			DoorWithColiderLocked,
			Campfire,
			Motorcycle,
			Disable,
			VegasLamborgini,
			VegasLamborginiBow,
			VegasWindow,
			FrightenFire,
			SmokeGranade,
			StrunningBomb,
			LawnMower,
			Wire,
			Panda,
			Bull,
			Water,
			BortBreach,
			SwimmingPoolPipeEnter,
			NeonFloor,
			Trap,
			PoisonInjection,
			SharkAttack,
			TutorialArrow,
			SpotLightLeft,
			SpotLightRight,
			OutsideVehicleLeftToRight,
			OutsideVehicleRightToLeft,
			RoomFire,
			Tornado,
			Sharknado,
			Shotgun,
			AcidSmokeTrap,
			HalloweenTorture,
			DoorBus,
			NinjaSmokeGrenade,
			WoodmanSaw,
			BillBoard,
			Fume,
			Escalator,
			Knight,
			YachtWindowsLights,
			PartyBusEnvironment,
			OutsideVehicleLeftToRightFast,
			ElectricGate,
			RobotTrap,
			GreenLight,
			Hydrant,
			AnimatedObjectRandomTime,
			BusExplosion,
			HippyBus,
			Tentacle,
			Eye,
			YachtSmoke,
			ZombieTrap,
			UObjOutsideFlyRightToLeft,
			Tank,
			DestructableBarrier,
			Hologram,
			SwampMan,
			ConstructionFloor,
			ConstructionWall,
			KnightTrap,
			SawTrap2,
			LampOil,
			Tractor,
			ToxicBarrel,
			BarrelBear,
			TV,
			TrapActive,
			BillBoardActive,
			GasActive,
			ItemRandomSpawner,
			Gate,
			Spider,
			Bat,
			GlassDoor,
			DogFoodMag,
			Camera,
			HidePlayer,
			DogFoodPlate,
			StunningBottles,
			StunningBottlesMag,
			SurvCamera,
			Conveyer,
			DroppedItem,
			OnPlayerTrigger,
			Cinecamera,
			HighScrapperOutsideLift,
			PowerGenerator,
			HighScraperSwitch,
			BlockTable,
			HighscrapperRoofLift,
			HighScraperLight
		}

		public enum UObjTypeAnimationE
		{
			UObjTargetSign,
			UObjTrashSign,
			UObjDoorSign,
			UObjTimerSign,
			UObjExplosionTimerSign,
			UObjPlayerHideSign
		}

		protected int RefreshRateSearch = 10;
		protected const int STANDART_DELAY = 360;
		public float ActivationRadius = 50.0F;
		public int SuspicionsValueAdd = 30;
		/// <summary>
		/// Four per-player slots. SearchPlayerInRange needs IsPlayerInRange plus at least one true
		/// slot, and HideUObjTypeSign needs all four false before hiding.
		/// </summary>
		public bool[] IsPlayerInRangeId = new bool[4];
		protected bool InfinityAmmount = true;
		protected Item.ItemTemplate.ItemTidE requiredItemTid;
		private UObjectSpawnerData _uObjSpawnerData;
		public GameObject Clip;
		public tk2dBaseSprite Face;
		public bool IsDoor;
		/// <summary>
		/// Use sets IsUsed once _limitCurr reaches this. With the default 1, the first Use marks
		/// the object used; SetInfinityAmmount raises it to 99999.
		/// </summary>
		private int _limitUse = 1;
		protected GameObject Normal;
		protected GameObject HighLight;
		protected GameObject Active;
		protected GameObject Used;
		protected GameObject TriggerPivot;
		protected Npc.NpcBase UserNpc;
		private bool _inPlayerZone;
		public bool DynamicZ;
		public bool IsPlayerInRange;
		/// <summary>
		/// Shared weapon for trap damage: the victim helpers pass it to DamageController, and
		/// SetScoreOnKill callbacks hang on its OnKillList.
		/// </summary>
		protected Weapons.Weapon _weapon = new Weapons.Weapon(Weapons.Weapon.WeaponTypeE.TreeFall, default(Vector2));
		protected int SearchMask = 2560;
		public string Tag = string.Empty;
		protected BoxCollider BoxcolliderComp;
		private bool _isInit;
		private bool _isLocked;
		private bool _isLimitUsable;
		public bool IsTrigger;
		protected bool RequiredItem;
		private int _limitCurr;
		private List<TimerCustom> _timerList = new List<TimerCustom>();
		/// <summary>
		/// Instance IDs of NPC clips that the dead, live and zombie searches skip.
		/// </summary>
		protected List<int> ObjectIdMask = new List<int>();
		/// <summary>
		/// Invoked on each SearchPlayerInRange pass while a player is in range; OnNoPlayerList is
		/// invoked on every other pass.
		/// </summary>
		protected List<Action> OnFoundPlayerList = new List<Action>();
		protected List<Action> OnNoPlayerList = new List<Action>();
		private TaskExecutor _taskManager = new TaskExecutor();
		public bool RequireBodyToUse;
		private string statusBarText = "USE";
		private string useText = "USE";
		/// <summary>
		/// Callback lists for the dead, live and zombie searches; the zombie search reuses the live
		/// lists.
		/// </summary>
		protected List<Action> OnDeadNearbyList = new List<Action>();
		protected List<Action> OnNoDeadNearbyList = new List<Action>();
		protected List<Action> OnLiveNearbyList = new List<Action>();
		protected List<Action> OnNoLiveNearbyList = new List<Action>();
		protected bool syncAnimHighLight = true;

		/// <summary>
		/// Filled by SetUseActiveSound from an AudioController field and played by
		/// PlayUseActiveSound.
		/// </summary>
		protected string[] useActiveSound = new[] {string.Empty, string.Empty};

		private GameObject requiredItemGO;
		private GameObject requiredItemHighLight;
		private GameObject _uObjSign;
		private GameObject _uObjSignLocked;
		private GameObject _uObjTypeSign;
		private tk2dSpriteAnimator _uObjTypeSignAnimation;
		private tk2dSpriteAnimator _uObjSignAnimation;
		protected tk2dSpriteAnimator animationHighLight;
		protected tk2dSpriteAnimator animationNormal;
		private tk2dTextMesh _uObjSignText;
		private bool reqItemHighlighted;
		private GameObject _signAnchor;
		protected ItemTemplate.ItemTidE spawnedItem;
		protected ItemTemplate spawnedItemData;
		protected bool itemSpawner;
		protected bool controlledRemotely;
		protected tk2dSpriteAnimator Star;
		private bool showUObjTypeSign;
		private bool showForcedUObjTypeSign;
		protected bool stopNormalAnim;
		public ObjectAiTypeE aiType;
		private float _staticZCache;
		/// <summary>
		/// Set by SetZDepthMod; UpdateZCoord adds it to local z in steps of 0.01 when no layout is
		/// given.
		/// </summary>
		private int _depthModifier;
		private GameObject _instAnchor;
		public bool HideNormalInHighlight { get; set; }
		public bool IsHighlighted { get; private set; }
		public bool IsUsed { get; private set; }

		/// <summary>
		/// Runs the action at once and ignores null; subclasses may override it.
		/// </summary>
		public virtual void EventCustom(Action act)
		{
			if (act != null)
			{
				act.Invoke();
			}
		}

		/// <summary>
		/// The child lookups come before InitFace because InitFace falls back to the Normal child's
		/// sprite.
		/// </summary>
		public virtual void Init(GameObject clip)
		{
			Clip = clip;
			TriggerPivot = GameObjectManager.GOManager.GetChildByName(Clip, "TriggerPivot");
			HighLight = GameObjectManager.GOManager.GetChildByName(Clip, "HighLight");
			Active = GameObjectManager.GOManager.GetChildByName(Clip, "Active");
			Normal = GameObjectManager.GOManager.GetChildByName(Clip, "Normal");
			Used = GameObjectManager.GOManager.GetChildByName(Clip, "Used");
			_instAnchor = GameObjectManager.GOManager.GetChildByName(Clip, "InstAnchor");
			InitFace();
			BoxcolliderComp = Clip.GetComponent<BoxCollider>();
			_isInit = true;
			IsUsed = false;
			// These three types get no sign objects, so _uObjSign, _uObjSignAnimation,
			// _uObjTypeSignAnimation and _uObjSignLocked stay null for them; the code that uses
			// them checks for null first.
			if (aiType != ObjectAiTypeE.ConstructionFloor && aiType != ObjectAiTypeE.ConstructionWall && aiType != ObjectAiTypeE.AnimatedObject)
			{
				_uObjSign = GameObjectManager.GOManager.LoadFromResources("Stuff/UObjSignContainer");
				_uObjSign.gameObject.SetActive(false);
				_uObjSign.layer = 8;
				_uObjSignAnimation = GameObjectManager.GOManager.GetChildByName(_uObjSign, "UObjSign").GetComponent<tk2dSpriteAnimator>();
				_uObjSignAnimation.Sprite.scale = new Vector3(1.0F, 1.0F, 1.0F);
				_uObjSignText = GameObjectManager.GOManager.GetChildByName(_uObjSign, "Text").GetComponent<tk2dTextMesh>();
				_uObjSignText.text = Lang.Transl(string.Empty);
				_uObjSignText.Commit();
				// InitAnchor must run before the sign is parented and before UObjLockedSign is
				// looked up, because both steps use _signAnchor.
				InitAnchor();
				GameObjectManager.GOManager.SetParent(_signAnchor, _uObjSign.gameObject);
				GameObjectManager.GOManager.SetZ(_signAnchor, -4.0F);
				var starGo = GameObjectManager.GOManager.GetChildByName(Clip, "Star");
				if (starGo != null)
				{
					Star = starGo.GetComponent<tk2dSpriteAnimator>();
					// Random.Range with ints excludes the upper bound, so the star timer gets a
					// count from 900 to 1799.
					AddTimer(UnityEngine.Random.Range(15 * 60, 30 * 60), ShowStar, false);
				}

				_uObjSignLocked = GameObjectManager.GOManager.GetChildByName(_signAnchor, "UObjLockedSign");
				_uObjTypeSignAnimation = GameObjectManager.GOManager.LoadFromResources("Stuff/UObjSign", _signAnchor).GetComponent<tk2dSpriteAnimator>();
				_uObjTypeSignAnimation.gameObject.SetActive(false);
				_uObjTypeSignAnimation.gameObject.layer = 8;
				_uObjTypeSignAnimation.Sprite.scale = new Vector3(1.0F, 1.0F, 1.0F);
			}

			// SearchPlayerInRange stays registered until Destruct removes it.
			FrameCreator.AddNormal(SearchPlayerInRange, 0.22f);

			if (aiType == ObjectAiTypeE.ItemSpawner || aiType == ObjectAiTypeE.StunningBottlesMag || aiType == ObjectAiTypeE.Summoner)
			{
				if (!GameController.Instance.IsWorkshop)
				{
					// Outside the workshop only the renderers of invisible spawners are turned
					// off; the objects stay active and still take part in the range search.
					if (Clip.name.Contains("InvisibleItemSpawner"))
					{
						Normal.GetComponent<MeshRenderer>().enabled = false;
						HighLight.GetComponent<MeshRenderer>().enabled = false;
					}
				}
			}

			// The locked sign starts hidden; SetLocked shows it.
			if (_uObjSignLocked != null)
			{
				_uObjSignLocked.gameObject.SetActive(false);
			}
		}

		private void InitFace()
		{
			// Prefers a sprite on the clip itself and uses the Normal child's sprite only when the
			// clip has none.
			Face = Clip.GetComponent<tk2dBaseSprite>();
			if (Face == null && Normal != null)
			{
				Face = Normal.GetComponent<tk2dBaseSprite>();
			}
		}

		public UObjectSpawnerData GetSpawnerData()
		{
			return _uObjSpawnerData;
		}

		public int GetUserNpcId()
		{
			if (UserNpc != null)
			{
				return UserNpc.PlayerId;
			}
			return 0;
		}

		/// <summary>
		/// Mirrors the object horizontally. Every step toggles, so a second call restores the
		/// layout.
		/// </summary>
		public virtual void FlipX()
		{
			if (Face == null) return;
			// When Normal exists, sprite flips come only from the child collections gathered
			// below.
			if (Normal == null) Face.FlipX = !Face.FlipX;

			var spritesToFlip = new List<tk2dBaseSprite>();
			var transformsToFlip = new List<Transform>();

			if (HighLight != null)
			{
				spritesToFlip.AddRange(HighLight.GetComponentsInChildren<tk2dBaseSprite>(true));
				// GetComponentsInChildren includes the state object itself, so each state root
				// also has its local x mirrored.
				transformsToFlip.AddRange(HighLight.GetComponentsInChildren<Transform>(true));
			}

			if (Active != null)
			{
				spritesToFlip.AddRange(Active.GetComponentsInChildren<tk2dBaseSprite>(true));
				transformsToFlip.AddRange(Active.GetComponentsInChildren<Transform>(true));
			}

			if (Used != null)
			{
				spritesToFlip.AddRange(Used.GetComponentsInChildren<tk2dBaseSprite>(true));
				transformsToFlip.AddRange(Used.GetComponentsInChildren<Transform>(true));
			}

			if (Normal != null)
			{
				spritesToFlip.AddRange(Normal.GetComponentsInChildren<tk2dBaseSprite>(true));
				transformsToFlip.AddRange(Normal.GetComponentsInChildren<Transform>(true));
			}

			spritesToFlip.ForEach(
				(e) =>
				{
					if (e != null)
					{
						e.FlipX = !e.FlipX;
					}
				}
			);

			transformsToFlip.ForEach(
				(e) =>
				{
					if (e != null)
					{
						e.localPosition = new Vector3(-e.localPosition.x, e.localPosition.y, e.localPosition.z);
					}
				}
			);

			// The sign anchor is mirrored only when it is a separate child. When it falls back to
			// Clip, mirroring it would move the whole object.
			if (_signAnchor != null && _signAnchor != Clip)
			{
				GameObjectManager.GOManager.SetX(_signAnchor, -_signAnchor.transform.localPosition.x);
			}

			if (_instAnchor != null)
			{
				GameObjectManager.GOManager.SetX(_instAnchor, -_instAnchor.transform.localPosition.x);
			}

			// Box collider centres are mirrored in place; children named "Collider" also get their
			// rotation negated.
			GetComponentsInChildren<BoxCollider>().ToList().ForEach(
				(e) =>
				{
					e.center = new Vector3(-e.center.x, e.center.y, e.center.z);
				}
			);

			foreach (Transform item in gameObject.transform)
			{
				if (item.name == "Collider")
				{
					GameObjectManager.GOManager.SetX(item.gameObject, -item.gameObject.transform.localPosition.x);
					item.gameObject.transform.eulerAngles = -item.gameObject.transform.eulerAngles;
				}
			}

			// The editor leaves this frame's input alone, so the input that asked for the flip does
			// nothing more.
			WorkshopInputController.SkipUpdateFrame();
		}

		public void SetSpawnerData(UObjectSpawnerData spawnData)
		{
			_uObjSpawnerData = spawnData;
		}

		private void InitAnchor()
		{
			_signAnchor = GameObjectManager.GOManager.GetChildByName(Clip, "SignAnchor");
			if (_signAnchor != null)
			{
				_signAnchor.SetActive(true);
			}
			else
			{
				_signAnchor = Clip;
			}
		}

		/// <summary>
		/// Relies on _signAnchor from Init for the required-item icon's parent. The tid "no" is
		/// ignored, so RequiredItem stays false.
		/// </summary>
		public void SetRequiredItem(Item.ItemTemplate.ItemTidE tid)
		{
			Debug.Log("SetRequiredItem" + tid);
			if (tid == Item.ItemTemplate.ItemTidE.no) return;
			requiredItemTid = tid;
			RequiredItem = true;
			var findItem = ItemTemplateList.Instance.GetItemByTid(tid);
			var requiredItemClip = GameObjectManager.GOManager.LoadFromResources("Items/ItemTemplate");
			GameObjectManager.GOManager.SetParent(_signAnchor, requiredItemClip);

			var requiredItemSlot = new InventoryItem();
			requiredItemSlot.Init(requiredItemClip);
			requiredItemSlot.UpdateTemplate(findItem);
			requiredItemSlot.UpdateReload(findItem);
			requiredItemSlot.SetRequiredItemImage();
			requiredItemGO = requiredItemClip;
			requiredItemHighLight = GameObjectManager.GOManager.GetChildByName(requiredItemClip, "Required");
			// The icon stays hidden until ShowHighlight finds that no player has the item
			// available.
			requiredItemGO.SetActive(false);
		}

		/// <summary>
		/// Ticks every registered timer in the order added; a timer added during a tick is
		/// processed in the same loop because Count is read on each pass.
		/// </summary>
		private void FixedUpdate()
		{
			if (_timerList == null) return;
			for (var t = 0; t < _timerList.Count; t++)
			{
				_timerList[t].ProcessTimer();
			}
		}

		public void SetFaceColor(Color color)
		{
			if (Face != null)
			{
				Face.color = color;
			}
		}

		public virtual void AddTag(string _tag)
		{
			Tag = _tag;
		}

		/// <summary>
		/// Both the flag and at least one per-player slot must be true. The callbacks fire on every
		/// pass, but the highlight changes only on a state change, because Show and Hide return
		/// early when IsHighlighted already matches. Trigger objects skip the highlight.
		/// </summary>
		public virtual void SearchPlayerInRange()
		{
			if (IsPlayerInRange && IsPlayerInRangeId.Count(e => e) > 0)
			{
				OnFoundPlayerList.ForEach(e => e.Invoke());
				if (!IsTrigger)
				{
					ShowHighlight();
				}
			}
			else
			{
				OnNoPlayerList.ForEach(e => e.Invoke());
				if (!IsTrigger)
				{
					HideHighLight();
				}
			}
		}

		/// <summary>
		/// Runs once per highlight, guarded by IsHighlighted; nothing happens for objects without a
		/// HighLight child.
		/// </summary>
		private void ShowHighlight()
		{
			if (IsHighlighted || HighLight == null) return;
			IsHighlighted = true;
			bool itemIsAvaliable = RequiredItemStatus();
			if (itemIsAvaliable)
			{
			}
			else
			{
				ShowRequiredItemSight();
			}

			ShowUObjTypeSign();
			HighLight.SetActive(true);
			GameController.Instance.GetStatusBarConroller().ShowIteractionSign(StatusBarText);
			
			if (HideNormalInHighlight)
			{
				Normal.SetActive(false);
			}

			// Starts the highlight animation on the normal animation's current frame, so the
			// switch does not jump.
			if (syncAnimHighLight && animationHighLight != null && animationNormal != null && animationNormal.CurrentClip != null)
			{
				animationHighLight.PlayFromFrame(animationNormal.CurrentFrame);
			}

			if (animationHighLight != null)
			{
				animationHighLight.Play();
			}

			if (stopNormalAnim && animationNormal != null)
			{
				animationNormal.StopAndResetFrame();
			}
		}

		private void HideHighLight()
		{
			// Undoes ShowHighlight. Normal comes back only if the object is unused, so a used
			// object keeps its Normal child hidden.
			if (!IsHighlighted || HighLight == null) return;
			HideUseButtonSign();
			HideRequiredItemSight();
			HideHighLightScreenInventoryItem();
			HideUObjTypeSign();
			if (HideNormalInHighlight && !IsUsed)
			{
				Normal.SetActive(true);
			}

			HighLight.SetActive(false);
			IsHighlighted = false;
			GameController.Instance.GetStatusBarConroller().HideIteractionSign();
			// Hands the frame back from the highlight animation to the normal one, mirroring
			// ShowHighlight.
			if (syncAnimHighLight && animationHighLight != null && animationNormal != null && animationNormal.CurrentClip != null)
			{
				animationNormal.PlayFromFrame(animationHighLight.CurrentFrame);
			}

			if (animationNormal != null)
			{
				animationNormal.Play();
			}

			if (stopNormalAnim && animationNormal != null)
			{
				animationNormal.Play();
			}
		}

		private void ShowRequiredItemSight()
		{
			if (RequiredItem && requiredItemGO != null)
			{
				requiredItemGO.SetActive(true);
				requiredItemHighLight.SetActive(true);
				FadeOutRequiredItemHighLight();
				reqItemHighlighted = true;
			}
		}

		private void HideRequiredItemSight()
		{
			if (RequiredItem && requiredItemGO != null)
			{
				requiredItemGO.SetActive(false);
				reqItemHighlighted = false;
			}
		}

		/// <summary>
		/// FadeIn and FadeOut chain each other through OnFadeOut, so the required-item marker
		/// pulses. Each round creates a new Alpha and destructs the finished one.
		/// </summary>
		private void FadeInRequiredItemHighLight()
		{
			var requiredItemAlpha = new Alpha(requiredItemHighLight);
			requiredItemAlpha.SetAlpha(0.5f);
			requiredItemHighLight.SetActive(true);
			requiredItemAlpha.OnFadeOut = () =>
			{
				requiredItemAlpha.Destruct();
				FadeOutRequiredItemHighLight();
			};

			requiredItemAlpha.FadeOut(1);
		}

		private void FadeOutRequiredItemHighLight()
		{
			// Unity's object bool check also ends the chain once the marker has been destroyed.
			if (!requiredItemHighLight) return;
			var requiredItemAlpha = new Alpha(requiredItemHighLight);
			requiredItemAlpha.SetAlpha(1);
			requiredItemAlpha.OnFadeOut = () =>
			{
				requiredItemAlpha.Destruct();
				requiredItemHighLight.SetActive(false);
				FadeInRequiredItemHighLight();
			};

			requiredItemAlpha.FadeOut(0.5f);
		}

		/// <summary>
		/// Overlaps a sphere of ActivationRadius at GetRaycastPosition. The first dead NPC whose
		/// clip ID is not in ObjectIdMask fires OnDeadNearbyList once, and the loop stops.
		/// </summary>
		public void SearchAnyDeadInRange()
		{
			var ObjectToHit = Physics.OverlapSphere(GetRaycastPosition(), ActivationRadius, SearchMask);
			Assets.Scripts.Npc.NpcBase destObj = null;
			if (ObjectToHit.Length > 0)
			{
				for (var t = 0; t < ObjectToHit.Length; t++)
				{
					destObj = Assets.Scripts.Controllers.Npc.NpcController.GetNpcFromObject(ObjectToHit[t].gameObject);

					if (destObj != null && destObj.StatusData.IsDead && !IsInMask(destObj.GetNpcCompsData().Clip.GetInstanceID(), ObjectIdMask))
					{
						OnDeadNearbyList.ForEach(e => e.Invoke());
						break;
					}
				}
			}

			if (destObj == null)
			{
				OnNoDeadNearbyList.ForEach(e => e.Invoke());
			}
		}

		/// <summary>
		/// Same search as for the dead, but it matches living NPCs and fires the live lists.
		/// </summary>
		public void SearchAnyLiveInRange()
		{
			var ObjectToHit = Physics.OverlapSphere(GetRaycastPosition(), ActivationRadius, SearchMask);
			Assets.Scripts.Npc.NpcBase destObj = null;
			if (ObjectToHit.Length > 0)
			{
				for (var t = 0; t < ObjectToHit.Length; t++)
				{
					destObj = Assets.Scripts.Controllers.Npc.NpcController.GetNpcFromObject(ObjectToHit[t].gameObject);
					if (destObj != null && !destObj.StatusData.IsDead && !IsInMask(destObj.GetNpcCompsData().Clip.GetInstanceID(), ObjectIdMask))
					{
						OnLiveNearbyList.ForEach(e => e.Invoke());
						break;
					}
				}
			}

			if (destObj == null)
			{
				OnNoLiveNearbyList.ForEach(e => e.Invoke());
			}
		}

		/// <summary>
		/// Matches living NPCs that are zombies or poisoned and reports through the live lists.
		/// </summary>
		public void SearchAnyZombieInRange()
		{
			var ObjectToHit = Physics.OverlapSphere(GetRaycastPosition(), ActivationRadius, SearchMask);
			Assets.Scripts.Npc.NpcBase destObj = null;
			if (ObjectToHit.Length > 0)
			{
				for (var t = 0; t < ObjectToHit.Length; t++)
				{
					destObj = Assets.Scripts.Controllers.Npc.NpcController.GetNpcFromObject(ObjectToHit[t].gameObject);
					if (destObj != null && !destObj.StatusData.IsDead)
					{
						if (destObj.StatusData.IsZombie || destObj.StatusData.IsPoisoned)
						{
							if (!IsInMask(destObj.GetNpcCompsData().Clip.GetInstanceID(), ObjectIdMask))
							{
								OnLiveNearbyList.ForEach(e => e.Invoke());
								break;
							}
						}
					}
				}
			}

			if (destObj == null)
			{
				OnNoLiveNearbyList.ForEach(e => e.Invoke());
			}
		}

		/// <summary>
		/// Linear scan; an empty mask never matches.
		/// </summary>
		private static bool IsInMask(int objectId, List<int> listId)
		{
			return listId.Any(mask => mask == objectId);
		}

		public void SetInfinityAmmount()
		{
			_limitUse = 99999;
		}

		/// <summary>
		/// Locking and use state are separate; Reset clears IsUsed but leaves the lock as it is.
		/// </summary>
		public bool CanBeUsed()
		{
			return (!IsUsed && !_isLocked);
		}

		/// <summary>
		/// True when no item is required. Otherwise any player whose inventory reports the item as
		/// available is enough.
		/// </summary>
		public bool RequiredItemStatus()
		{
			var itemIsAvaliable = true;
			if (RequiredItem && !PlayerHasAvailableItem())
			{
				itemIsAvaliable = false;
			}

			return itemIsAvaliable;
		}

		/// <summary>
		/// Like RequiredItemStatus, but it asks ItemExists instead of AvailableItem.
		/// </summary>
		public bool RequiredRemotelyControlledItemStatus()
		{
			var itemIsAvaliable = true;
			if (RequiredItem && !PlayerHasItem())
			{
				itemIsAvaliable = false;
			}

			return itemIsAvaliable;
		}

		/// <summary>
		/// Shows or hides the locked sign together with the flag; objects without sign objects only
		/// change the flag.
		/// </summary>
		public void SetLocked(bool state)
		{
			if (_uObjSignLocked != null)
			{
				_uObjSignLocked.gameObject.SetActive(state);
			}

			_isLocked = state;
		}

		public bool GetLocked()
		{
			return _isLocked;
		}

		/// <summary>
		/// Acts only when a cop exists and some player is the NPC being arrested. The object goes
		/// on the teleport lock list, and MarioSpawner launches only when no Mario NPC exists, so
		/// repeated calls do not stack spawns.
		/// </summary>
		protected void SpawnMarioEvent()
		{
			if (NpcController.GetCop() != null)
			{
				if (NpcController.GetAllPlayersList().Any(e => GameController.Instance.PoliceArrestNpc == Assets.Scripts.Controllers.Npc.NpcController.GetPlayer(e.PlayerId)))
				{
					UObjectsController.AddTeleportToLockList(this);
					if (NpcController.GetSpecList(NpcAiController.NpcAiTypeE.Mario).Count <= 0)
					{
						SpawnerController.Instance.LaunchCustomSpawner("MarioSpawner");
					}
				}
			}
		}

		internal void LockBlockedNodes()
		{
			UObjectsController.LockBlockedNodes(this);
		}

		/// <summary>
		/// Example: with _limitUse 1, the first call raises _limitCurr to 1 and sets IsUsed.
		/// UserNpc is kept for score callbacks registered through SetScoreOnKill.
		/// </summary>
		public virtual void Use(NpcBase userNpc = null)
		{
			UserNpc = userNpc;
			_limitCurr++;
			if (_limitCurr >= _limitUse)
			{
				IsUsed = true;
			}

			if (RequiredItem)
			{
				// UseItem for the required tid runs on every player's inventory, not only the
				// user's.
				NpcController.GetAllPlayersList().ForEach(
					e => { NpcController.GetPlayer(e.PlayerId).GetInventory().UseItem(requiredItemTid); });
			}

			HideHighLight();
		}

		/// <summary>
		/// Adds value to the suspicion of each NPC in the near-player suspicious list; it is static
		/// and ignores any particular object.
		/// </summary>
		public static void AddSuspiciousUseUObject(int value)
		{
			foreach (var npc in NpcController.GetSuspListNearPlayer())
			{
				NpcController.ChangeSuspicionVal(npc, value);
			}
		}

		/// <summary>
		/// Adds the collider centre once. GetRaycastPosition adds it twice; for a clip at (10,0,0)
		/// with centre (1,2,0) they return (11,2,0) and (12,4,0).
		/// </summary>
		public Vector3 GetReyCastPosition()
		{
			if (BoxcolliderComp != null)
			{
				return (Clip.transform.position + BoxcolliderComp.center);
			}
			return Clip.transform.position;
		}

		/// <summary>
		/// The timer lives in _timerList and FixedUpdate ticks it until DeleteTimers or Destruct
		/// clears the list.
		/// </summary>
		public void AddTimer(int cnt, Action onComplete, bool nullAfterComplete = true)
		{
			var timer = new TimerCustom();
			timer.InitTimer(cnt, onComplete, nullAfterComplete);
			_timerList.Add(timer);
		}

		public void DeleteTimers()
		{
			_timerList.Clear();
		}

		/// <summary>
		/// Only in the workshop, every AudioSource under this object is moved under the shared
		/// audio container before Destruct destroys Clip.
		/// </summary>
		private void ReplaceAudio()
		{
			if (!GameController.Instance.IsWorkshop) return;
			var sounds = base.GetComponentsInChildren<AudioSource>();
			for (var i = 0; i < sounds.Length; i++)
			{
				sounds[i].gameObject.transform.parent = AudioController.GetAudioContainer().transform;
			}
		}

		/// <summary>
		/// Clip is null afterwards, so methods that read Clip.transform, such as
		/// GetRaycastPosition, must not be called after this.
		/// </summary>
		public void Destruct()
		{
			ReplaceAudio();
			OnFoundPlayerList.Clear();
			OnNoPlayerList.Clear();
			ObjectIdMask.Clear();
			_timerList.Clear();
			OnDeadNearbyList.Clear();
			OnLiveNearbyList.Clear();
			OnNoLiveNearbyList.Clear();
			OnNoDeadNearbyList.Clear();
			FrameCreator.RemoveNormal(SearchPlayerInRange);
			DeleteTimers();
			_taskManager.Clean();
			_taskManager.Destruct();

			Destroy(Clip);
			Clip = null;
			_uObjSignLocked = null;
		}

		private bool PlayerHasAvailableItem()
		{
			return NpcController.GetAllPlayersList().Any(e => e.GetInventory().AvailableItem(requiredItemTid));
		}

		private bool PlayerHasItem()
		{
			return NpcController.GetAllPlayersList().Any(e => e.GetInventory().ItemExists(requiredItemTid));
		}

		/// <summary>
		/// Plays the clip whose name matches the use/go button sign chosen by
		/// InputButtonSignController.
		/// </summary>
		private void ShowUseButtonSign()
		{
			_uObjSign.SetActive(true);
			var buttonSignEnum = InputButtonSignController.Instance.GetUseGoButtonSign();
			_uObjSignAnimation.Play(buttonSignEnum.ToString());
			HighLightScreenInventoryItem();
		}

		private void HideUseButtonSign()
		{
			if (_uObjSign != null)
			{
				_uObjSign.SetActive(false);
			}
		}

		/// <summary>
		/// The tid "no" is ignored, leaving itemSpawner as it was.
		/// </summary>
		public void SetSpawnedItem(Item.ItemTemplate.ItemTidE tid, ItemTemplate itemData)
		{
			if (!tid.Equals(Item.ItemTemplate.ItemTidE.no))
			{
				spawnedItem = tid;
				spawnedItemData = itemData;
				itemSpawner = true;
			}
		}

		private void HighLightScreenInventoryItem()
		{
			if (RequiredItem)
			{
			}
		}

		private void HideHighLightScreenInventoryItem()
		{
			if (RequiredItem && IsHighlighted)
			{
			}
		}

		/// <summary>
		/// The lambda reads UserNpc when a kill happens, so the score goes to whoever used the
		/// object last, not to the user at the time of registration.
		/// </summary>
		protected void SetScoreOnKill(int score, string text = "")
		{
			_weapon.OnKillList.Add(() => { GameController.Instance.AddScoreTraps(score, text, UserNpc); });
		}

		protected void SetScoreOnKillCombo(int score, string text = "")
		{
			_weapon.OnKillList.Add(() => { GameController.Instance.AddComboScore(score, text); });
		}

		protected void Reactivate()
		{
			IsUsed = false;
		}

		protected void Deactivate()
		{
			IsUsed = true;
		}

		protected void Reset()
		{
			if (Used != null)
			{
				Used.SetActive(false);
			}

			if (Normal != null)
			{
				Normal.SetActive(true);
			}

			if (Active != null)
			{
				Active.SetActive(false);
			}

			IsUsed = false;
			_limitCurr = 0;
		}

		/// <summary>
		/// Only IsUsed is cleared; _limitCurr stays, so with _limitUse 1 the next Use marks the
		/// object used again at once.
		/// </summary>
		protected void ChangeRequiredItem()
		{
			IsUsed = false;
		}

		/// <summary>
		/// InstAnchor wins when present and replaces the clip-plus-doubled-centre position. All
		/// range searches and NPC helpers measure from this point.
		/// </summary>
		public Vector3 GetRaycastPosition()
		{
			var raycastPosition = Clip.transform.position;
			if (BoxcolliderComp != null)
			{
				raycastPosition += BoxcolliderComp.center*2.0F;
			}

			if (_instAnchor != null)
			{
				raycastPosition = _instAnchor.transform.position;
			}

			return raycastPosition;
		}

		/// <summary>
		/// Returns InstAnchor's world position with z dropped, or zero when there is no anchor; the
		/// name lookup runs on every call.
		/// </summary>
		public Vector2 GetInstPositionModificator()
		{
			var position = Vector2.zero;
			var anchor = GameObjectManager.GOManager.GetChildByName(Clip, "InstAnchor");
			if (anchor != null)
			{
				position = anchor.transform.position;
			}
			return position;
		}

		public bool IsControlledRemotely()
		{
			return controlledRemotely;
		}

		/// <summary>
		/// Shows only on an object that has never been used since the last Reset.
		/// AnimationCompleted hides the star after one play.
		/// </summary>
		private void ShowStar()
		{
			if (Star != null && !IsUsed && _limitCurr == 0)
			{
				Star.gameObject.SetActive(true);
				Star.Play();
				Star.AnimationCompleted = (sprite, clip) => Star.gameObject.SetActive(false);
			}
		}

		public string StatusBarText
		{
			get { return statusBarText; }
			// Setting translates and upper-cases the value; the "USE" default is stored without
			// going through the setter.
			set { statusBarText = Lang.Transl(value).ToUpper(); }
		}

		public string UseText
		{
			get { return useText; }
			set { useText = value; }
		}

		/// <summary>
		/// Hides only when no player is in range by the flag or in any of the four slots, and no
		/// forced sign is showing.
		/// </summary>
		public void HideUObjTypeSign()
		{
			if (_uObjTypeSignAnimation != null && !IsPlayerInRange)
			{
				var notInRange = IsPlayerInRangeId.Count(e => !e) == 4;
				if (notInRange && !showForcedUObjTypeSign)
				{
					_uObjTypeSignAnimation.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Needs a clip chosen through SetUObjTypeAnimation, and only an object with no uses so far
		/// shows the sign.
		/// </summary>
		public void ShowUObjTypeSign()
		{
			if (showUObjTypeSign && _uObjTypeSignAnimation != null && _limitCurr == 0)
			{
				_uObjTypeSignAnimation.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// An unknown clip name is ignored and the sign stays disabled.
		/// </summary>
		protected void SetUObjTypeAnimation(string animation)
		{
			if (_uObjTypeSignAnimation.GetClipByName(animation) != null)
			{
				_uObjTypeSignAnimation.Play(animation);
				showUObjTypeSign = true;
			}
		}

		/// <summary>
		/// The sign is shown even when the clip name is unknown; only the animation change is
		/// skipped.
		/// </summary>
		public void ShowForcedUObjTypeAnimation(string animation)
		{
			SetUObjTypeAnimation(animation);
			showForcedUObjTypeSign = true;
			_uObjTypeSignAnimation.gameObject.SetActive(true);
		}

		/// <summary>
		/// Only clears the flag; the sign disappears at the next HideUObjTypeSign with no player in
		/// range.
		/// </summary>
		public void HideForcedUObjTypeAnimation()
		{
			showForcedUObjTypeSign = false;
		}

		/// <summary>
		/// When DamageController finds no victim, the player's dialog asks for one and Reset
		/// returns the object to its unused look and count.
		/// </summary>
		protected bool IsAvailableVictim(int playerId)
		{
			var availableVictim = DamageController.AvailableVictim(_weapon, GetRaycastPosition());

			if (availableVictim == null)
			{
				Assets.Scripts.Controllers.Npc.NpcController.GetPlayer(playerId).GetDialogController().ShowDialogTextAndRemoveOnTimer(Lang.Transl("I need a victim"));
				Reset();
			}

			return availableVictim != null;
		}

		/// <summary>
		/// When the user carries a body, the body is put down first, damage is applied, and the
		/// method returns true whatever the damage report says.
		/// </summary>
		protected bool CheckVictimBetweenPlayerAndTrapAndInflictDamage(Npc.NpcBase user)
		{
			if (user != null)
				Debug.Log(user.NameCache);
			Npc.NpcBase carriedBody = null;
			if (user != null)
				carriedBody = user.StatusData.CarriedBody;
			if (carriedBody != null)
			{
				UObjectsController.ShowHideBodyTraps(false);
				user.BaseAiComp.StandDownBodyAndRestoreSpeed();
				DamageController.CheckVictimBetweenPlayerAndTrapAndInflictDamage(_weapon, GetRaycastPosition(), user);
				// A dead carried body with no recorded victim becomes LastVictim, so kill handling
				// still has a victim.
				if (carriedBody.StatusData.IsDead && _weapon.LastVictim == null)
				{
					_weapon.LastVictim = carriedBody;
				}

				return true;
			}

			var damageReport = DamageController.CheckVictimBetweenPlayerAndTrapAndInflictDamage(_weapon, GetRaycastPosition(), user);

			// With a null user a failed check neither shows dialog nor resets the object.
			if (!damageReport && user != null)
			{
				user.GetDialogController().ShowDialogTextAndRemoveOnTimer(Lang.Transl("I have to be close to victim"));
				Reset();
			}

			return damageReport;
		}

		/// <summary>
		/// When npcList is null, it defaults to ordinary NPCs that are idle and not players. A
		/// caller's list is trimmed in place.
		/// </summary>
		public void LaunchNewBeheviourToNpcList(
			Assets.Scripts.Npc.BehaviourController.TreeBehE tree,
			int radius = 40,
			List<Npc.NpcBase> npcList = null,
			int limit = 0
		)
		{
			if (npcList == null)
			{
				npcList = NpcController.GetNpcList().Where(npc =>
					!npc.StatusData.IsArrested &&
					!npc.StatusData.IsStuned &&
					!npc.StatusData.IsDrunkSleep &&
					!npc.StatusData.IsCallingCops &&
					!npc.StatusData.IsPlayer &&
					!npc.StatusData.IsAlerted &&
					!npc.StatusData.IsStatic &&
					!npc.StatusData.IsDead &&
					!npc.StatusData.IsSpecial &&
					npc.StatusData.CarryingNpc == null
				).ToList();
			}

			// A radius of zero or less turns off the distance filter.
			if (radius > 0)
			{
				npcList.RemoveAll(npc => Vector3.Distance(npc.GetNpcCompsData().Clip.transform.position, GetRaycastPosition()) > radius);
			}

			if (limit > 0)
			{
				// Removes from the front, keeping the last entries; with 5 NPCs and limit 2, only
				// indices 3 and 4 remain.
				while (npcList.Count > limit)
				{
					npcList.RemoveAt(0);
				}
			}

			npcList.ForEach(
				npc =>
				{
					// Running away from a crime also adds 10 suspicion to each NPC.
					if (tree == Npc.BehaviourController.TreeBehE.RunAwayFromCrimeBeh)
					{
						NpcController.ChangeSuspicionVal(npc, 10);
					}

					Npc.BehaviourController.LoadAndRunTree(npc.BaseAiComp, tree);
				}
			);
		}

		/// <summary>
		/// Keeps NPCs that pass CompareToStatus for statusToCompare, then applies the same radius
		/// and limit trimming as LaunchNewBeheviourToNpcList before adding the effect with
		/// AddUnique.
		/// </summary>
		public void AddEffectToNpcList(
			Controllers.Npc.StatusEffectData.EffectTidE tid,
			int radius = 40,
			int limit = 0,
			NpcStatusDataController.StatusE statusToCompare = NpcStatusDataController.StatusE.No
		)
		{
			var effectedNpcList = new List<NpcBase>();
			foreach (var npc in NpcController.GetNpcList())
			{
				if (NpcStatusDataController.CompareToStatus(npc, statusToCompare))
				{
					effectedNpcList.Add(npc);
				}
			}

			if (radius > 0)
			{
				effectedNpcList.RemoveAll(
					npc => Vector3.Distance(npc.GetNpcCompsData().Clip.transform.position, GetRaycastPosition()) > radius
				);
			}

			if (limit > 0)
			{
				while (effectedNpcList.Count > limit)
				{
					effectedNpcList.RemoveAt(0);
				}
			}

			effectedNpcList.ForEach(npc =>
			{
				StatusEffectController.AddUnique(npc, tid);
			}
			);
		}

		public virtual void SetStatusBarText(string text)
		{
			// Null, empty and single-space texts leave the current text unchanged.
			if (text != null && text.Length > 0 && !text.Equals(" "))
				StatusBarText = text;
		}

		public virtual void SetWeaponRadius(int radius)
		{
			if (radius > 0)
				_weapon.Radius = radius;
		}

		/// <summary>
		/// The string must name a public string[] field of AudioController; otherwise GetField
		/// returns null and GetValue throws.
		/// </summary>
		public virtual void SetWeaponSound(string sound)
		{
			if (sound != null && sound.Length > 0 && !sound.Equals(" "))
				_weapon.SoundString = (string[]) typeof(AudioController).GetField(sound).GetValue(AudioController.Instance);
		}

		public virtual void SetUseActiveSound(string sound)
		{
			if (sound != null && sound.Length > 0 && !sound.Equals(" "))
				useActiveSound = (string[]) typeof(AudioController).GetField(sound).GetValue(AudioController.Instance);
		}

		public void PlayUseActiveSound()
		{
			AudioController.Instance.PlayAudio(useActiveSound, AudioController.ChannelTypeE.Effects, false, false,
				false);
			AudioController.Instance.SetSoundProps(useActiveSound, Clip.transform.position);
		}

		/// <summary>
		/// The dynamic container takes z from FixZIndex on the clip's transform, and the static one
		/// takes zCoord. Then either the layout fixes z, or the depth modifier is added: local z 5
		/// with modifier 3 gives 5.03.
		/// </summary>
		public void UpdateZCoord(bool dynamicContainer, float zCoord, ObjectLayout layout)
		{
			if (dynamicContainer)
			{
				GameObjectManager.GOManager.SetParent(UObjectsController.GetDynamicContainer(), Clip, false);
				GameObjectManager.GOManager.SetZ(Clip, GameObjectManager.GOManager.FixZIndex(Clip.transform), false);
			}
			else
			{
				GameObjectManager.GOManager.SetParent(UObjectsController.GetStaticContainer(), Clip, false);
				GameObjectManager.GOManager.SetZ(Clip, zCoord);
			}

			if (layout != null)
			{
				layout.FixZIndex(Clip);
			}
			else
			{
				GameObjectManager.GOManager.SetZ(Clip, Clip.transform.localPosition.z + _depthModifier*0.01f, true);
			}
		}

		public int GetZDepthMod()
		{
			return _depthModifier;
		}

		/// <summary>
		/// Requires SetSpawnerData first, since the new depth is also written to the spawner data;
		/// the object always moves to the dynamic container.
		/// </summary>
		public void SetZDepthMod(int mod, float staticZ)
		{
			_depthModifier = mod;
			_uObjSpawnerData.Depth = mod;
			UpdateZCoord(true, staticZ, null);
		}

		/// <summary>
		/// The component is optional. Each setter ignores blank or non-positive values, so unset
		/// fields keep their defaults.
		/// </summary>
		public void GetUObjAdditionalParams()
		{
			var uObjAdditionalParams = Clip.GetComponent<UObjAdditionalParams>();
			if (uObjAdditionalParams == null) return;
			SetStatusBarText(uObjAdditionalParams.statusBarText);
			SetWeaponRadius(uObjAdditionalParams.weaponRadius);
			SetWeaponSound(uObjAdditionalParams.weaponSound);
			SetUseActiveSound(uObjAdditionalParams.useActiveSound);
		}

		/// <summary>
		/// Persists across RoadKill calls on this object and is never reset in the code shown.
		/// </summary>
		private int totalRoadKills;

		/// <summary>
		/// Skips its own object by instance ID. Players are stunned for 200 instead of killed, and
		/// each killed NPC is marked as an accident, reported and covered.
		/// </summary>
		protected void RoadKill()
		{
			var pos = GetRaycastPosition();
			var ObjectToHit = Physics.OverlapSphere(pos, 20, 512);
			for (var t = 0; t < ObjectToHit.Length; t++)
			{
				if (gameObject.GetInstanceID() != ObjectToHit[t].gameObject.GetInstanceID())
				{
					var destObj = Assets.Scripts.Controllers.Npc.NpcController.GetNpcFromObject(ObjectToHit[t].gameObject);
					if (destObj != null && !destObj.StatusData.IsDead && destObj.StatusData.IsKillable)
					{
						if (destObj.StatusData.IsPlayer)
						{
							destObj.BaseAiComp.StoonNpc(200);
							continue;
						}
						else if (destObj.StatusData.IsStuned || destObj.StatusData.IsDrunkSleep)
						{
							destObj.StatusData.KilledWithAccident = true;
							destObj.StatusData.IsReportedToCops = true;
							destObj.StatusData.IsCovered = true;
							NpcController.KillNpc(destObj);
							RoadKillListener(destObj);
							totalRoadKills++;
						}
						else
						{
							destObj.StatusData.KilledWithAccident = true;
							destObj.StatusData.IsReportedToCops = true;
							destObj.StatusData.IsCovered = true;
							AudioController.Instance.PlayAudio(destObj.GetVictimScream(), AudioController.ChannelTypeE.Effects, false, false, false);
							AudioController.Instance.SetSoundProps(destObj.GetVictimScream(), destObj.GetNpcCompsData().Clip.transform.position, 100);
							NpcController.KillNpc(destObj);
							RoadKillListener(destObj);
							totalRoadKills++;
						}
					}
				}
			}

			// Once the count reaches 15, every later call processes the achievement again, through
			// the controller chosen by IsGOG.
			if (totalRoadKills >= 15)
			{
				if (!GameOptionsController.Instance.IsGOG)
				{
					AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.Kill10PeopleWithCar);
				}
				else
				{
					AchievementController.Instance.ProcessAchievement(Controllers.Game.AchievementController.GOG.GOGStatsAndAchievements.EClientGameState.Kill10PeopleWithCar);
				}
			}
		}

		/// <summary>
		/// Hook for subclasses, called after each road kill.
		/// </summary>
		protected virtual void RoadKillListener(NpcBase npcObj)
		{

		}

		/// <summary>
		/// Sets the child directly without updating IsHighlighted, so the next range search may
		/// undo it.
		/// </summary>
		public void HighlightState(bool val) 
		{
			HighLight.SetActive(val);
		}

		public void NormalState(bool val)
		{
			Normal.SetActive(val);
		}

		public Weapons.Weapon GetWeapon()
		{
			return _weapon;
		}
	}
}
