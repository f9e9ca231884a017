/*
 * Describes one inventory item: a template holds its settings, and a live copy bound to an NPC is
 * filled from that template by Create, which looks it up by tid in the shared list. The setters
 * call checkState, which turns the weapon, spawner, reload, continuous and effect flags on from
 * the settings, and those flags steer Use. Use spends one charge, strikes, spawns an object or
 * applies a status effect, then locks the item. A reload timer, advanced by UpdateItemObject
 * through FrameCreator, later unlocks it in Reloaded, and Destruct unregisters that callback.
 */
using System;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Core.RayCaster;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using Assets.Scripts.Weapons;
using UnityEngine;
using Assets.Scripts.Core.FrameManager;

namespace Assets.Scripts.Item
{
	public class ItemTemplate
	{
		/// <summary>
		/// Owner of the item. Only the NPC constructor sets it, so templates built from a tid keep
		/// it null and any effect they build has no NPC.
		/// </summary>
		protected NpcBase Npc;
		protected string itemTitle;
		protected ItemTemplate.ItemTidE tid;
		protected ItemTemplate.ItemFaceE face;
		protected Weapon weapon;
		protected StatusEffectData npcEffectData;

		protected float npcEffectvalue;
		protected int duration;
		protected int reloadTime;
		/// <summary>
		/// Remaining charges. CanBeUsed ignores this while isInfinity is set, but Use still
		/// decrements it.
		/// </summary>
		protected int ammountCnt;
		protected bool isUsed;
		/// <summary>
		/// Defaults to true, so an item that never gets a usage limit never runs out.
		/// </summary>
		protected bool isInfinity = true;
		protected bool isActive;
		protected bool isContinuous;
		protected bool isLocked;
		protected bool isReloading;
		protected bool isWeapon;
		protected bool isNpcEffect;
		protected bool isSpawner;
		protected bool needVictimNearby;
		protected bool canBeSwitched = true;
		/// <summary>
		/// GetEffectData hands out the effect only while this is set.
		/// </summary>
		protected bool permanentEffect ;
		protected ItemTidE spawnedItem;
		protected string objPath;
		protected UObjectBase.ObjectAiTypeE aiType;
		protected bool isCommonToPlayers ;
		public bool applyEffectOnCreate ;
		protected string useDialog = string.Empty;
		protected string cantUseDialog = string.Empty;
		/// <summary>
		/// Translated once at construction from the default keys below; SetStatusBarText and
		/// UpdateLangStatusBarText replace it.
		/// </summary>
		protected string statusBarText = Lang.Transl("use").ToUpper();
		protected string statusBarTextAlt = Lang.Transl("activate").ToUpper();
		protected string statusBarTextKey = "use";
		protected string statusBarTextAltKey = "activate";
		/// <summary>
		/// Holds at most one reload timer: AddTimer replaces it and UpdateItemObject advances it.
		/// </summary>
		protected TimerCustom _reloadTimer;
		public Color32 reloadBarColor = Color.green;

		public enum ItemTidE
		{
			no,
			Wrench,
			Toolbox,
			Baton,
			Clothes,
			Oil,
			Hacksaw,
			Jerrycan,
			DrugsTrap,
			Sneakers,
			Pizza,
			BombWithRemoteControll,
			FrightenFire,
			SmokeGranade,
			StunningBomb,
			Sword,
			Poison,
			BearTrap,
			NinjaSmokeGranade,
			WoodmanSaw,
			CopPlayerHandCuffs,
			ReloadBombWithRemoteControll,
			HellsingHolyWater,
			Money,
			DogFood,
			Pills,
			Key1,
			Key2,
			DogFoodPlate,
			StunningBottles,
			PoliceStunBaton,
			Bullet,
		}

		public enum ItemFaceE
		{
			Wrench,
			Toolbox,
			Baton,
			Clothes,
			Oil,
			Hacksaw,
			Jerrycan,
			DrugsTrap,
			Sneakers,
			Pizza,
			BombWithRemoteControll,
			FrightenFire,
			SmokeGranade,
			StunningBomb,
			Sword,
			Poison,
			BearTrap,
			NinjaSmokeGranade,
			CopPlayerHandCuffs,
			Holly,
			Money,
			DogFood,
			Pills,
			Key1,
			Key2,
			DogFoodPlate,
			StunningBottles,
			PoliceStunBaton,
			Bullet,
		}

