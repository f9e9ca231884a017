namespace Assets.Scripts.Workshop
{
    /// <summary>
    /// An item that the level editor lists for the level: what it is and what it refers to.
    /// </summary>
    public class ScrollItemBase
    {
        public enum ItemTypeE
        {
            NpcSpawnerItem
        }

        private readonly WorkshopEditItemData _data;

        public ScrollItemBase(WorkshopEditItemData data)
        {
            _data = data;
        }

        public WorkshopEditItemData GetData()
        {
            return _data;
        }
    }
}
