/*
 * Shows the items of tracked NPCs, followed by the common NPC items, in a fixed set of slots under
 * the "ScreenInventory" object of the GUI container. Init creates one InventoryItem per child
 * slot, and adding or removing a tracked NPC rebuilds the whole display through UpdateItems.
 * Reload and lock updates go only to slots whose item matches the given item's owner and type id.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Item;
using Assets.Scripts.Npc;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game {
    public class ScreenInventory : MonoBehaviour {
        private GameObject screenInventory;
        private readonly List<InventoryItem> inventorySlotsList = new List<InventoryItem>();
        private readonly List<NpcBase> traceNpcList = new List<NpcBase>();

        /// <summary>
        /// Инициализация.
        /// </summary>
        public void Init() {
            // Clearing first lets Init run again without stacking slots.
            inventorySlotsList.Clear();
            traceNpcList.Clear();
            screenInventory = GOManager.GetChildByName(GameController.Instance.GuiContainer, "ScreenInventory");
            // One slot per direct child, in transform order, each holding an item template loaded
            // from Resources.
            foreach (Transform item in screenInventory.transform) {
                var itemGo = GOManager.LoadFromResources("Items/ItemTemplate", null);
                GOManager.SetParent(item.gameObject, itemGo);
                var itemTemplate = new InventoryItem();
                itemTemplate.Init(itemGo);
                inventorySlotsList.Add(itemTemplate);
            }
        }

        public void AddTraceNpcItems(NpcBase npc) {
            if (npc == null) {
                return;
            }
            // There is no duplicate check: adding the same NPC twice lists its items twice.
            traceNpcList.Add(npc);
            UpdateItems();
        }

        public void RemoveTracedNpc(NpcBase npc) {
            if (npc == null) {
                return;
            }
            // Matching by instance id removes every entry for that NPC, duplicates included.
            traceNpcList.RemoveAll(e => e.GetinstId() == npc.GetinstId());
            UpdateItems();
        }

        public void UpdateReloadItem(ItemTemplate itemData) {
            foreach (var inventoryItem in inventorySlotsList) {
                if (IsOwnerEquals(itemData, inventoryItem)) {
                    inventoryItem.UpdateReload(itemData);
                }
            }
        }

        public void UpdateLocked(ItemTemplate itemData, bool state) {
            foreach (var inventoryItem in inventorySlotsList) {
                if (IsOwnerEquals(itemData, inventoryItem)) {
                    inventoryItem.SetItemLocked(state);
                }
            }
        }

        private bool IsOwnerEquals(ItemTemplate srcItem, InventoryItem targetItem) {
            // False when any owner or item data is missing; otherwise both owner instance id and
            // item type id must match, so two items of one type on one NPC are both updated.
            if (srcItem.GetNpc() == null || targetItem == null || targetItem.GetItemData() == null ||
                targetItem.GetItemData().GetNpc() == null) {
                return false;
            }
            return srcItem.GetNpc().GetinstId() == targetItem.GetItemData().GetNpc().GetinstId() && srcItem.GetItemTid() == targetItem.GetItemData().GetItemTid();
        }
        /// <summary>
        /// Обновить предметы.
        /// </summary>
        public void UpdateItems() {
            var npcItemList = new List<ItemTemplate>();
            // Every slot is hidden first, so slots past the new item count end up blank.
            inventorySlotsList.ForEach(e => e.HideItem());
            foreach (var npc in traceNpcList) {
                foreach (var item in npc.GetInventory().GetInventoryList()) {
                    npcItemList.Add(item);
                }
            }
            // Common items come after all tracked NPC items and are shown even when no NPC is
            // tracked.
            npcItemList.AddRange(GameController.GetCommonNpcItemsList());

            // Отображение предметы NPC.
            int i = 0;
            if (npcItemList.Count > 0 && inventorySlotsList.Count > 0) {
                foreach (var item in npcItemList) {
                    // Items beyond the slot count are dropped: with 6 items and 4 slots, the first
                    // 4 show.
                    if (inventorySlotsList.Count <= i) {
                        return;
                    }
                    inventorySlotsList[i].UpdateTemplate(item);
                    i++;
                }
            }
        }

        /// <summary>
        /// Удалить все отображения NPC.
        /// </summary>
        public void RemoveAllItems() {
            // The common items stay on screen, since UpdateItems still appends them.
            traceNpcList.Clear();
            UpdateItems();
        }

        /// <summary>
        /// Деструктор.
        /// </summary>
        public void Destruct() {
            inventorySlotsList.Clear();
            traceNpcList.Clear();
            GOManager.Destroy(screenInventory);
            screenInventory = null;
        }

        public GameObject GetScreenInventory() {
            return screenInventory;
        }
    }
}
