using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Char;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Core.RayCaster;
using Assets.Scripts.Npc;
using BehaviorDesigner.Runtime;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Controllers.Npc
{
    /// <summary>
    /// Creates the level's NPCs and keeps them: every NPC, the players among them, the living ones
    /// of each AI kind, and the prefabs the spawners create them from. An NPC is listed from
    /// CreateNpc until DestructNpc; a killed NPC stays listed (as a body) but leaves its kind's
    /// list. Init forgets the level before.
    /// </summary>
    public class NpcController
    {
        private const float BODY_PICK_RADIUS = 20f;
        private const float SUSPICION_RADIUS = 100f;
        private const int MAX_SUSPICION = 100;

        /// <summary>
        /// The NPC layer (9) and the wall layer (11): what a look at another NPC can hit.
        /// </summary>
        private const int SIGHT_LAYER_MASK = 2560;

        private static readonly NpcController _instance = new NpcController();

        private static readonly List<NpcBase> _npcList = new List<NpcBase>();
        private static readonly List<NpcBase> _playersList = new List<NpcBase>();
        private static readonly Dictionary<int, NpcBase> _npcByClipId = new Dictionary<int, NpcBase>();
        private static readonly Dictionary<NpcAiController.NpcAiTypeE, List<NpcBase>> _specLists =
            new Dictionary<NpcAiController.NpcAiTypeE, List<NpcBase>>();
        private static readonly Dictionary<string, GameObject> _npcCacheDict = new Dictionary<string, GameObject>();
        private static readonly Dictionary<NpcBase, GameObject> _targetPoints = new Dictionary<NpcBase, GameObject>();
        private static int _lastNpcId;
        private static int _npcCounter;
        private static int _copChaseDifficulty;

        public static NpcController Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Forgets the NPCs, prefabs and counters of the level before; the level's start calls it.
        /// </summary>
        public static void Init()
        {
            _npcList.Clear();
            _playersList.Clear();
            _npcByClipId.Clear();
            _specLists.Clear();
            _npcCacheDict.Clear();
            _targetPoints.Clear();
            _lastNpcId = 0;
            _npcCounter = 0;
            _copChaseDifficulty = 0;
        }

        #region Creation

        /// <summary>
        /// Loads the prefab at the Resources path once; a path with no prefab is left out, so
        /// spawning from it gives nothing.
        /// </summary>
        public static void AddToNpcCacheDict(string path)
        {
            if (string.IsNullOrEmpty(path) || _npcCacheDict.ContainsKey(path))
            {
                return;
            }

            var prefab = GOManager.Load(path);
            if (prefab == null)
            {
                Debug.LogWarning("Npc prefab not found: " + path);
                return;
            }

            _npcCacheDict.Add(path, prefab);
        }

        public static Dictionary<string, GameObject> GetNpcCacheDict()
        {
            return _npcCacheDict;
        }

        /// <summary>
        /// Instantiates the prefab as a new NPC in the level's NPC container, gives it its AI (the
        /// prefab's own, else CharLogic for a player and NpcBaseAi for the rest) and its trees, and
        /// lists it. A player takes the lowest free player id; every other NPC counts on the NPC
        /// counter. Returns null when the clip could not be made.
        /// </summary>
        public static NpcBase CreateNpc(Vector3 position, GameObject prefab, NpcAiController.NpcAiTypeE aiType,
            ExternalBehavior startBehaviour, ExternalBehavior defaultBehaviour)
        {
            if (prefab == null)
            {
                return null;
            }

            var npc = new NpcBase();
            npc.npcId = ++_lastNpcId;
            npc.StatusData.NpcAiType = aiType;
            npc.Init(prefab);
            if (!npc.IsInit())
            {
                return null;
            }

            var clip = npc.GetNpcCompsData().Clip;
            GOManager.SetParent(GameController.Instance.NpcContainer, clip);

            npc.SetPostion(position);

            var isPlayer = aiType == NpcAiController.NpcAiTypeE.Player;
            if (isPlayer)
            {
                npc.PlayerId = Enumerable.Range(1, _playersList.Count + 1).First(id => GetPlayer(id) == null);
                npc.SetPlayer();
            }
            else
            {
                npc.ParamsData.SetAffectedOnCounter(true);
                ChangeNpcCounter(1);
                ScoreGui.IncreaseTotalNpcCountAndUpdateGui(1);
            }

            if (IsPolice(aiType))
            {
                npc.ParamsData.SetChaseDifficulty(_copChaseDifficulty);
            }

            var ai = clip.GetComponent<NpcBaseAi>();
            if (ai == null)
            {
                ai = isPlayer ? clip.AddComponent<CharLogic>() : clip.AddComponent<NpcBaseAi>();
            }

            _npcList.Add(npc);
            _npcByClipId[npc.GetinstId()] = npc;
            if (isPlayer)
            {
                _playersList.Add(npc);
                // The inventory screen shows the players' items.
                GameController.Instance.GetScreenInventory().AddTraceNpcItems(npc);
            }

            GetSpecList(aiType).Add(npc);

            ai.Init(npc);
            ai.SetupBehaviours(startBehaviour, defaultBehaviour);
            // An NPC that may search for bodies looks around from the start.
            if (npc.StatusData.EnableBodySearch)
            {
                npc.StatusData.CanSearchBodies = true;
                npc.ActivateBodySearch();
            }
            return npc;
        }

        private static bool IsPolice(NpcAiController.NpcAiTypeE aiType)
        {
            return aiType == NpcAiController.NpcAiTypeE.Cop || aiType == NpcAiController.NpcAiTypeE.PDCop ||
                   aiType == NpcAiController.NpcAiTypeE.GettoPolice;
        }

        #endregion

        #region Removal

        /// <summary>
        /// Kills the NPC as NpcBase.Kill does; the body stays in the level.
        /// </summary>
        public static void KillNpc(NpcBase npc)
        {
            if (npc != null)
            {
                npc.Kill();
            }
        }

        /// <summary>
        /// Takes the NPC out of every list and destroys it; an NPC not listed (already destructed)
        /// is left alone.
        /// </summary>
        public static void DestructNpc(NpcBase npc)
        {
            if (npc == null || !_npcList.Remove(npc))
            {
                return;
            }

            _playersList.Remove(npc);
            _npcByClipId.Remove(npc.GetinstId());
            RemoveFromSpecList(npc);

            GameObject targetPoint;
            if (_targetPoints.TryGetValue(npc, out targetPoint))
            {
                _targetPoints.Remove(npc);
                GOManager.Destroy(targetPoint);
            }

            npc.Destruct();
        }

        /// <summary>
        /// The NPC no longer counts among the living of its kind.
        /// </summary>
        public static void RemoveFromSpecList(NpcBase npc)
        {
            foreach (var list in _specLists.Values)
            {
                list.Remove(npc);
            }
        }

        /// <summary>
        /// Moves the level's NPC counter (the NPCs still to deal with) by the change; the round is
        /// won a frame after the last one is dealt with, as a player's kill moves the counter inside
        /// its victim's Kill, before GameController.NotifyKillNpc counts it.
        /// </summary>
        public static void ChangeNpcCounter(int change)
        {
            _npcCounter += change;
            if (change < 0 && _npcCounter == 0)
            {
                GameController.Instance.StartCoroutine(WinGameNextFrame());
            }
        }

        private static IEnumerator WinGameNextFrame()
        {
            yield return null;
            GameController.Instance.WinGame();
        }

        #endregion

        #region Lookups

        /// <summary>
        /// Every listed NPC, players included, as a new list.
        /// </summary>
        public static List<NpcBase> GetNpcList()
        {
            return new List<NpcBase>(_npcList);
        }

        /// <summary>
        /// The players, dead ones included, as a new list.
        /// </summary>
        public static List<NpcBase> GetAllPlayersList()
        {
            return new List<NpcBase>(_playersList);
        }

        public static NpcBase GetPlayer(int playerId)
        {
            return _playersList.FirstOrDefault(e => e.PlayerId == playerId);
        }

        public static NpcBase GetNpcByNpcId(int npcId)
        {
            return _npcList.FirstOrDefault(e => e.npcId == npcId);
        }

        /// <summary>
        /// The NPC whose clip the object is (a collider found by a physics query); null for any
        /// other object.
        /// </summary>
        public static NpcBase GetNpcFromObject(GameObject obj)
        {
            NpcBase npc;
            return obj != null && _npcByClipId.TryGetValue(obj.GetInstanceID(), out npc) ? npc : null;
        }

        public static int GetNpcInstanceId(NpcBase npc)
        {
            return npc.GetinstId();
        }

        /// <summary>
        /// The living NPCs created with that AI kind; the list is the controller's own.
        /// </summary>
        public static List<NpcBase> GetSpecList(NpcAiController.NpcAiTypeE aiType)
        {
            List<NpcBase> list;
            if (!_specLists.TryGetValue(aiType, out list))
            {
                list = new List<NpcBase>();
                _specLists.Add(aiType, list);
            }

            return list;
        }

        /// <summary>
        /// A living cop of the level; null when the police are not here.
        /// </summary>
        public static NpcBase GetCop()
        {
            return GetSpecList(NpcAiController.NpcAiTypeE.Cop).FirstOrDefault();
        }

        public static NpcBase GetHellhound()
        {
            return GetSpecList(NpcAiController.NpcAiTypeE.Hellhound).FirstOrDefault();
        }

        /// <summary>
        /// NPCs whose clip name holds the text.
        /// </summary>
        public static List<NpcBase> GetNpcListByNamePart(string namePart)
        {
            return _npcList.Where(e => e.GetNpcCompsData().Clip != null && e.GetNpcCompsData().Clip.name.Contains(namePart))
                .ToList();
        }

        public static List<NpcBase> GetNpcListFromLocation(AreaManager.Areas area)
        {
            return _npcList.Where(e => e.GetArea() == area).ToList();
        }

        /// <summary>
        /// The other NPCs in the status within radius of the NPC. With checkFacing only those on the
        /// side it faces count; with checkLineOfSight only those it can see past the walls and
        /// other NPCs.
        /// </summary>
        public static List<NpcBase> GetNearbyNpcList(NpcBase npc, float radius, NpcStatusDataController.StatusE status,
            bool checkFacing = false, bool checkLineOfSight = false)
        {
            var result = new List<NpcBase>();
            if (npc == null || !npc.IsInit())
            {
                return result;
            }

            var from = npc.GetReyCastPosition();
            foreach (var other in _npcList)
            {
                if (other == npc || !other.IsInit() || !other.CompareToStatus(status))
                {
                    continue;
                }

                var to = other.GetReyCastPosition();
                if (Vector2.Distance(from, to) > radius)
                {
                    continue;
                }

                if (checkFacing && (npc.StatusData.IsFlipped ? to.x > from.x : to.x < from.x))
                {
                    continue;
                }

                if (checkLineOfSight &&
                    !RaycastHelper.RaycastPingOneObject(from, to, other.GetNpcCompsData().Clip.transform, SIGHT_LAYER_MASK))
                {
                    continue;
                }

                result.Add(other);
            }

            return result;
        }

        /// <summary>
        /// The nearest body within the player's reach that a player can pick up; null when none.
        /// </summary>
        public static NpcBase GetBodytoPick(NpcBase player)
        {
            return GetNearbyNpcList(player, BODY_PICK_RADIUS, NpcStatusDataController.StatusE.CanBePickedByPlayer)
                .OrderBy(e => Vector2.Distance(player.GetReyCastPosition(), e.GetReyCastPosition()))
                .FirstOrDefault();
        }

        /// <summary>
        /// Every body a player can pick up, nearest to this client's player first.
        /// </summary>
        public static List<NpcBase> GetBodytoPickList()
        {
            var bodies = _npcList.Where(e => e.IsInit() && e.CompareToStatus(NpcStatusDataController.StatusE.CanBePickedByPlayer));
            var player = GetPlayer(GameController.GetPlayerId());
            if (player != null && player.IsInit())
            {
                bodies = bodies.OrderBy(e => Vector2.Distance(player.GetReyCastPosition(), e.GetReyCastPosition()));
            }

            return bodies.ToList();
        }

        /// <summary>
        /// The living NPCs near a living player whose suspicion can rise, each once.
        /// </summary>
        public static List<NpcBase> GetSuspListNearPlayer()
        {
            return _playersList.Where(e => e.IsInit() && !e.StatusData.IsDead)
                .SelectMany(e => GetNearbyNpcList(e, SUSPICION_RADIUS, NpcStatusDataController.StatusE.No))
                .Where(e => !e.StatusData.IsPlayer && !e.StatusData.IsDead && e.StatusData.CanModifySusp)
                .Distinct()
                .ToList();
        }

        public static bool IsSomeoneCallingCops()
        {
            return _npcList.Any(e => e.StatusData.IsCallingCops && !e.StatusData.IsDead);
        }

        /// <summary>
        /// True when no player is left alive and free.
        /// </summary>
        public static bool CheckIsPlayerLast()
        {
            return !_playersList.Any(e => !e.StatusData.IsDead && !e.StatusData.IsArrested);
        }

        #endregion

        #region Actions

        /// <summary>
        /// Turns the NPC's colliders on or off, so that physics queries and rays find it or pass it.
        /// </summary>
        public static void SetCollidersActive(NpcBase npc, bool state)
        {
            if (npc == null || npc.GetNpcCompsData() == null)
            {
                return;
            }

            var comps = npc.GetNpcCompsData();
            if (comps.CharController != null)
            {
                comps.CharController.enabled = state;
            }

            if (comps.BoxColliders != null)
            {
                comps.BoxColliders.enabled = state;
            }
        }

        /// <summary>
        /// Moves the NPC's suspicion by the change, kept between 0 and 100; an NPC that may not be
        /// made suspicious keeps its value.
        /// </summary>
        public static void ChangeSuspicionVal(NpcBase npc, int change)
        {
            if (npc == null || !npc.StatusData.CanModifySusp)
            {
                return;
            }

            npc.StatusData.SuspVal = Mathf.Clamp(npc.StatusData.SuspVal + change, 0, MAX_SUSPICION);
        }

        public static void CanPlayerControll(bool state)
        {
            GameController.Instance.PlayerCanControll = state;
        }

        /// <summary>
        /// Shows the floor spot under every living NPC.
        /// </summary>
        public static void SpotAllNpc()
        {
            foreach (var npc in _npcList.Where(e => e.IsInit() && !e.StatusData.IsDead))
            {
                npc.ShowNpcSpot();
            }
        }

        /// <summary>
        /// The police run faster from now on, those here and those still to come.
        /// </summary>
        public static void IncreaseCopChaseDifficulty()
        {
            _copChaseDifficulty++;
            foreach (var npc in _npcList.Where(e => IsPolice(e.StatusData.NpcAiType)))
            {
                npc.ParamsData.SetChaseDifficulty(_copChaseDifficulty);
            }
        }

        /// <summary>
        /// All the police go for the target, who becomes the one to arrest; no target, or the one
        /// already wanted, changes nothing.
        /// </summary>
        public void ChangeCopCurrTarget(NpcBase target)
        {
            if (target == null || target == GameController.Instance.PoliceArrestNpc ||
                !target.CompareToStatus(NpcStatusDataController.StatusE.CanBeArrested))
            {
                return;
            }

            GameController.Instance.SetPoliceArrestNpc(target);
            foreach (var cop in GetSpecList(NpcAiController.NpcAiTypeE.Cop).ToList())
            {
                BehaviourController.LoadAndRunTree(cop.BaseAiComp, BehaviourController.TreeBehE.ArrestTargetBeh);
            }
        }

        /// <summary>
        /// What a witness calls out to the police.
        /// </summary>
        public static string GetNpcStartMessage()
        {
            return Lang.Transl("officer");
        }

        /// <summary>
        /// The NPC says the text: a flood line stays until the next one, any other goes after a
        /// while. With a filter above 1 only one call in that many is said.
        /// </summary>
        public static void PlayCharDialog(NpcBase npc, string text, bool isFlood, int filter)
        {
            if (npc == null || !npc.IsInit() || npc.StatusData.IsDead || string.IsNullOrEmpty(text) ||
                npc.GetDialogController() == null)
            {
                return;
            }

            if (filter > 1 && Random.Range(0, filter) != 0)
            {
                return;
            }

            if (isFlood)
            {
                npc.GetDialogController().ShowDialogText(text);
            }
            else
            {
                npc.GetDialogController().ShowDialogTextAndRemoveOnTimer(text);
            }
        }

        /// <summary>
        /// Makes a point of the level the NPC's next node to walk to.
        /// </summary>
        public static void SetNpcTarget(NpcBase npc, Vector3 position)
        {
            if (npc == null)
            {
                return;
            }

            GameObject point;
            if (!_targetPoints.TryGetValue(npc, out point) || point == null)
            {
                point = new GameObject("TargetPoint" + npc.npcId);
                _targetPoints[npc] = point;
            }

            point.transform.position = position;
            SetNpcTarget(npc, point, false, true);
        }

        /// <summary>
        /// Makes the object the NPC's next node (GoToCurrNode walks there). With goNow the NPC sets
        /// off at once; with releaseTarget it gives up the level target it held.
        /// </summary>
        public static void SetNpcTarget(NpcBase npc, GameObject target, bool goNow, bool releaseTarget)
        {
            if (npc == null || target == null)
            {
                return;
            }

            if (releaseTarget)
            {
                TargetController.ReleaseTarget(npc, npc.GetCurrentTarget());
            }

            npc.SetDynamicTarget(target);
            if (goNow)
            {
                npc.GoToDynamicTarget(null, false);
            }
        }

        /// <summary>
        /// Puts the NPC on its next node at once instead of walking there (its depth z stays); with
        /// no node it stays where it is.
        /// </summary>
        public static void TeleportNpc(NpcBaseAi npcAi)
        {
            if (npcAi == null || npcAi.Npc == null || npcAi.Npc.GetDynamicTarget() == null)
            {
                return;
            }

            var npc = npcAi.Npc;
            var node = npc.GetDynamicTarget().transform.position;
            npc.GetNpcCompsData().AiPathScript.ReleasePathData();
            npc.SetPostion(new Vector3(node.x, node.y, npc.GetPostion().z));
        }

        /// <summary>
        /// Sends the NPC to a free level target picked at random, to run the target's tree there;
        /// with none free it stays.
        /// </summary>
        public static void SetNpcRandomTarget(NpcBase npc)
        {
            var targets = TargetController.GetUnbusyTargetsList();
            if (npc == null || npc.BaseAiComp == null || targets.Count == 0)
            {
                return;
            }

            var target = targets[Random.Range(0, targets.Count)];
            npc.SetPathTarget(target);
            npc.SetDynamicTarget(target.gameObject);
            npc.BaseAiComp.LaunchCurrTargetBeh();
        }

        #endregion

        #region Stream viewers

        /// <summary>
        /// A random NPC without a name takes the viewer's name, unless the viewer has one already.
        /// </summary>
        public static void GiveName(string userName)
        {
            if (string.IsNullOrEmpty(userName) || GetTwitchUserNpc(userName) != null)
            {
                return;
            }

            var free = _npcList.Where(e => CanCarryTwitchName(e) && !e.HasTwitchUserName()).ToList();
            if (free.Count > 0)
            {
                free[Random.Range(0, free.Count)].EnableTwitchUserName(userName);
            }
        }

        /// <summary>
        /// Tells the server how many of the level's NPCs viewers can name.
        /// </summary>
        public static void SendMaxAvailableCharacterCountToNameIt()
        {
            App.Server.ServerRequest.SendMaxAvailableCharacterCount(_npcList.Count(CanCarryTwitchName));
        }

        /// <summary>
        /// The viewer's NPC walks to the object of that name.
        /// </summary>
        public static void MoveNpcTwitch(string userName, string target)
        {
            var npc = GetTwitchUserNpc(userName);
            var targetObj = GameObject.Find(target);
            if (npc == null || targetObj == null)
            {
                return;
            }

            npc.SetDynamicTarget(targetObj);
            BehaviourController.LoadAndRunTree(npc.BaseAiComp, BehaviourController.TreeBehE.MoveNpcTwitchBeh);
        }

        public static void TryFollowTwitchUserControllNpc(string userName)
        {
            RunTwitchUserTree(userName, BehaviourController.TreeBehE.TwitchFollowBeh);
        }

        public static void TryDanceTwitchUserControllNpc(string userName)
        {
            RunTwitchUserTree(userName, BehaviourController.TreeBehE.TwitchDanceBeh);
        }

        public static void TryKillTwitchUserControllNpc(string userName)
        {
            RunTwitchUserTree(userName, BehaviourController.TreeBehE.TwitchKillerBeh);
        }

        public static void TryKickTwitchUserControllNpc(string userName)
        {
            RunTwitchUserTree(userName, BehaviourController.TreeBehE.TwitchKick);
        }

        /// <summary>
        /// The viewer's NPC goes after another living NPC picked at random, kept as its chase
        /// target.
        /// </summary>
        public static void KillRandomTwitchUserControllNpc(string userName)
        {
            var killer = GetTwitchUserNpc(userName);
            if (killer == null || killer.BaseAiComp == null)
            {
                return;
            }

            var victims = _npcList.Where(e => e != killer && !e.StatusData.IsPlayer &&
                                              e.CompareToStatus(NpcStatusDataController.StatusE.CanBeKilled)).ToList();
            if (victims.Count == 0)
            {
                return;
            }

            killer.BaseAiComp.ChaseTargetCacheData.TargetNpc = victims[Random.Range(0, victims.Count)].npcId;
            BehaviourController.LoadAndRunTree(killer.BaseAiComp, BehaviourController.TreeBehE.KillRandomFromTwitch);
        }

        /// <summary>
        /// The viewer's NPC changes into the animation set named (AlternativeAnimation.AnimationTypeE,
        /// in any case); a set it lacks changes nothing.
        /// </summary>
        public static void TryChangeSkinTwitchUser(string userName, string skin)
        {
            var npc = GetTwitchUserNpc(userName);
            AlternativeAnimation.AnimationTypeE type;
            if (npc == null || npc.GetNpcBaseAlternativeAnimation() == null || !Enum.TryParse(skin, true, out type))
            {
                return;
            }

            npc.GetNpcBaseAlternativeAnimation().SwitchAnimationToType(type);
        }

        /// <summary>
        /// The living NPC that carries the viewer's name.
        /// </summary>
        private static NpcBase GetTwitchUserNpc(string userName)
        {
            return _npcList.FirstOrDefault(e => !e.StatusData.IsDead && e.IsInit() && e.HasTwitchUserName() &&
                                                e.GetTwitchUserName() == userName);
        }

        /// <summary>
        /// Living bystanders can carry a viewer's name; players, police and special NPCs cannot.
        /// </summary>
        private static bool CanCarryTwitchName(NpcBase npc)
        {
            return npc.IsInit() && !npc.StatusData.IsDead && !npc.StatusData.IsPlayer && !npc.StatusData.IsCop &&
                   !npc.StatusData.IsSpecial;
        }

        private static void RunTwitchUserTree(string userName, BehaviourController.TreeBehE tree)
        {
            var npc = GetTwitchUserNpc(userName);
            if (npc != null)
            {
                BehaviourController.LoadAndRunTree(npc.BaseAiComp, tree);
            }
        }

        #endregion
    }
}
