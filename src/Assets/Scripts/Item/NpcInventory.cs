using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Npc;

namespace Assets.Scripts.Item
{
	/// <summary>
	/// The items a character carries. Items common to the players (keys, money, bullets...) are
	/// kept in the game's shared list instead, and every player can use them.
	/// </summary>
	public class NpcInventory
	{
		private readonly NpcBase _npc;
		private readonly List<ItemTemplate> _items = new List<ItemTemplate>();

		public NpcInventory(NpcBase npc)
		{
			_npc = npc;
		}

		/// <summary>
		/// The character's own items, without the shared ones.
		/// </summary>
		public List<ItemTemplate> GetInventoryList()
		{
			return _items;
		}

		/// <summary>
		/// Gives the character the catalogue item. An item of that tid already held gains the new
		/// item's charges instead of a second entry. A tid missing from the catalogue adds nothing.
		/// A dropped item handed in gives its charges left instead of the catalogue's.
		/// </summary>
		public void AddItem(ItemTemplate.ItemTidE tid, ItemTemplate dropped = null)
		{
			var item = new NpcItem(_npc);
			item.Create(tid);
			if (item.GetItemTid() != tid)
			{
				return;
			}

			if (dropped != null)
			{
				item.SetUsageLimit(dropped.GetAmmountCnt(), dropped.IsInfinity());
			}

			var list = item.GetIsCommon() ? GameController.GetCommonNpcItemsList() : _items;
			var held = list.FirstOrDefault(e => e.GetItemTid() == tid);
			if (held == null)
			{
				list.Add(item);
			}
			else
			{
				if (!held.IsInfinity())
				{
					held.AddAmmountCnt(item.GetAmmountCnt());
				}
				item.Destruct();
			}

			ItemsChanged();
		}

		/// <summary>
		/// True when an item of that tid can be used now: it has charges left and is not reloading.
		/// </summary>
		public bool AvailableItem(ItemTemplate.ItemTidE tid)
		{
			return GetAvailable(AllItems().Where(e => e.GetItemTid() == tid)) != null;
		}

		/// <summary>
		/// True when an item of that tid is held, usable or not.
		/// </summary>
		public bool ItemExists(ItemTemplate.ItemTidE tid)
		{
			return AllItems().Any(e => e.GetItemTid() == tid);
		}

		public void UseItem(ItemTemplate.ItemTidE tid)
		{
			Use(GetAvailable(AllItems().Where(e => e.GetItemTid() == tid)));
		}

		/// <summary>
		/// Strikes with the first usable weapon item.
		/// </summary>
		public void UseWeaponItem()
		{
			Use(GetAvailable(AllItems().Where(e => e.IsWeapon())));
		}

		/// <summary>
		/// Uses the first of the character's own usable items that is not a weapon and does
		/// something when used (places an object or puts an effect on).
		/// </summary>
		public void UseUserItem()
		{
			Use(GetAvailable(_items.Where(e => !e.IsWeapon() && e.ShowInStatusBar())));
		}

		/// <summary>
		/// A dying character drops its own items on the ground around it.
		/// </summary>
		public void DropItems()
		{
			foreach (var item in _items)
			{
				_npc.BaseAiComp.DropItemSpawner(item);
				item.Destruct();
			}

			_items.Clear();
		}

		public void ClearInventory()
		{
			_items.ForEach(e => e.Destruct());
			_items.Clear();
		}

		/// <summary>
		/// The inventory screen shows the change, and the local player's status bar the prompt of
		/// its items that have one (none when it holds no such item).
		/// </summary>
		public void ItemsChanged()
		{
			GameController.Instance.GetScreenInventory().UpdateItems();
			if (_npc.PlayerId != GameController.GetPlayerId())
			{
				return;
			}

			GameController.Instance.GetStatusBarConroller().HideItemSign();
			_npc.BaseAiComp.CheckItems();
		}

		private IEnumerable<ItemTemplate> AllItems()
		{
			return _items.Concat(GameController.GetCommonNpcItemsList());
		}

		private static ItemTemplate GetAvailable(IEnumerable<ItemTemplate> items)
		{
			return items.FirstOrDefault(e => !e.IsUsed() && !e.IsLocked() && e.CanBeUsed());
		}

		/// <summary>
		/// An item with no charges left is taken out of the inventory.
		/// </summary>
		private void Use(ItemTemplate item)
		{
			if (item == null)
			{
				return;
			}

			item.Use();
			if (item.CanBeUsed())
			{
				ItemsChanged();
				return;
			}

			if (!_items.Remove(item))
			{
				GameController.GetCommonNpcItemsList().Remove(item);
			}
			item.Destruct();
			ItemsChanged();
		}
	}
}