		public ItemTemplate(NpcBase npc)
		{
			this.Npc = npc;
		}

		/// <summary>
		/// Builds a template. The effect and the title key are both derived from tid, and Npc stays
		/// null.
		/// </summary>
		public ItemTemplate(ItemTidE tid, ItemFaceE face)
		{
			this.tid = tid;
			this.face = face;
			this.npcEffectData = this.CreateItemEffect();
			this.itemTitle = this.GetItemTitleFromTid();
		}

		/// <summary>
		/// Copies a template's settings onto this instance. The status effect is rebuilt rather
		/// than copied, so it targets this item's Npc. An unknown tid only logs, leaving the item
		/// unchanged and registering no frame callback.
		/// </summary>
		public void Create(ItemTidE tid)
		{
			var item = ItemTemplateList.Instance.GetItemByTid(tid);

			if (item == null)
			{
				Debug.Log("Item not Found tid " + tid);
				return;
			}

			this.tid = tid;
			this.itemTitle = item.GetItemTitle();
			this.face = item.GetFace();
			this.reloadTime = item.GetReloadTime();
			this.duration = item.GetDuration();
			this.weapon = item.GetWeapon();
			this.npcEffectData = this.CreateItemEffect();
			this.ammountCnt = item.GetAmmountCnt();
			this.isInfinity = item.IsInfinity();
			this.isCommonToPlayers = item.GetIsCommon();
			this.spawnedItem = item.GetSpawnedItem();
			this.objPath = item.getObjPath();
			this.aiType = item.GetAiType();
			this.statusBarText = item.GetStatusBarText();
			this.statusBarTextAlt = item.GetStatusBarTextAlt();
			this.statusBarTextKey = item.statusBarTextKey;
			this.statusBarTextAltKey = item.statusBarTextAltKey;
			this.needVictimNearby = item.GetNeedVictimNearby();
			this.applyEffectOnCreate = item.applyEffectOnCreate;
			this.reloadBarColor = item.reloadBarColor;
			// Runs after the copies so the flags match the copied settings, and before
			// ActivateEffect.
			this.checkState();

			if (this.applyEffectOnCreate)
			{
				this.ActivateEffect();
			}

			// Starts the item unlocked and marks it used if it has no charges. This calls into the
			// inventory screen and into the Npc's inventory, so Npc must be set.
			Reloaded();

			// Registers the timer tick; Destruct removes it.
			FrameCreator.AddFixed(UpdateItemObject, 0);
		}
		public NpcBase GetNpc()
		{
			return this.Npc;
		}

		/// <summary>
		/// Maps six tids to their status effects. Every other tid gets EffectTidE.No, which
		/// checkState and ActivateEffect treat as no effect.
		/// </summary>
		private StatusEffectData CreateItemEffect()
		{
			StatusEffectData statusEffectData = null;

			if (tid == ItemTidE.Sneakers)
			{
				statusEffectData = new StatusEffectData(this.Npc,
					StatusEffectData.EffectTidE.SneakersSpeed);
			}
			else if (tid == ItemTidE.Clothes)
			{
				statusEffectData = new StatusEffectData(this.Npc,
					StatusEffectData.EffectTidE.AvoidArrest);
			}
			else if (tid == ItemTidE.CopPlayerHandCuffs)
			{
				statusEffectData = new StatusEffectData(this.Npc,
					StatusEffectData.EffectTidE.CopPlayerHandCuffs);
			}
			else if (tid == ItemTidE.HellsingHolyWater)
			{
				statusEffectData = new StatusEffectData(this.Npc,
					StatusEffectData.EffectTidE.Exhausted);
			}
			else if (tid == ItemTidE.FrightenFire)
			{
				statusEffectData = new StatusEffectData(this.Npc,
					StatusEffectData.EffectTidE.WakeUpUndead);
			}
			else if (tid == ItemTidE.Pills)
			{
				statusEffectData = new StatusEffectData(this.Npc,
					StatusEffectData.EffectTidE.CureBrokenLeg);
			}
			else
			{
				statusEffectData = new StatusEffectData(
					this.Npc, StatusEffectData.EffectTidE.No);
			}

			return statusEffectData;
		}

		public void SetUseDialog(string phrase)
		{
			this.useDialog = phrase;
		}

		public void SetIsCommon(bool isCommon)
		{
			this.isCommonToPlayers = isCommon;
		}

