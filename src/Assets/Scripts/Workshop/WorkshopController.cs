using System.Collections.Generic;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Workshop.Windows;
using UnityEngine;

namespace Assets.Scripts.Workshop
{
    /// <summary>
    /// The level editor in a running level: its interface root, the level's items and its entry
    /// in the storefront's workshop.
    /// </summary>
    public class WorkshopController : MonoBehaviour
    {
        public static WorkshopController Instance { get; private set; }

        public WorkshopUGCData workshopUGCData = new WorkshopUGCData();
        private readonly List<ScrollItemBase> _itemsList = new List<ScrollItemBase>();

        /// <summary>
        /// The scene's "UIRoot", under which the editor's windows are built.
        /// </summary>
        public UIRoot UiRoot { get; private set; }

        /// <summary>
        /// Starts the editor on the level: no tracks yet, an item for each NPC spawner, and its
        /// windows.
        /// </summary>
        public void Init()
        {
            Instance = this;
            UiRoot = GameObject.Find("UIRoot").GetComponent<UIRoot>();
            TrackController.SetTrackList(new List<WorkshopTrackData>());
            foreach (var spawner in FindObjectsOfType<SpawnerNpc>())
            {
                _itemsList.Add(new ScrollItemBase(new WorkshopEditItemData
                {
                    ItemType = ScrollItemBase.ItemTypeE.NpcSpawnerItem,
                    NpcSpawnerRef = spawner
                }));
            }
            WindowsController.Init();
        }

        public static List<ScrollItemBase> GetItemsList()
        {
            return Instance._itemsList;
        }
    }
}
