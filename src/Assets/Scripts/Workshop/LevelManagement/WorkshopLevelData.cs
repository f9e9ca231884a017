using System;
using System.Collections.Generic;

namespace Assets.Scripts.Workshop.LevelManagement
{
    /// <summary>
    /// A workshop level as its file holds it.
    /// </summary>
    [Serializable]
    public class WorkshopLevelData
    {
        public WorkshopUGCData UGCData = new WorkshopUGCData();
        public List<NpcSpawnerData> NpcSpawners = new List<NpcSpawnerData>();
        public List<WorkshopTrackData> Tracks = new List<WorkshopTrackData>();
    }
}