		public bool GetIsCommon()
		{
			return this.isCommonToPlayers;
		}

		public void SetCantUseDialog(string phrase)
		{
			this.cantUseDialog = phrase;
		}

		/// <summary>
		/// Also refreshes the inventory screen, so GameController must already exist when templates
		/// are built.
		/// </summary>
		public void SetUsageLimit(int limitUse, bool infinity)
		{
			this.ammountCnt = limitUse;
			this.isInfinity = infinity;
			this.checkState();
			GameController.Instance.GetScreenInventory().UpdateItems();
		}

		/// <summary>
		/// A later SetReload call overwrites the reload given here.
		/// </summary>
		public void SetSpawnerItem(ItemTidE tid, string path, UObjectBase.ObjectAiTypeE ai, int reload = 10000)
		{
			this.spawnedItem = tid;
			this.objPath = path;
			this.aiType = ai;
			this.reloadTime = reload;
			this.checkState();
		}

		public void SetWeaponItem(Weapon.WeaponTypeE weaponType = Weapon.WeaponTypeE.StunBaton)
		{
			this.weapon = new Weapon(weaponType, new Vector2());
			this.checkState();
		}

		public void SetReload(int reload = 1000)
		{
			this.reloadTime = reload;
			this.checkState();
		}

		public void SetNeedVictimNearby(bool value)
		{
			this.needVictimNearby = value;
		}

		public bool GetNeedVictimNearby()
		{
			return this.needVictimNearby;
		}

		public void SetStatusBarText(string statusBarText, string statusBarTextAlt = "")
		{
			// Callers pass the keys, which are kept for a later language change.
			this.statusBarTextKey = statusBarText;
			this.statusBarTextAltKey = statusBarTextAlt;
			this.statusBarText = Lang.Transl(statusBarText).ToUpper();
			this.statusBarTextAlt = Lang.Transl(statusBarTextAlt).ToUpper();
		}

		public void UpdateLangStatusBarText()
		{
			// Translates the kept keys into the current language.
			this.statusBarText = Lang.Transl(this.statusBarTextKey).ToUpper();
			this.statusBarTextAlt = Lang.Transl(this.statusBarTextAltKey).ToUpper();
		}

		/// <summary>
		/// Only ever sets flags to true, so a later call cannot clear one. For example,
		/// SetReload(0) after SetReload(300) leaves isReloading on.
		/// </summary>
		private void checkState()
		{
			if (this.duration > 0)
			{
				this.isContinuous = true;
			}

			if (this.reloadTime > 0)
			{
				this.isReloading = true;
			}

			if (this.weapon != null)
			{
				this.isWeapon = true;
			}

			if (this.objPath != null && this.objPath.Length > 0)
			{
				this.isSpawner = true;
			}

			// CreateItemEffect never returns null; only an item with an effect counts as an NPC
			// effect.
			if (this.npcEffectData != null && this.npcEffectData._effectTid != StatusEffectData.EffectTidE.No)
			{
				this.isNpcEffect = true;
			}
		}

		public void SetItemMask(int mask)
		{
			if (this.isWeapon)
			{
			}
		}

		public ItemTidE GetItemTid()
		{
			return this.tid;
		}

		public ItemFaceE GetFace()
		{
			return this.face;
		}

		public Weapon GetWeapon()
		{
			return this.weapon;
		}

		/// <summary>
		/// Returns null unless permanentEffect is set.
		/// </summary>
		public StatusEffectData GetEffectData()
		{
			if (!permanentEffect)
				return null;
			return this.npcEffectData;
		}

		public bool IsInfinity()
		{
			return this.isInfinity;
		}

		/// <summary>
		/// After the last charge, Use leaves the item locked with no timer running, so a count of
		/// zero first starts a reload timer whose end calls Reloaded. Example: 0 charges plus 3
		/// gives 3, CanBeUsed is true, and isUsed is cleared.
		/// </summary>
		public void AddAmmountCnt(int cnt)
		{
			if (this.ammountCnt == 0)
			{
				AddTimer(this.reloadTime, Reloaded, UpdateReload);
			}
			this.ammountCnt += cnt;
			if (this.CanBeUsed())
			{
				this.isUsed = false;
			}
		}

		public int GetAmmountCnt()
		{
			return this.ammountCnt;
		}

		public int GetReloadTime()
		{
			return this.reloadTime;
		}

