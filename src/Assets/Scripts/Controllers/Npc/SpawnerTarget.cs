using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Controllers.Npc
{
    /// <summary>
    /// Places NPC targets (the points NPCs go to): a spawn cycle puts every prefab of Pathes (under
    /// Resources/Targets/) at the spawner, as its children.
    /// </summary>
    public class SpawnerTarget : MonoBehaviour
    {
        public string[] Pathes = new string[1];
        public bool RespawnOnAwake = true;
        public SpawnerController.GameTypeE GameType = SpawnerController.GameTypeE.DontCheck;

        private const string TARGETS_PATH = "Targets/";

        /// <summary>
        /// With rescanAstar the path graph is scanned again for the new targets; the level start
        /// scans it anyway.
        /// </summary>
        public void ActivateSpawnCycle(bool rescanAstar)
        {
            if (Pathes == null)
            {
                return;
            }

            foreach (var path in Pathes)
            {
                if (string.IsNullOrEmpty(path))
                {
                    continue;
                }

                var target = GOManager.LoadFromResources(TARGETS_PATH + path, gameObject);
                if (target == null)
                {
                    continue;
                }

                target.transform.localPosition = Vector3.zero;
            }

            if (rescanAstar)
            {
                TargetController.NeedRescanAstar();
            }
        }

        /// <summary>
        /// Removes the spawner with the targets it placed.
        /// </summary>
        public void Destruct()
        {
            Destroy(gameObject);
        }
    }
}
