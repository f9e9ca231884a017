using Assets.Scripts.Controllers.Npc;

namespace Assets.Scripts.Workshop
{
    /// <summary>
    /// What the level editor sets on an item it places.
    /// </summary>
    public class WorkshopEditItemData
    {
        /// <summary>
        /// What an NPC does once it has walked all of its tracks.
        /// </summary>
        public enum OnCompleteTracksE
        {
            Default
        }

        public ScrollItemBase.ItemTypeE ItemType;

        /// <summary>
        /// The spawner of an NPC spawner item.
        /// </summary>
        public SpawnerNpc NpcSpawnerRef;
    }
}
