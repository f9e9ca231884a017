/*
 * Keeps one shared registry of the level's spawners, split by kind into NPC, object, target,
 * joint, child-joint and vehicle lists, and drives them. Init finds the Spawners container under
 * AssetRoot/Level and fills the lists from its children. It must run before any Refresh or Launch
 * call, because those read the container or the lists it builds. Spawners made at runtime from
 * workshop data are loaded from Resources, configured and then registered through
 * AddToSpawnerList. LaunchAllAutoSpawn fires every kind in a fixed order, with object and target
 * spawners filtered by game type through EqualsGameType, and the Clear and Destruct methods tear
 * the registry down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Game;
using UnityEngine;
using Assets.Scripts.Core.GameObjectManager;

namespace Assets.Scripts.Controllers.Npc
{
    public class SpawnerController
    {
        /// <summary>
        /// Created once when the type initialises. Every static method works on this single object,
        /// and the instance methods also reach the lists through it rather than through this.
        /// </summary>
        private static readonly SpawnerController _instance = new SpawnerController();
        public static SpawnerController Instance { get { return _instance; } }

        /// <summary>
        /// DontCheck matches every game mode in EqualsGameType; the other members are compared
        /// against GameController's mode.
        /// </summary>
        public enum GameTypeE
        {
            DontCheck = 0,
            SinglePlayer,
            LocalCoop,
        }

        public enum SpawnerTypeE
        {
            Npc = 0,
            Uobject,
            Target,
            Joint,
            Vechicle,
        }

        /// <summary>
        /// Set by Init. RefreshSpawnList and RefreshSpawnJointList dereference it, so calling
        /// either one before Init throws a NullReferenceException.
        /// </summary>
        private GameObject _spawnerContainer;

        private List<SpawnerNpc> _npcSpawnersNpcList = new List<SpawnerNpc>(); // шаблон для спавна соответсвующих ассетов
        private List<SpawnerObject> _npcSpawnersObjectsList = new List<SpawnerObject>(); //чем мы спавним NPC, или UObjects
        private List<SpawnerTarget> _npcSpawnersTargetsList = new List<SpawnerTarget>(); //target
        private List<SpawnerJoint> _npcSpawnJointList = new List<SpawnerJoint>();
        /// <summary>
        /// Filled only by RefreshSpawnJointList; AddToSpawnerList and RemoveFromSpawnerList never
        /// touch it.
        /// </summary>
        private List<SpawnerChildJoint> _npcSpawnChildJointList = new List<SpawnerChildJoint>();
        private List<SpawnerNpcVehicle> _npcVehicleSpawnerList = new List<SpawnerNpcVehicle>();

        public static void Init() 
        {
            // GameObject.Find matches only an active object named AssetRoot.
            GameObject assetRoot = GameObject.Find("AssetRoot");
            var levelContainer = GOManager.GetChildByName(assetRoot, "Level");
            _instance._spawnerContainer = GOManager.GetChildByName(levelContainer, "Spawners");

            // Both refreshes replace the lists wholesale, so anything registered before Init is
            // dropped.
            RefreshSpawnList();
            RefreshSpawnJointList();
        }

        /// <summary>
        /// Создаёт объект
        /// </summary>
        /// <param name="data"></param>
        public static void CreateUObjectSpawner(Workshop.LevelManagement.UObjectSpawnerData data)
        {
            // Takes the SpawnerObject component of the loaded Spawners/UobjSpawner resource; if
            // the prefab has none, the next line throws.
            var spawnerObject = GOManager.LoadFromResources("Spawners/UobjSpawner").GetComponent<SpawnerObject>();
            GOManager.SetParent(GameController.Instance.UObjectsContainer, spawnerObject.gameObject);
            // The workshop data is applied after parenting. The spawner is then registered so that
            // the launch methods and LaunchCustomSpawner can find it.
            Workshop.LevelManagement.SpawnerConverterController.ApplyUobjectSpawnerData(data, spawnerObject);

            AddToSpawnerList(spawnerObject);
        }

        public static SpawnerNpc CreateNpcSpawner(Workshop.LevelManagement.NpcSpawnerData data)
        {
            var spawnerNpc = GOManager.LoadFromResources("Spawners/BaseNpcSpawner").GetComponent<SpawnerNpc>();
            GOManager.SetParent(GameController.Instance.NpcContainer, spawnerNpc.gameObject);
            // The data object is stored on the spawner before it is converted, so later track
            // edits on the spawner write back into this same instance.
            spawnerNpc.SetSpawnerData(data);
            Workshop.LevelManagement.SpawnerConverterController.ApplyNpcSpawnerData(data, spawnerNpc);

            AddToSpawnerList(spawnerNpc);

            return spawnerNpc;
        }

        /// <summary>
        /// Создаёт хелехаунд
        /// </summary>
        public static SpawnerNpc CreateHellhoundSpawner()
        {
            var spawnerNpc = GOManager.LoadFromResources("Spawners/HellhoundSpawner").GetComponent<SpawnerNpc>();
            GOManager.SetParent(GameController.Instance.NpcContainer, spawnerNpc.gameObject);
            // Returned without AddToSpawnerList, so none of this class's launch or destruct
            // methods reach it unless a later refresh finds it under the Spawners container.
            return spawnerNpc;
        }

        public static GameTypeE GetGameType(string typeStr) 
        {
            // Null or empty text means there is no game-type restriction.
            if (typeStr == null || typeStr == string.Empty)
                return GameTypeE.DontCheck;

            // Enum.Parse is case-sensitive here and throws ArgumentException for a name not in
            // GameTypeE. A numeric string such as "2" parses as LocalCoop.
            return (GameTypeE) Enum.Parse(typeof (GameTypeE), typeStr);
        }

        /// <summary>
        /// Sorts the spawner by its runtime type into the matching list. Null and any other type
        /// are ignored, and adding the same spawner twice stores it twice.
        /// </summary>
        public static void AddToSpawnerList(object spawner)
        {
            if (spawner == null)
                return;

            if (spawner is SpawnerNpc)
            {
                _instance._npcSpawnersNpcList.Add(((SpawnerNpc) spawner));
            }
            else if (spawner is SpawnerObject)
            {
                _instance._npcSpawnersObjectsList.Add((SpawnerObject) spawner);
            }
            else if (spawner is SpawnerTarget)
            {
                _instance._npcSpawnersTargetsList.Add((SpawnerTarget)spawner);
            }
            else if (spawner is SpawnerJoint)
            {
                _instance._npcSpawnJointList.Add((SpawnerJoint) spawner);
            }
        }

        /// <summary>
        /// Removes the first matching reference from the list for the spawner's type; unknown types
        /// and spawners not in a list are ignored.
        /// </summary>
        public static void RemoveFromSpawnerList(object spawner)
        {
            if (spawner == null)
                return;
            if (spawner is SpawnerNpc)
            {
                _instance._npcSpawnersNpcList.Remove(((SpawnerNpc)spawner));
            }
            else if (spawner is SpawnerObject)
            {
                _instance._npcSpawnersObjectsList.Remove((SpawnerObject)spawner);
            }
            else if (spawner is SpawnerTarget)
            {
                _instance._npcSpawnersTargetsList.Remove((SpawnerTarget)spawner);
            }
            else if (spawner is SpawnerJoint)
            {
                _instance._npcSpawnJointList.Remove((SpawnerJoint)spawner);
            }
        }

        /// <summary>
        /// Fires only the joint list and leaves the child-joint list alone, unlike
        /// LaunchJointSpawners.
        /// </summary>
        public static void LaunchAllJoints()
        {
            foreach (var spawnerJoint in _instance._npcSpawnJointList)
            {
                if (spawnerJoint.SpawnOnAwake)
                    spawnerJoint.ActivateSpawn();
            }
        }

        /// <summary>
        /// Matches spawners by GameObject name, which SpawnerNpc.SetLabel sets. Every NPC, object
        /// and vehicle spawner with that name fires, while target and joint spawners are not
        /// searched. Object spawners receive an empty string here, whereas the auto launches pass
        /// the spawner's own name.
        /// </summary>
        public void LaunchCustomSpawner(string label)
        {
            foreach (var spawnerNpc in _instance._npcSpawnersNpcList.Where(spawnerNpc => spawnerNpc.name == label))
            {
                spawnerNpc.ActivateSpawn();
            }

            foreach (var spawnerObject in _instance._npcSpawnersObjectsList.Where(spawnerObject => spawnerObject.name == label))
            {
                spawnerObject.ActivateSpawnCycle(string.Empty);
            }

            foreach (var spawnerNpcVehicle in _instance._npcVehicleSpawnerList.Where(spawnerNpcVehicle => spawnerNpcVehicle.name == label))
            {
                spawnerNpcVehicle.CreateNpcVehicle();
            }
        }

        /// <summary>
        /// Each list is replaced with the components found under the Spawners container.
        /// GetComponentsInChildren skips inactive objects by default, and the joint lists are left
        /// to RefreshSpawnJointList.
        /// </summary>
        public static void RefreshSpawnList() 
        {
            _instance._npcSpawnersNpcList = _instance._spawnerContainer.GetComponentsInChildren<SpawnerNpc>().ToList();
            _instance._npcSpawnersObjectsList = _instance._spawnerContainer.GetComponentsInChildren<SpawnerObject>().ToList();
            _instance._npcVehicleSpawnerList = _instance._spawnerContainer.GetComponentsInChildren<SpawnerNpcVehicle>().ToList();
            _instance._npcSpawnersTargetsList = _instance._spawnerContainer.GetComponentsInChildren<SpawnerTarget>().ToList();
            Debug.Log("_instance._npcVehicleSpawnerList: " + _instance._npcVehicleSpawnerList.Count);
        }

        public static void RefreshSpawnJointList()
        {
            // Every joint gets Init here, and a joint nested inside another is initialised again
            // by its parent's Init. Init clears its lists first, so repeated calls rebuild the
            // lists rather than duplicate them.
            _instance._npcSpawnJointList = _instance._spawnerContainer.GetComponentsInChildren<SpawnerJoint>().ToList();
            _instance._npcSpawnJointList.ForEach(e => e.Init());
            _instance._npcSpawnChildJointList = _instance._spawnerContainer.GetComponentsInChildren<SpawnerChildJoint>().ToList();
            _instance._npcSpawnChildJointList.ForEach(e => e.Init());
        }

        /// <summary>
        /// Runs the object spawners once and returns the Clip of each spawned object. It then
        /// destroys every object spawner and empties the list, so a second call returns an empty
        /// list.
        /// </summary>
        public List<GameObject> WorkshopGenerateUobjects()
        {
            var returnList = new List<GameObject>();
            if (_instance._npcSpawnersObjectsList != null && _instance._npcSpawnersObjectsList.Count > 0)
            {
                for (int index = 0; index < _instance._npcSpawnersObjectsList.Count; index++)
                {
                    var spawnerObj = _instance._npcSpawnersObjectsList[index];
                    // A game-type mismatch skips the spawner only in play mode or outside the
                    // workshop, so in workshop edit mode every object spawner runs. Example: a
                    // LocalCoop spawner while the game is SinglePlayer is skipped in play mode but
                    // kept while editing.
                    if (EqualsGameType(GameController.Instance.GameType, spawnerObj.GameType) == false 
                        && (GameController.Instance.IsWorkshopPlayMode || GameController.Instance.IsWorkshop == false))
                        continue;

                    var spawnedObjects = spawnerObj.ActivateSpawnCycle(spawnerObj.name);
                    if (spawnedObjects != null)
                    {
                        spawnedObjects.ForEach(e => returnList.Add(e.Clip));
                    }
                }

                // This runs over the whole list, so skipped spawners are destructed too.
                _instance._npcSpawnersObjectsList.ForEach(e => e.Destruct());
                _instance._npcSpawnersObjectsList.Clear();
            }

            return returnList;
        }

        /// <summary>
        /// Spawners launch in this order: objects, NPCs, joints, vehicles, then targets. The two
        /// calls after them run once all spawners have fired.
        /// </summary>
        public void LaunchAllAutoSpawn()
        {
            LauncObjectSpawners();
            LaunchNpcSpawners();
            LaunchJointSpawners();
            LaunchVechilesSpawners();
            LaunchTargetSpawner();

            NpcController.SendMaxAvailableCharacterCountToNameIt();
            ItemsScenarioManager.AddItemsScenraioLevel();
        }

        /// <summary>
        /// Only spawners flagged RespawnOnAwake whose game type matches will fire, and each passes
        /// its own name to ActivateSpawnCycle.
        /// </summary>
        public static void LauncObjectSpawners()
        {
            if (_instance._npcSpawnersObjectsList != null && _instance._npcSpawnersObjectsList.Count > 0)
            {
                foreach (var spawnerObj in _instance._npcSpawnersObjectsList)
                {
                    if (spawnerObj.RespawnOnAwake && EqualsGameType(GameController.Instance.GameType, spawnerObj.GameType))
                        spawnerObj.ActivateSpawnCycle(spawnerObj.name);
                }
            }
        }

        /// <summary>
        /// NPC spawners are filtered by RespawnOnAwake only, with no game-type check.
        /// </summary>
        public static void LaunchNpcSpawners()
        {
            if (_instance._npcSpawnersNpcList != null && _instance._npcSpawnersNpcList.Count > 0)
            {
                foreach (var spawnerNpc in _instance._npcSpawnersNpcList)
                {
                    if (spawnerNpc.RespawnOnAwake)
                        spawnerNpc.ActivateSpawn();
                }
            }
        }

        public static void LaunchJointSpawners()
        {
            if (_instance._npcSpawnJointList != null && _instance._npcSpawnJointList.Count > 0)
            {
                foreach (var spawnerJoint in _instance._npcSpawnJointList)
                {
                    if (spawnerJoint.SpawnOnAwake)
                        spawnerJoint.ActivateSpawn();
                }
            }

            // Child joints flagged SpawnOnAwake are launched too, from a copy made by ToList.
            _instance._npcSpawnChildJointList.Where(e => e.SpawnOnAwake).ToList().ForEach(e => e.ActivateSpawn());
        }

        public static void LaunchTargetSpawner()
        {
            if (_instance._npcSpawnersTargetsList != null && _instance._npcSpawnersTargetsList.Count > 0)
            {
                foreach (var spawnerTarget in _instance._npcSpawnersTargetsList)
                {
                    if (spawnerTarget.RespawnOnAwake && EqualsGameType(GameController.Instance.GameType, spawnerTarget.GameType))
                        spawnerTarget.ActivateSpawnCycle(false);
                }
            }
        }

        /// <summary>
        /// Every vehicle spawner fires, with no awake flag and no game-type filter.
        /// </summary>
        public static void LaunchVechilesSpawners()
        {
            Debug.Log("_npcVehicleSpawnerList.Count: " + _instance._npcVehicleSpawnerList.Count);

            if (_instance._npcVehicleSpawnerList != null && _instance._npcVehicleSpawnerList.Count > 0)
            {
                foreach (var spawnerNpcVehicle in _instance._npcVehicleSpawnerList)
                {
                    spawnerNpcVehicle.CreateNpcVehicle();
                }
            }
        }

        public static bool EqualsGameType(GameController.GameTypeE gameControllerType, GameTypeE spawnerType) 
        {
            if (spawnerType == GameTypeE.DontCheck)
                return true;

            // Any controller mode other than SinglePlayer and LocalCoop falls back to
            // SinglePlayer, so a SinglePlayer spawner matches it.
            GameTypeE convertedType = GameTypeE.SinglePlayer; // default value
            switch (gameControllerType)
            {
                case GameController.GameTypeE.SinglePlayer:
                {
                    convertedType = GameTypeE.SinglePlayer;
                    break;
                }
                case GameController.GameTypeE.LocalCoop:
                {
                    convertedType = GameTypeE.LocalCoop;
                    break;
                }
            }

            // Example: a LocalCoop spawner with the controller in SinglePlayer converts to
            // SinglePlayer, so this returns false.
            if (convertedType == spawnerType)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Destructs the object, joint and target spawners but empties only the NPC list; the
        /// object, joint and target lists keep their references.
        /// </summary>
        public static void ClearWorkshopSpawners()
        {
            _instance._npcSpawnersObjectsList.ForEach(e => e.Destruct());
            _instance._npcSpawnJointList.ForEach(e => e.Destruct());

            _instance._npcSpawnersNpcList.Clear();
            _instance._npcSpawnersTargetsList.ForEach(e => e.Destruct());
        }

        /// <summary>
        /// Every kind except NPC spawners is destructed, and the NPC list is only cleared. The
        /// target list is destructed but not cleared.
        /// </summary>
        public static void Destruct()
        {
            _instance._npcSpawnersObjectsList.ForEach(e => e.Destruct());
            _instance._npcSpawnJointList.ForEach(e => e.Destruct());
            _instance._npcSpawnChildJointList.ForEach(e => e.Destruct());
            _instance._npcSpawnersTargetsList.ForEach(e => e.Destruct());
            _instance._npcVehicleSpawnerList.ForEach(e => e.Destruct());

            _instance._npcSpawnersNpcList.Clear();
            _instance._npcVehicleSpawnerList.Clear();
            _instance._npcSpawnJointList.Clear();
            _instance._npcSpawnChildJointList.Clear();
            _instance._npcSpawnersObjectsList.Clear();
        }
    }
}
