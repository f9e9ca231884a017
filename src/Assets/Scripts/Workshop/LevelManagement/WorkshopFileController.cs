using System.IO;
using System.Linq;
using Assets.Scripts.AppData;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using UnityEngine;

namespace Assets.Scripts.Workshop.LevelManagement
{
    /// <summary>
    /// Writes the workshop level to its file and publishes it to the storefront's workshop.
    /// </summary>
    public static class WorkshopFileController
    {
        private const string FOLDER_NAME = "Workshop";

        /// <summary>
        /// The level's file, named after its title, in the workshop folder of the data path.
        /// </summary>
        public static string GetLevelPath()
        {
            var name = WorkshopController.Instance.workshopUGCData.title;
            foreach (var c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            return Path.Combine(Application.persistentDataPath, FOLDER_NAME, name + ".xml");
        }

        /// <summary>
        /// Names the level and writes its NPC spawners and tracks to its file.
        /// </summary>
        public static void Save(string title, string description)
        {
            var ugc = WorkshopController.Instance.workshopUGCData;
            ugc.title = title;
            ugc.description = description;
            var data = new WorkshopLevelData
            {
                UGCData = ugc,
                NpcSpawners = WorkshopController.GetItemsList()
                    .Where(e => e.GetData().ItemType == ScrollItemBase.ItemTypeE.NpcSpawnerItem)
                    .Select(e => FillSpawnerData(e.GetData().NpcSpawnerRef)).ToList(),
                Tracks = TrackController.GetTrackList()
            };
            var path = GetLevelPath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            new Serializator<WorkshopLevelData>(path).Save(data);
        }

        /// <summary>
        /// The spawner's record, filled from the spawner as it stands, so that
        /// SpawnerController.CreateNpcSpawner can build it again.
        /// </summary>
        private static NpcSpawnerData FillSpawnerData(SpawnerNpc spawner)
        {
            var data = spawner.GetSpawnerData();
            data.Label = spawner.name;
            data.PosX = spawner.transform.position.x;
            data.PosY = spawner.transform.position.y;
            data.Pathes = spawner.Pathes.ToList();
            data.SpawnCycles = spawner.SpawnCycles;
            data.MaxNpcCount = spawner.MaxNpcCount;
            data.NpcAiType = spawner.NpcAiType.ToString();
            data.TrackIdList = spawner.GetTrackIdList();
            data.OnCompleteTracks = spawner.OnCompleteTracks.ToString();
            return data;
        }

        /// <summary>
        /// Saves the level, makes its workshop item and uploads it there.
        /// </summary>
        public static void PublishNew(string title, string description)
        {
            Save(title, description);
            WorkshopContentController.CreateItem(() =>
            {
                Save(title, description);
                WorkshopContentController.UpdateItem(GetLevelPath());
            });
        }

        /// <summary>
        /// Saves the level and uploads it to its workshop item.
        /// </summary>
        public static void SaveAndPublish(string title, string description)
        {
            Save(title, description);
            WorkshopContentController.UpdateItem(GetLevelPath());
        }
    }
}
