using System.Collections.Generic;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Item;
using Assets.Scripts.SceneObjects;
using Assets.Scripts.Workshop.LevelManagement;
using UnityEngine;

namespace Assets.Scripts.Controllers.Npc
{
    /// <summary>
    /// Places scene objects: each cycle creates every prefab of Pathes (under Resources/UObjects/)
    /// once, as an object of AiType, within SpawnArea of the spawner, at the spawner's z when it is
    /// not DynamicZ.
    /// </summary>
    public class SpawnerObject : MonoBehaviour
    {
        public string[] Pathes = new string[1];
        public int SpawnCycles = 1;
        public Vector2 SpawnArea = Vector2.zero;
        public UObjectBase.ObjectAiTypeE AiType;
        public ItemTemplate.ItemTidE RequiredItem = ItemTemplate.ItemTidE.no;
        public ItemTemplate.ItemTidE SpawnedItem = ItemTemplate.ItemTidE.no;
        public bool DynamicZ = true;
        public string Tag = string.Empty;
        public bool RespawnOnAwake = true;
        public SpawnerController.GameTypeE GameType = SpawnerController.GameTypeE.DontCheck;

        private UObjectSpawnerData _spawnerData = new UObjectSpawnerData();

        public void SetSpawnerData(UObjectSpawnerData spawnData)
        {
            _spawnerData = spawnData;
        }

        /// <summary>
        /// A non-empty name is given to every object created; the objects carry this spawner's data
        /// and its depth.
        /// </summary>
        public List<UObjectBase> ActivateSpawnCycle(string name)
        {
            var list = new List<UObjectBase>();
            if (Pathes == null)
            {
                return list;
            }

            var position = transform.position;
            for (int i = 0; i < SpawnCycles; i++)
            {
                foreach (var path in Pathes)
                {
                    if (string.IsNullOrEmpty(path))
                    {
                        continue;
                    }

                    var uObj = UObjectsController.CreateUObj(
                        new Vector3(position.x + Random.Range(-SpawnArea.x, SpawnArea.x), position.y + Random.Range(-SpawnArea.y, SpawnArea.y), position.z),
                        null, path, AiType, RequiredItem, SpawnedItem, null, DynamicZ, position.z, null, name);
                    if (uObj == null)
                    {
                        continue;
                    }

                    uObj.SetSpawnerData(_spawnerData);
                    if (!string.IsNullOrEmpty(Tag))
                    {
                        uObj.AddTag(Tag);
                    }

                    if (_spawnerData.Depth != 0)
                    {
                        uObj.SetZDepthMod(_spawnerData.Depth, position.z);
                    }

                    list.Add(uObj);
                }
            }

            return list;
        }

        /// <summary>
        /// Removes the spawner; the objects it created stay.
        /// </summary>
        public void Destruct()
        {
            Destroy(gameObject);
        }
    }
}
