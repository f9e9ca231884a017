using System;
using System.Collections.Generic;

namespace Assets.Scripts.Workshop.LevelManagement
{
    /// <summary>
    /// An NPC spawner of a workshop level as it is saved; enum values are kept by name, an empty
    /// name keeping the spawner's default.
    /// </summary>
    [Serializable]
    public class NpcSpawnerData
    {
        public string Label = string.Empty;
        public float PosX;
        public float PosY;
        public List<string> Pathes = new List<string>();
        public int SpawnCycles = 1;
        public int MaxNpcCount;
        public string NpcAiType = string.Empty;
        public List<int> TrackIdList = new List<int>();
        public string OnCompleteTracks = string.Empty;
    }
}
