using System;
using Steamworks;
using UnityEngine;

namespace Assets.Scripts.Workshop
{
    /// <summary>
    /// The level's item in the storefront's workshop: made once, then its content uploaded.
    /// </summary>
    public static class WorkshopContentController
    {
        private static Action _onUpdateItem;

        /// <summary>
        /// Runs when an upload has been answered, whether it went up or not.
        /// </summary>
        public static void SetOnUpdateItemAction(Action onUpdateItem)
        {
            _onUpdateItem = onUpdateItem;
        }

        /// <summary>
        /// Makes the level's workshop item and keeps its id.
        /// </summary>
        public static void CreateItem(Action onCreated)
        {
            SteamUGC.CreateItem(id =>
            {
                WorkshopController.Instance.workshopUGCData.publishedFileId = id;
                onCreated();
            });
        }

        /// <summary>
        /// Uploads the level file with the level's title and description to its workshop item.
        /// </summary>
        public static void UpdateItem(string contentPath)
        {
            var ugc = WorkshopController.Instance.workshopUGCData;
            SteamUGC.SubmitItemUpdate(ugc.publishedFileId, ugc.title, ugc.description, contentPath, ok =>
            {
                if (!ok)
                    Debug.LogError("Workshop item " + ugc.publishedFileId + " was not updated");
                if (_onUpdateItem != null)
                    _onUpdateItem();
            });
        }
    }
}
