using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Item
{
	/// <summary>
	/// One on-screen item slot, made from the "Items/ItemTemplate" prefab: the item's picture, its
	/// charges left, its reload bar and its locked mark. It shows the item it was last given.
	/// </summary>
	public class InventoryItem
	{
		private GameObject _clip;
		private tk2dSprite _face;
		private tk2dSlicedSprite _reloadBar;
		private tk2dTextMesh _countText;
		private GameObject _lockedSign;
		private GameObject _requiredSign;
		private Vector2 _reloadBarFullSize;
		private ItemTemplate _itemData;

		/// <summary>
		/// The slot starts empty and hidden.
		/// </summary>
		public void Init(GameObject clip)
		{
			_clip = clip;
			_face = GOManager.GetChildByName(clip, "Face").GetComponent<tk2dSprite>();
			_reloadBar = GOManager.GetChildByName(clip, "ReloadBar").GetComponent<tk2dSlicedSprite>();
			_reloadBarFullSize = _reloadBar.dimensions;
			_countText = GOManager.GetChildByName(clip, "Count").GetComponent<tk2dTextMesh>();
			_lockedSign = GOManager.GetChildByName(clip, "Locked");
			_requiredSign = GOManager.GetChildByName(clip, "Required");
			_lockedSign.SetActive(false);
			_requiredSign.SetActive(false);
			HideItem();
		}

		/// <summary>
		/// Shows the item: its picture (the sprite named as its face), the charges left (none for an
		/// unlimited item), its reload and whether it is locked.
		/// </summary>
		public void UpdateTemplate(ItemTemplate item)
		{
			_itemData = item;
			_clip.SetActive(true);
			_face.SetSprite(item.GetFace().ToString());
			_countText.text = item.IsInfinity() ? string.Empty : item.GetAmmountCnt().ToString();
			_countText.Commit();
			UpdateReload(item);
			SetItemLocked(item.IsLocked());
		}

		/// <summary>
		/// The bar, in the item's colour, fills as the reload runs and is full when it is ready.
		/// </summary>
		public void UpdateReload(ItemTemplate item)
		{
			_reloadBar.color = item.reloadBarColor;
			_reloadBar.dimensions = new Vector2(_reloadBarFullSize.x * item.GetReloadProgress(), _reloadBarFullSize.y);
		}

		/// <summary>
		/// Turns the slot into the sign of an item that an object needs: the picture alone, marked
		/// as required.
		/// </summary>
		public void SetRequiredItemImage()
		{
			_requiredSign.SetActive(true);
			_countText.gameObject.SetActive(false);
			_reloadBar.gameObject.SetActive(false);
			_lockedSign.SetActive(false);
		}

		public void SetItemLocked(bool state)
		{
			_lockedSign.SetActive(state);
		}

		public ItemTemplate GetItemData()
		{
			return _itemData;
		}

		public void HideItem()
		{
			_itemData = null;
			_clip.SetActive(false);
		}
	}
}
