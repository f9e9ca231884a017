/*
 * Spawns NPCs from a list of prefab paths at a random point around its own position, and holds the
 * workshop track and label settings for that spawner. Start caches each path's prefab through
 * NpcController, and ActivateSpawn runs Start early when needed. ActivateSpawn then loops
 * SpawnCycles times over Pathes, calling CreateNpc for each path until MaxNpcCount is reached.
 * CreateNpc picks behaviour trees from the AI type, the tracks and the network role, creates the
 * NPC and copies the track settings onto it. The track setters keep the attached NpcSpawnerData
 * pointing at the same TrackIdList.
 */
using Assets.Scripts.Npc;
using Assets.Scripts.Workshop;
using Assets.Scripts.Workshop.LevelManagement;
using BehaviorDesigner.Runtime;
using UnityEngine;
using Assets.Scripts.Controllers.Game;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.GameObjectManager;

namespace Assets.Scripts.Controllers.Npc
{
    public class SpawnerNpc : MonoBehaviour
    {
        public string Name = "Spawner";
        public int SpawnCycles = 1;
        public Vector2 SpawnArea = Vector2.one * 10;
        public string[] Pathes = new string[1];
        public int ObjFixedAngleVal = 0;
        public bool ObjFixedAngle = true;
        /// <summary>
        /// Zero or less means no cap. Otherwise it caps every NPC this spawner ever creates,
        /// because spawnedNpcCount is never reset.
        /// </summary>
        public int MaxNpcCount = 0;
        public NpcAiController.NpcAiTypeE NpcAiType = NpcAiController.NpcAiTypeE.Normal;
        public List<int> TrackIdList = new List<int>();
        public bool RespawnOnAwake = true;
        public WorkshopEditItemData.OnCompleteTracksE OnCompleteTracks;
        public float DepthMod;
        public ExternalBehavior StartBehaviour;
        public ExternalBehavior DefaultBehaviour;

        /// <summary>
        /// Index into Pathes for the NPC being created; reset to 0 at the start of each cycle.
        /// </summary>
        private int _spawnTypeCount = 0;

        // временные переменные для воркшопа. вдруг пригодятся
        private NpcSpawnerData _npcSpawnerData = new NpcSpawnerData();
        private WorkshopNpcLayer _wsLayer = new WorkshopNpcLayer();
        public WorkshopNpcLayer WsLayer
        {
            get
            {
                // Initialised lazily against this GameObject on first access.
                if (!_wsLayer.IsInit())
                    _wsLayer.Init(gameObject);
                return _wsLayer;
            }
        }

        public NpcSpawnerData GetSpawnerData()
        {
            return _npcSpawnerData;
        }

        public void SetSpawnerData(NpcSpawnerData spawnData)
        {
            _npcSpawnerData = spawnData;
        }

        private int spawnedNpcCount = 0;
        private bool _isInited = false;

        private void Start() {
            if (_isInited) return;

            for (int i = 0; i < Pathes.Count(); i++)
            {
                NpcController.AddToNpcCacheDict(Pathes[i]);
            }
            _isInited = true;
        }

        public List<NpcBase> ActivateSpawn() {

            // For player spawners, nothing spawns once the number of players already equals the
            // count reported by MenuInputManager.
            if (NpcAiType == NpcAiController.NpcAiTypeE.Player)
                if (NpcController.GetAllPlayersList().Count == MenuInputManager.Instance.GetPlayersCount())
                    return new List<NpcBase>();

            if (_isInited == false)
                Start();

            var list = new List<NpcBase>();
            Random.seed = GameController.Instance.GetCurrentGameSeed();

            if (Pathes != null && Pathes.Length > 0) {
                for (int i = 0; i < SpawnCycles; i++) {
                    _spawnTypeCount = 0;

                    for (int j = 0; j < Pathes.Length; j++) {
                        // Example: SpawnCycles 2, three paths and MaxNpcCount 4 give three NPCs in
                        // the first cycle and one in the second. The count rises even when
                        // CreateNpc returns null.
                        if (MaxNpcCount > 0 && spawnedNpcCount >= MaxNpcCount) {
                            break;
                        }

                        var obj = CreateNpc();
                        if (obj != null) {
                            list.Add(obj);
                        }

                        _spawnTypeCount++;
                        spawnedNpcCount++;
                    }
                }
            }

            return list;
        }

