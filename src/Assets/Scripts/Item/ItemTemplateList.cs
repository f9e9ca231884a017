/*
 * Holds the one shared set of item templates that ItemTemplate.Create copies from. Create clears
 * the list and rebuilds every template: each starts from its tid and face constructor, then
 * setters add a weapon, spawn target, reload, usage limit or status bar key. Create must run
 * before any item is created, or lookups return null. GetItemByTid scans the list in order and
 * returns the first template with that tid.
 */
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.SceneObjects;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.Item
{
	public class ItemTemplateList
	{
		private System.Collections.Generic.List<ItemTemplate> itemList =
				new System.Collections.Generic.List<ItemTemplate>();

		/// <summary>
		/// Built once by the static initializer; the public constructor still allows other
		/// instances.
		/// </summary>
		private static readonly ItemTemplateList _instance = new ItemTemplateList();

		public ItemTemplateList()
		{
		}

		public static ItemTemplateList Instance { get{ return _instance; }}

		/// <summary>
		/// SetUsageLimit refreshes the inventory screen, so GameController must exist before this
		/// runs. Clearing first keeps a second call from adding duplicates.
		/// </summary>
		public void Create()
		{
			this.itemList.Clear();
			var item = new ItemTemplate(
				ItemTemplate.ItemTidE.Hacksaw,
				ItemTemplate.ItemFaceE.Hacksaw);
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.Toolbox,
					ItemTemplate.ItemFaceE.Toolbox);
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.DrugsTrap,
					ItemTemplate.ItemFaceE.DrugsTrap);
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.Sneakers,
					ItemTemplate.ItemFaceE.Sneakers);
			// Ten charges, each followed by a reload of 3000; the speed effect comes from the tid.
			item.SetReload(3000);
			item.SetUsageLimit(10, false);
			item.SetStatusBarText("speed up", "");
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.Baton,
					ItemTemplate.ItemFaceE.Baton);
			item.SetWeaponItem(Weapon.WeaponTypeE.StunBaton);
			item.SetReload(3000);
			item.SetStatusBarText("baton strike", "");
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.Sword,
					ItemTemplate.ItemFaceE.Sword);
			item.SetWeaponItem(Weapon.WeaponTypeE.Sword);
			item.SetReload(1000);
			// Infinite, so CanBeUsed never checks the count of 1.
			item.SetUsageLimit(1, true);
			item.SetStatusBarText("sword strike", "");
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.Pizza,
					ItemTemplate.ItemFaceE.Pizza);
			// Pizza keeps the 10000 reload passed here, since no SetReload follows.
			item.SetSpawnerItem(
					ItemTemplate.ItemTidE.Pizza,
					"PizzaTrap",
					UObjectBase.ObjectAiTypeE.Summoner,
					10000
			);
			item.SetStatusBarText("put down pizza", "");
			item.SetUsageLimit(1, false);
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.BombWithRemoteControll,
					ItemTemplate.ItemFaceE.BombWithRemoteControll);

			item.SetSpawnerItem(
					ItemTemplate.ItemTidE.BombWithRemoteControll,
					"BombWithRemoteControllTrap",
					UObjectBase.ObjectAiTypeE.BombWithRemoteControll,
					10000
			);
			item.SetStatusBarText("Set up a bomb", "");
			item.SetUsageLimit(1, false);
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.ReloadBombWithRemoteControll,
					ItemTemplate.ItemFaceE.BombWithRemoteControll);

			item.SetSpawnerItem(
					ItemTemplate.ItemTidE.BombWithRemoteControll,
					"BombWithRemoteControllTrap",
					UObjectBase.ObjectAiTypeE.BombWithRemoteControll,
					10000
			);
			// Overrides the 10000 from SetSpawnerItem. This bomb spawns the same item as the plain
			// bomb but gives five charges with reload 300.
			item.SetReload(300);
			item.SetStatusBarText("Set up a bomb", "");
			item.SetUsageLimit(5, false);
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.Poison,
					ItemTemplate.ItemFaceE.Poison);

			item.SetSpawnerItem(
					ItemTemplate.ItemTidE.Poison,
					"InvisibleItemSpawner",
					UObjectBase.ObjectAiTypeE.PoisonInjection,
					10000
			);

			item.SetReload(1000);

			// Use refuses this item unless IsVictimNearby finds someone.
			item.SetNeedVictimNearby(true);
			item.SetUsageLimit(5, false);
			item.SetStatusBarText("poison booze", "");
			this.itemList.Add(item);

			// No reload is set, so Use unlocks it at once; its single charge applies the
			// avoid-arrest effect from the tid.
			item = new ItemTemplate(
					ItemTemplate.ItemTidE.Clothes,
					ItemTemplate.ItemFaceE.Clothes);
			item.SetUsageLimit(1, false);
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.CopPlayerHandCuffs,
					ItemTemplate.ItemFaceE.CopPlayerHandCuffs);
			item.SetNeedVictimNearby(true);
			item.SetUsageLimit(1, true);
			item.SetReload(600);
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.FrightenFire,
					ItemTemplate.ItemFaceE.FrightenFire);
			item.SetNeedVictimNearby(true);
			item.SetUsageLimit(1, true);
			item.SetReload(600);
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.SmokeGranade,
					ItemTemplate.ItemFaceE.SmokeGranade);
			item.SetSpawnerItem(
					ItemTemplate.ItemTidE.SmokeGranade,
					"SmokeTrap",
					UObjectBase.ObjectAiTypeE.SmokeGranade,
					10000
			);
			item.SetStatusBarText("throw smoke granade", "");
			item.SetUsageLimit(2, false);
			item.SetReload(3600);
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.NinjaSmokeGranade,
					ItemTemplate.ItemFaceE.NinjaSmokeGranade);
			item.SetWeaponItem(Weapon.WeaponTypeE.ThrowGrenadeSmokeNinja);
			item.SetReload(400);
			item.SetUsageLimit(1, true);
			item.SetStatusBarText("throw smoke granade", "");
			this.itemList.Add(item);

			// Both a weapon and an effect: Use strikes and also applies Exhausted, and the item
			// shows the Holly face.
			item = new ItemTemplate(
			ItemTemplate.ItemTidE.HellsingHolyWater,
			ItemTemplate.ItemFaceE.Holly);
			item.SetWeaponItem(Weapon.WeaponTypeE.HollyWaterBottle);
			item.SetReload(800);
			item.SetUsageLimit(1, true);
			item.SetStatusBarText("apply holy water", "");
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.Money,
					ItemTemplate.ItemFaceE.Money);
			item.SetStatusBarText("", "");
			// Unity's int Random.Range excludes the max, so this gives 5 to 9. The value is fixed
			// per Create call and copied into every item made from this template.
			item.SetUsageLimit(Random.Range(5, 10), false);
			item.SetIsCommon(true);
			item.SetReload(1000);
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.DogFood,
					ItemTemplate.ItemFaceE.DogFood);
			item.SetStatusBarText("", "");
			item.SetUsageLimit(3, false);
			item.SetIsCommon(true);
			item.SetReload(1000);
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.StunningBomb,
					ItemTemplate.ItemFaceE.StunningBomb);

			item.SetSpawnerItem(
					ItemTemplate.ItemTidE.StunningBomb,
					"StunningBomb",
					UObjectBase.ObjectAiTypeE.StrunningBomb,
					10000
			);

			item.SetStatusBarText("Set up a bomb", "");
			item.SetUsageLimit(2, false);
			item.SetReload(3600);
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.WoodmanSaw,
					ItemTemplate.ItemFaceE.Hacksaw);

			item.SetSpawnerItem(
					ItemTemplate.ItemTidE.WoodmanSaw,
					"EmptyTrap",
					UObjectBase.ObjectAiTypeE.WoodmanSaw,
					10000
			);
			item.SetStatusBarText("Enable chainsaw", "");
			item.SetUsageLimit(1, true);
			item.SetReload(3000);
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.Pills,
					ItemTemplate.ItemFaceE.Pills);
			item.SetStatusBarText("", "");
			item.SetUsageLimit(Random.Range(5, 10), false);
			item.SetIsCommon(true);
			item.SetReload(1000);
			// Makes ItemTemplate.Create apply the cure effect as soon as an item is created.
			item.applyEffectOnCreate = true;
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.Key1,
					ItemTemplate.ItemFaceE.Key1);
			item.SetIsCommon(true);
			// No status bar text is set, so the default use and activate keys remain; the bar
			// color is copied by ItemTemplate.Create.
			item.SetUsageLimit(1, true);
			item.reloadBarColor = Color.red;
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.Key2,
					ItemTemplate.ItemFaceE.Key2);
			item.SetIsCommon(true);
			item.SetUsageLimit(1, true);
			item.reloadBarColor = Color.blue;
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.StunningBottles,
					ItemTemplate.ItemFaceE.StunningBottles);
			item.SetSpawnerItem(
					ItemTemplate.ItemTidE.StunningBottles,
					"StunningBottlesTrap",
					UObjectBase.ObjectAiTypeE.StunningBottles,
					10000
			);
			item.SetStatusBarText("throw bottles", "");
			item.SetUsageLimit(1, false);
			item.SetReload(100);
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.PoliceStunBaton,
					ItemTemplate.ItemFaceE.PoliceStunBaton);
			item.SetWeaponItem(Weapon.WeaponTypeE.StunBaton);
			item.SetReload(1000);
			item.SetStatusBarText("baton strike", "");
			this.itemList.Add(item);

			item = new ItemTemplate(
					ItemTemplate.ItemTidE.Bullet,
					ItemTemplate.ItemFaceE.Bullet);
			item.SetStatusBarText("", "");
			item.SetUsageLimit(1, false);
			item.SetIsCommon(true);
			// Zero leaves isReloading off, so Use unlocks this item at once.
			item.SetReload(0);
			this.itemList.Add(item);
		}

		/// <summary>
		/// Linear scan that returns null for a tid with no template, a case ItemTemplate.Create
		/// logs.
		/// </summary>
		public ItemTemplate GetItemByTid(ItemTemplate.ItemTidE tid)
		{
			foreach (var data in this.itemList)
			{
				if (data.GetItemTid().Equals(tid))
				{
					return data;
				}
			}

			return null;
		}
	}
}
