/*
 * Groups the spawners placed as direct children of one GameObject so they can fire together, or
 * one can be picked at random. Init collects the active NPC, object and joint spawners among the
 * children and initialises nested joints recursively. ActivateSpawn runs Init on first use and
 * reseeds Unity's random generator from the current game seed. It then fires every child, or one
 * random child of each kind. In the editor, magenta gizmo lines join the joint to each child.
 */
using Assets.Scripts.Controllers.Game;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Controllers.Npc
{
    [ExecuteInEditMode]
    public class SpawnerJoint : MonoBehaviour
    {
        public enum SpwanTypeE
        {
            EveryChild = 0,
            OneRandom = 1,
        }

        public SpwanTypeE SpawnType;
        public bool SpawnOnAwake;

        /// <summary>
        /// Set by Init. Destruct empties the lists but leaves this true, so a later ActivateSpawn
        /// fires nothing until Init runs again.
        /// </summary>
        private bool _isInited = false;

        private List<SpawnerNpc> _npcSpawnersList = new List<SpawnerNpc>(); // шаблон для спавна соответсвующих ассетов
        private List<SpawnerObject> _objectSpawnersList = new List<SpawnerObject>();
        private List<SpawnerJoint> _jointSpawnersList = new List<SpawnerJoint>(); // шаблон для спавна соответсвующих ассетов

        public bool DrawGizmos = true;

        public void Init()
        {
            _jointSpawnersList.Clear();
            _objectSpawnersList.Clear();
            _npcSpawnersList.Clear();

            // Iterating a Transform visits direct children only; deeper spawners are reached
            // through the child joints' own Init.
            foreach (Transform child in transform)
            {
                var childJointSpawner = child.GetComponent<SpawnerJoint>();
                var childObjectSpawner = child.GetComponent<SpawnerObject>();
                var childNpcSpawner = child.GetComponent<SpawnerNpc>();

                // A child that carries several spawner kinds is added to several lists.
                if(childJointSpawner != null && childJointSpawner.isActiveAndEnabled)
                    _jointSpawnersList.Add(childJointSpawner);
                if (childObjectSpawner != null && childObjectSpawner.isActiveAndEnabled)
                    _objectSpawnersList.Add(childObjectSpawner);
                if (childNpcSpawner != null && childNpcSpawner.isActiveAndEnabled)
                    _npcSpawnersList.Add(childNpcSpawner);
            }

            _jointSpawnersList.ForEach(e => e.Init());

            _isInited = true;
        }

        #region USELESS ON IOS
        void OnDrawGizmos()
        {
            if (!DrawGizmos)
                return;

            Gizmos.color = new Color(1, 0, 1);
            foreach (Transform child in transform)
            {
                Vector3 centerPos = new Vector3(child.position.x, child.position.y, 0);
                Vector3 spawnPoinPos = new Vector3(transform.position.x, transform.position.y, 1);

                Gizmos.DrawLine(centerPos, spawnPoinPos);
            }
        }
        #endregion

        public void ActivateSpawn()
        {
            if (_isInited == false)
                Init();

            // Reseeding from the game seed makes the OneRandom picks repeat for the same seed.
            // Each child spawner that reseeds itself restarts the sequence.
            Random.seed = GameController.Instance.GetCurrentGameSeed();

            if (SpawnType == SpwanTypeE.EveryChild)
            {
                _npcSpawnersList.ForEach(e => e.ActivateSpawn());
                _objectSpawnersList.ForEach(e => e.ActivateSpawnCycle(string.Empty));
                _jointSpawnersList.ForEach(e => e.ActivateSpawn());
            }
            else
            {
                if(_npcSpawnersList.Count > 0)
                {
                    // Integer Random.Range excludes its maximum, so with three NPC spawners the
                    // index is 0, 1 or 2. One spawner of each non-empty kind fires, which is up to
                    // three in total.
                    int index = Random.Range(0, _npcSpawnersList.Count);
                    _npcSpawnersList[index].ActivateSpawn();
                }

                if (_objectSpawnersList.Count > 0)
                {
                    int index = Random.Range(0, _objectSpawnersList.Count);
                    _objectSpawnersList[index].ActivateSpawnCycle(string.Empty);
                }

                if (_jointSpawnersList.Count > 0)
                {
                    int index = Random.Range(0, _jointSpawnersList.Count);
                    _jointSpawnersList[index].ActivateSpawn();
                }
            }   
        }

        public void Destruct()
        {
            _npcSpawnersList.Clear();
            _objectSpawnersList.Clear();
            _jointSpawnersList.Clear();
        }
    }
}