        private NpcBase CreateNpc() {
            GameObject prefab = null;
            // A path missing from the cache leaves prefab null, and no NPC is made.
            NpcController.GetNpcCacheDict().TryGetValue(Pathes[_spawnTypeCount], out prefab);
            if (prefab == null) {
                return null;
            }

            // TRACK START
            if (TrackIdList.Count > 0)
            {
                bool needInitDefaultBeh = false;
                // These choices overwrite the spawner's own behaviour fields, so they carry over
                // to every later NPC from this spawner.
                if (NpcAiType == NpcAiController.NpcAiTypeE.Security
                    || NpcAiType == NpcAiController.NpcAiTypeE.SpecialAgent 
                    || NpcAiType == NpcAiController.NpcAiTypeE.SWAT)
                {
                    DefaultBehaviour = (ExternalBehavior)Resources.Load("BehaviorScripts/SecurityTrackPatrul");
                    needInitDefaultBeh = true;
                }
                else if (NpcAiType == NpcAiController.NpcAiTypeE.DogGuard)
                {
                    DefaultBehaviour = (ExternalBehavior)Resources.Load("BehaviorScripts/DefaultDogGuardTrack");
                    needInitDefaultBeh = true;
                }
                else if (NpcAiType == NpcAiController.NpcAiTypeE.PDCop)
                {
                    DefaultBehaviour = (ExternalBehavior)Resources.Load("BehaviorScripts/PDCopTrackPatrul");
                    needInitDefaultBeh = true;
                }
                else if (StartBehaviour != null && StartBehaviour.name == "StartBeh")
                {
                    DefaultBehaviour = (ExternalBehavior)Resources.Load("BehaviorScripts/TrackDefault");
                    needInitDefaultBeh = true;
                }

                if (needInitDefaultBeh)
                    StartBehaviour = DefaultBehaviour;
            }

            // A connected client in a room that is not the master replaces both behaviours with
            // DefaultForSlaveBeh, overriding any track choice made above.
            if (PhotonNetwork.connectedAndReady && PhotonNetwork.room != null && PhotonNetwork.isMasterClient == false)
            {
                DefaultBehaviour = (ExternalBehavior)Resources.Load("BehaviorScripts/DefaultForSlaveBeh");
                StartBehaviour = DefaultBehaviour;
            }
            // TRACK END

            var npc = NpcController.CreateNpc(
                new Vector3(transform.position.x + Random.Range(-SpawnArea.x, SpawnArea.x),
                transform.position.y + Random.Range(-SpawnArea.y, SpawnArea.y),
                transform.position.z),
                prefab,
                NpcAiType,
                StartBehaviour,
                DefaultBehaviour);

            // The NPC above was placed with x and y offset by float Random.Range within plus or
            // minus SpawnArea. For example, SpawnArea (10, 10) at x 5 gives an x from -5 to 15,
            // and z stays unchanged.
            if (npc == null)
            {
                return null;
            }

            // The NPC gets this same list object rather than a copy, so later track edits on the
            // spawner reach it.
            npc.TrackIdList = TrackIdList;
            npc.OnCompleteTracks = OnCompleteTracks;
            npc.CurrTrack = 0;
            npc.CurrNodeInTrack = 0;

            npc.SpawnedSource = gameObject;
            npc.SetNpcFixedAngle(ObjFixedAngleVal, ObjFixedAngle);
            // Appends the path index, so a clip named Guard from the third path becomes Guard2.
            npc.GetNpcCompsData().Clip.name = npc.GetNpcCompsData().Clip.name + _spawnTypeCount;
            // True when any player is of the Hellsing type.
            npc.StatusData.IsVampire = (NpcController.GetAllPlayersList().Any(e => e.StatusData.PlayerType == NpcStatusData.PlayerTypeE.Hellsing));
            if (DepthMod != 0)
                GOManager.SetZ(npc.Face.gameObject, npc.Face.gameObject.transform.localPosition.z + DepthMod, true);

            GameController.Instance.MainScreenScore.UpdateNpcCount();

            return npc;
        }

        public void ShowWsLayer(bool state)
        {
            WsLayer.SetActive(state);
        }

        public void AddNewTrack(int trackId)
        {
            TrackIdList.Add(trackId);
            _npcSpawnerData.TrackIdList = TrackIdList;
        }

        public void RemoveTrackId(int id)
        {
            TrackIdList.RemoveAll(e => e == id);
            _npcSpawnerData.TrackIdList = TrackIdList;
        }

        public bool IsExistsTrackId(int id)
        {
            return TrackIdList.Exists(e => e == id);
        }

        public void SetOncompleteTrack(WorkshopEditItemData.OnCompleteTracksE onCompleteTracks)
        {
            OnCompleteTracks = onCompleteTracks;
            _npcSpawnerData.OnCompleteTracks = onCompleteTracks.ToString();
        }

        /// <summary>
        /// Copies the ids into the existing list instead of keeping the caller's list, so NPCs that
        /// already hold this list see the new ids.
        /// </summary>
        public void SetTrackIdList(List<int> idList)
        {
            TrackIdList.Clear();
            TrackIdList.AddRange(idList);
            _npcSpawnerData.TrackIdList = TrackIdList;
        }

        public void RemoveAllTracks()
        {
            // Any data given this list earlier sees it emptied as well, since it shares the same
            // object.
            TrackIdList.Clear();
        }

        public List<int> GetTrackIdList()
        {
            return TrackIdList;
        }

        public void SetLabel(string label)
        {
            gameObject.name = label;
            Name = label;

            if (GameController.Instance.IsWorkshop && !GameController.Instance.IsWorkshopPlayMode)
            {
                // Only the workshop label gets the count suffix. For example, Guard with three
                // paths shows Guard x3, while the GameObject name that LaunchCustomSpawner matches
                // stays Guard.
                if (Pathes.Count() > 1)
                    label += " x" + Pathes.Count();

                WsLayer.SetLabel(label);
            }
        }

        public void SetColor(Color color)
        {
            WsLayer.SetColor(color);
        }

        public GameObject GetRendererObject()
        {
            return WsLayer.GetRendererObject();
        }
    }
}
