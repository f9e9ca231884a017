/*
 * Stores the unlock state of one item, keyed by its template id; it starts locked, and OpenItem
 * only ever sets it, since no member locks it again. SaveGameData keeps a list of these.
 */
namespace Assets.Scripts.Controllers.Game.SaveGame
{
    using Assets.Scripts.Item;
    using System;

    [Serializable]
    public class SaveGameItemData
    {
        private ItemTemplate.ItemTidE item_tid;
        private bool open;

        public SaveGameItemData(ItemTemplate.ItemTidE tid)
        {
            this.item_tid = tid;
            this.open = false;
        }

        public void OpenItem()
        {
            this.open = true;
        }

        public ItemTemplate.ItemTidE ItemTid
        {
            get
            {
                return this.item_tid;
            }
        }

        public bool IsOpen
        {
            get
            {
                return this.open;
            }
        }
    }
}
