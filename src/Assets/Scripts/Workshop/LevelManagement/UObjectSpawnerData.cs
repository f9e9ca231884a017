using System;

namespace Assets.Scripts.Workshop.LevelManagement
{
    /// <summary>
    /// A scene-object spawner of a workshop level as it is saved; enum values are kept by name, an
    /// empty name keeping the spawner's default. Depth is the objects' depth step (see
    /// UObjectBase.SetZDepthMod).
    /// </summary>
    [Serializable]
    public class UObjectSpawnerData
    {
        public string Label = string.Empty;
        public float PosX;
        public float PosY;
        public string ObjPath = string.Empty;
        public string AiType = string.Empty;
        public string RequiredItem = string.Empty;
        public string SpawnedItem = string.Empty;
        public string GameType = string.Empty;
        public bool DynamicZ = true;
        public string Tag = string.Empty;
        public int Depth;
    }
}