		public int GetDuration()
		{
			return this.duration;
		}

		public bool IsUsed()
		{
			return this.isUsed;
		}

		public bool IsActive()
		{
			return this.isActive;
		}

		public void Deactive()
		{
			this.isActive = false;
		}

		public bool IsLocked()
		{
			return this.isLocked;
		}

		/// <summary>
		/// Returns true only when the item was actually used, which tells the caller to switch
		/// items. Trace for sneakers with 10 charges and reload 3000: the count drops to 9, the
		/// item locks, the speed effect is added, a 3000 timer starts, and Reloaded later unlocks
		/// it. On the last charge the count reaches 0, isUsed is set, no timer starts and the item
		/// stays locked.
		/// </summary>
		public bool Use()
		{
			var needToSwitchItem = false;

			if (!this.isUsed && !this.isLocked)
			{
				// A refused use costs no charge and returns false after the player shows the
				// dialog line.
				if (this.needVictimNearby && !this.IsVictimNearby())
				{
					NpcController.GetPlayer(this.Npc.PlayerId).GetDialogController().ShowDialogTextAndRemoveOnTimer(Lang.Transl("I need a victim"), 50);
					return needToSwitchItem;
				}

				needToSwitchItem = true;

				this.ammountCnt--;
				this.isLocked = true;
				this.isActive = true;

				if (this.isWeapon)
				{
					// A weapon strikes at once at the player's ray-cast position, so it does not
					// stay active.
					DamageController.PlayDamageInPosition(NpcController.GetPlayer(this.Npc.PlayerId).GetReyCastPosition(), this.weapon, NpcController.GetPlayer(this.Npc.PlayerId));
					isActive = false;
				}

				if (!this.CanBeUsed())
				{
					this.isUsed = true;
				}

				if (this.isSpawner)
				{
					UObjectsController.CreateUObj(Npc.GetNpcCompsData().Clip.transform.position, Npc, this.objPath, this.aiType, ItemTidE.no, this.spawnedItem, null, false, 0f, null, this.objPath);
				}

				// Without a reload time the item unlocks at once. With a reload time but no
				// charges left, no timer starts, so the item stays locked.
				if (this.isReloading)
				{
					if (this.CanBeUsed())
					{
						this.AddTimer(this.reloadTime, Reloaded, UpdateReload);
					}
				}
				else
				{
					this.isLocked = false;
				}

				this.ActivateEffect();

				GameController.Instance.GetScreenInventory().UpdateItems();

				// Greys out the slot while waiting for a reload or when the item has run out.
				if (isLocked || !CanBeUsed())
					GameController.Instance.GetScreenInventory().UpdateLocked(this, true);
			}

			return needToSwitchItem;
		}

		/// <summary>
		/// Reports full progress when no timer exists.
		/// </summary>
		public float GetReloadProgress()
		{
			if (_reloadTimer != null)
				return _reloadTimer.GetTimerPercent();
			else
				return 1;
		}

		private void UpdateReload()
		{
			GameController.Instance.GetScreenInventory().UpdateReloadItem(this);
		}

		/// <summary>
		/// Replaces any running timer instead of queuing another.
		/// </summary>
		public void AddTimer(int cnt, Action onComplete, Action onTick, bool nullAfterComplete = true)
		{
			TimerCustom timer = new TimerCustom();
			timer.InitTimer(cnt, onComplete, onTick, nullAfterComplete);
			_reloadTimer = timer;
		}

		public void DeleteTimers()
		{
			_reloadTimer = null;
		}

		public virtual void Destruct()
		{
			FrameCreator.RemoveFixed(UpdateItemObject);
			DeleteTimers();
		}

		private void UpdateItemObject()
		{
			if (_reloadTimer != null)
			{
				_reloadTimer.ProcessTimer();
			}
		}

		/// <summary>
		/// Called when the timer completes, and once by Create to set the starting state.
		/// </summary>
		private void Reloaded()
		{
			this.isLocked = false;
			if (!this.CanBeUsed())
			{
				this.isUsed = true;
			}

			GameController.Instance.GetScreenInventory().UpdateReloadItem(this);
			GameController.Instance.GetScreenInventory().UpdateLocked(this, false);
			Npc.GetInventory().ItemsChanged();
		}

		public bool CanBeUsed()
		{
			if (this.isInfinity)
			{
				return true;
			}

			return this.ammountCnt > 0;
		}

