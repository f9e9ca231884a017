/*
 * Copies saved spawner records onto live spawners: NpcSpawnerData onto a SpawnerNpc and
 * UObjectSpawnerData onto a SpawnerObject. Each enum kept by name is parsed only when non-empty,
 * so an empty name leaves the spawner's current value. Records filled by
 * WorkshopFileController.FillSpawnerData come back through ApplyNpcSpawnerData.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Item;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using UnityEngine;

namespace Assets.Scripts.Workshop.LevelManagement
{
    /// <summary>
    /// Sets up the spawners of a workshop level from their saved data.
    /// </summary>
    public static class SpawnerConverterController
    {
        public static void ApplyNpcSpawnerData(NpcSpawnerData data, SpawnerNpc spawner)
        {
            // Only X and Y come from the record; the spawner keeps its own Z depth.
            spawner.transform.position = new Vector3(data.PosX, data.PosY, spawner.transform.position.z);
            // ToArray gives the spawner its own array, so later edits to the record's list do not
            // reach it.
            spawner.Pathes = data.Pathes.ToArray();
            spawner.SpawnCycles = data.SpawnCycles;
            spawner.MaxNpcCount = data.MaxNpcCount;
            if (!string.IsNullOrEmpty(data.NpcAiType))
            {
                spawner.NpcAiType = Parse<NpcAiController.NpcAiTypeE>(data.NpcAiType);
            }

            // A new list is passed for the same reason.
            spawner.SetTrackIdList(new List<int>(data.TrackIdList));
            if (!string.IsNullOrEmpty(data.OnCompleteTracks))
            {
                spawner.SetOncompleteTrack(Parse<WorkshopEditItemData.OnCompleteTracksE>(data.OnCompleteTracks));
            }

            if (!string.IsNullOrEmpty(data.Label))
            {
                spawner.SetLabel(data.Label);
            }
        }

        public static void ApplyUobjectSpawnerData(UObjectSpawnerData data, SpawnerObject spawner)
        {
            spawner.SetSpawnerData(data);
            spawner.transform.position = new Vector3(data.PosX, data.PosY, spawner.transform.position.z);
            // An object spawner gets exactly one path, the record's ObjPath.
            spawner.Pathes = new[] { data.ObjPath };
            if (!string.IsNullOrEmpty(data.AiType))
            {
                spawner.AiType = Parse<UObjectBase.ObjectAiTypeE>(data.AiType);
            }

            if (!string.IsNullOrEmpty(data.RequiredItem))
            {
                spawner.RequiredItem = Parse<ItemTemplate.ItemTidE>(data.RequiredItem);
            }

            if (!string.IsNullOrEmpty(data.SpawnedItem))
            {
                spawner.SpawnedItem = Parse<ItemTemplate.ItemTidE>(data.SpawnedItem);
            }

            spawner.GameType = SpawnerController.GetGameType(data.GameType);
            spawner.DynamicZ = data.DynamicZ;
            spawner.Tag = data.Tag;
            if (!string.IsNullOrEmpty(data.Label))
            {
                // An empty label keeps the object's existing name.
                spawner.name = data.Label;
            }
        }

        private static T Parse<T>(string value)
        {
            // Case-sensitive; a name outside the enum throws ArgumentException, e.g. "Default"
            // gives OnCompleteTracksE.Default, "default" throws.
            return (T)Enum.Parse(typeof(T), value);
        }
    }
}
