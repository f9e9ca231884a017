/*
 * Groups the NPC and object spawners found under this object and triggers either all of them or
 * one picked at random. Init caches the child spawner components. ActivateSpawn then seeds Unity's
 * random generator from the game seed and fires every cached spawner, or one per list, depending
 * on SpawnType. The editor draws magenta lines from each direct child to this object.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Npc;
using UnityEngine;

namespace Assets.Scripts.Controllers.Npc
{
    //-----------------------------------------------------------------------
    /// <summary>
    /// Include all children for spawn mechanic
    /// </summary>
    [ExecuteInEditMode]
    public class SpawnerChildJoint : MonoBehaviour
    {
        /// <summary>
        /// EveryChild fires all cached spawners; OneRandom fires one NPC spawner and one object
        /// spawner.
        /// </summary>
        public enum SpwanTypeE
        {
            EveryChild,
            OneRandom
        }

        public bool DrawGizmos = true;

        //Npc and object spawners lits for all parent childs
        private List<SpawnerNpc> _npcSpawnersList = null;
        private List<SpawnerObject> _objectSpawnersList = null;

        public SpwanTypeE SpawnType = SpwanTypeE.EveryChild;
        
        public bool SpawnOnAwake = false;

        /// <summary>
        /// Fill all local structures with data
        /// </summary>
        public void Init()
        {
            _npcSpawnersList = new List<SpawnerNpc>();
            // GetComponentsInChildren includes this object and, by default, only active children,
            // so spawners under inactive children are left out.
            _npcSpawnersList = base.gameObject.GetComponentsInChildren<SpawnerNpc>().ToList();

            _objectSpawnersList = new List<SpawnerObject>();
            _objectSpawnersList = base.gameObject.GetComponentsInChildren<SpawnerObject>().ToList();
        }

        //Visually check relations
        private void OnDrawGizmos()
        {
            if (this.DrawGizmos)
            {
                Gizmos.color = (new Color(1, 0, 1));

                // Only direct children are iterated; each line ends at this object's position with
                // z 1.
                foreach (Transform child in base.transform)
                    Gizmos.DrawLine(new Vector3(child.position.x, child.position.y, 0), new Vector3(base.transform.position.x, base.transform.position.y, 1));
            }
        }

        /// <summary>
        /// Spawn one or all availabler childer for spawn
        /// </summary>
        public void ActivateSpawn()
        {
            // Reseeding on every call makes the random pick repeat for the same game seed.
            UnityEngine.Random.seed = GameController.Instance.GetCurrentGameSeed();
            // The lists stay null until Init runs, in which case nothing spawns.
            if (_npcSpawnersList != null && _npcSpawnersList.Count > 0)
            {
                if (SpawnType == SpwanTypeE.EveryChild)
                {
                    _npcSpawnersList.ForEach(e => { e.ActivateSpawn(); });
                }
                else
                {
                    // The upper bound of Range is exclusive, so with 3 spawners the index is 0, 1
                    // or 2.
                    int randomInt = UnityEngine.Random.Range(0, _npcSpawnersList.Count);
                    _npcSpawnersList[randomInt].ActivateSpawn();
                }
            }

            if (_objectSpawnersList != null && _objectSpawnersList.Count > 0)
            {
                if (SpawnType == SpwanTypeE.EveryChild)
                {
                    _objectSpawnersList.ForEach(e => { e.ActivateSpawnCycle(string.Empty); });
                }
                else
                {
                    int randomInt = UnityEngine.Random.Range(0, _objectSpawnersList.Count);
                    _objectSpawnersList[randomInt].ActivateSpawnCycle(string.Empty);
                }
            }
        }

        /// <summary>
        /// Free allocated memory
        /// </summary>
        public void Destruct()
        {
            this._npcSpawnersList.Clear();
            this._npcSpawnersList = null;

            this._objectSpawnersList.Clear();
            this._objectSpawnersList = null;
        }
    }
}