		public bool IsWeapon()
		{
			return this.isWeapon;
		}

		public bool IsNpcEffect()
		{
			return this.isNpcEffect;
		}

		public ItemTidE GetSpawnedItem()
		{
			return this.spawnedItem;
		}

		public string getObjPath()
		{
			return this.objPath;
		}

		public string GetStatusBarText()
		{
			return this.statusBarText;
		}

		public string GetStatusBarTextAlt()
		{
			return this.statusBarTextAlt;
		}

		public UObjectBase.ObjectAiTypeE GetAiType()
		{
			return this.aiType;
		}

		/// <summary>
		/// Shows the item only when it is usable right now and does something on use: a weapon, a
		/// spawner or an effect.
		/// </summary>
		public bool ShowInStatusBar()
		{
			return !this.isUsed && !this.isLocked && (this.isWeapon || this.isSpawner || this.isNpcEffect);
		}

		/// <summary>
		/// Translates the stored key at call time, so a language change shows at once.
		/// </summary>
		public string GetItemTitle()
		{
			return Lang.Transl(itemTitle);
		}

		/// <summary>
		/// Both smoke grenades share one key, as do both bombs. Tids not listed, such as Hacksaw or
		/// Toolbox, get n/a.
		/// </summary>
		private string GetItemTitleFromTid()
		{
			var title = string.Empty;
			switch (tid)
			{
				case ItemTidE.Baton:
					title = "stunning baton";
					break;
				case ItemTidE.Sneakers:
					title = "running sneakers";
					break;
				case ItemTidE.Clothes:
					title = "spare clothes";
					break;
				case ItemTidE.SmokeGranade:
					title = "smoke grenade";
					break;
				case ItemTidE.NinjaSmokeGranade:
					title = "smoke grenade";
					break;
				case ItemTidE.StunningBomb:
					title = "stun bomb";
					break;
				case ItemTidE.BombWithRemoteControll:
					title = "bomb";
					break;
				case ItemTidE.ReloadBombWithRemoteControll:
					title = "bomb";
					break;
				case ItemTidE.Sword:
					title = "sword";
					break;
				case ItemTidE.Pizza:
					title = "Pizza";
					break;
				case ItemTidE.Poison:
					title = "Poison";
					break;
				case ItemTidE.BearTrap:
					title = "Bear Trap";
					break;
				case ItemTidE.WoodmanSaw:
					title = "Woodmans Saw";
					break;
				case ItemTidE.HellsingHolyWater:
					title = "Holy Water";
					break;
				case ItemTidE.Money:
					title = "Money";
					break;
				case ItemTidE.Pills:
					title = "Pills";
					break;
				case ItemTidE.Key1:
					title = "Key1";
					break;
				case ItemTidE.Key2:
					title = "Key2";
					break;
				case ItemTidE.StunningBottles:
					title = "Stunning bottles";
					break;
				case ItemTidE.PoliceStunBaton:
					title = "Police Stun Baton";
					break;
				case ItemTidE.Bullet:
					title = "Bullet";
					break;
				default:
					title = "n/a"; 
					break;
			}
			return title;
		}

		/// <summary>
		/// Gathers colliders within radius 10 of the player's ray-cast point using layer mask 512.
		/// It returns true for the first one whose NPC body is hit by a ray cast with mask 2560
		/// from that same point.
		/// </summary>
		public bool IsVictimNearby()
		{
			Collider[] hitColliders = Physics.OverlapSphere(NpcController.GetPlayer(this.Npc.PlayerId).GetReyCastPosition(), 10f, 512);
			foreach (var otherNpcObj in hitColliders)
			{
				NpcBase otherNpc = NpcController.GetNpcFromObject(otherNpcObj.gameObject);
				if (RaycastHelper.RaycastPingOneObject(NpcController.GetPlayer(this.Npc.PlayerId).GetReyCastPosition(), otherNpc.GetReyCastPosition(), otherNpc.GetNpcCompsData().Clip.transform , 2560))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Effects of kind No are skipped; any other effect goes to
		/// StatusEffectController.AddUnique for this item's Npc.
		/// </summary>
		public void ActivateEffect()
		{
			Debug.Log("ActivateEffect");
			if (this.npcEffectData._effectTid != StatusEffectData.EffectTidE.No)
			{
				StatusEffectController.AddUnique(this.Npc, npcEffectData);
			}
		}
	}
}
