/*
 * Tracks named level zones and moves NPC crowds between them. Init finds the zone root, pushes it
 * to z -10, hides its children and has GetZones map each Areas member to the objects under the
 * child of the same name; later queries rebuild that map when it is empty. GetObjectArea and
 * InAreas test positions and NPC faces against those zone renderers' bounds, while NPC lists come
 * from NpcController and are narrowed by FilterNpc. AreaAction is the entry point for scripted
 * changes: it combines TargetController node locking, disabling and unlocking with the GoOutBeh or
 * GoInBeh behaviour trees. It then clears the one-shot clip-name and count filters set beforehand
 * through SetClipNamePart and SetMaxNpcCount.
 */
namespace Assets.Scripts.Controllers.Game
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using UnityEngine;

    using Core.GameObjectManager;

    using Assets.Scripts.Npc;
    using Npc;

    using SceneObjects;

    /// <summary>
    /// All members except OnDestract are static, so the zone map, mode flag and filter settings are
    /// shared across the program and persist until Destruct or OnDestract clears the map.
    /// </summary>
    public class AreaManager : MonoBehaviour
    {
        private static GameObject _host;
        /// <summary>
        /// Holds the areas last passed to SetCallInAreas, which both call-in methods call before
        /// moving NPCs; it stays null until then and is read back by GetCallInAreas.
        /// </summary>
        private static Areas[] _callInAreas;

        private static GOManager _instance = new GOManager();

        /// <summary>
        /// Maps each area to the objects under the host child named after it; an empty map means
        /// not yet loaded, which is why several queries call GetZones first.
        /// </summary>
        private static readonly Dictionary<Areas, List<GameObject>> areaZones = new Dictionary<Areas, List<GameObject>>();

        private static Dictionary<Areas, UObjDoorsAi> Passes = new Dictionary<Areas, UObjDoorsAi>();

        /// <summary>
        /// Trees run by LeaveArea and LockAreas to send NPCs out, and by the call-in methods to
        /// bring them in; because both are public and mutable, changing one redirects every later
        /// action.
        /// </summary>
        public static BehaviourController.TreeBehE GoOutBeh = BehaviourController.TreeBehE.GoOutRoomBeh;
        public static BehaviourController.TreeBehE GoInBeh = BehaviourController.TreeBehE.GoInRoomBeh;

        /// <summary>
        /// One-shot filters: clipNamePart is read by FilterNpc, and maxNpcCount is read by both
        /// filter methods. AreaAction resets both after every action, so they must be set right
        /// before the action they should affect.
        /// </summary>
        private static string clipNamePart;
        private static int maxNpcCount;
        /// <summary>
        /// Chooses the call-in mode: true sends one NPC per free target, false sends every eligible
        /// NPC; AreaAction sets it for each call-in action.
        /// </summary>
        public static bool isCorrectCount = false;

        public static GOManager Instance
        {
            get
            {
                return AreaManager._instance;
            }
        }

        /// <summary>
        /// Expects an object at AssetRoot/Level/Areas; the host stays active at z -10 while each
        /// child returned by GetAllChilds is deactivated, then the zone map is rebuilt.
        /// </summary>
        public static void Init()
        {
            _host = GameObject.Find("AssetRoot/Level/Areas");
            GOManager.SetZ(_host, -10);
            GOManager.SetActive(_host, true);

            GOManager.GetAllChilds(_host).ForEach(e => { GOManager.SetActive(e, false); });

            GetZones();
        }

        /// <summary>
        /// Children are looked up by area.ToString(), so an enum member name must equal its zone
        /// object's name; members without such a child are left out of the map.
        /// </summary>
        private static void GetZones()
        {
            // Loads the host when GetZones is reached before Init, for example from a query after
            // Destruct has cleared it.
            if (_host == null)
            {
                Init();
            }

            // Cleared first so a rebuild holds only zones found under the current host.
            areaZones.Clear();

            foreach (Areas area in Enum.GetValues(typeof(Areas)))
            {
                {
                    var child = GOManager.GetChildByName(_host, area.ToString());
                    if ((child != null)
                        && (!areaZones.ContainsKey(area)))
                    {

                        areaZones.Add(area, GOManager.GetAllChilds(child));
                    }
                }
            }
        }

        /// <summary>
        /// Matches by member name, not numeric value: Areas.Vegas_Pool gives "Vegas_Pool", which
        /// names a LockedAreasE member, so the result is true, while Areas.Vegas_Hall has no
        /// namesake and gives false.
        /// </summary>
        public static bool IsAreaLocked(Areas area)
        {
            foreach (LockedAreasE lockedArea in Enum.GetValues(typeof(LockedAreasE)))
            {
                if (area.ToString() == lockedArea.ToString())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A position that matches no zone yields All, which has no LockedAreasE counterpart, so it
        /// counts as open.
        /// </summary>
        public static bool IsObjectInClosedArea(Vector3 pos)
        {
            var areaThis = GetObjectArea(pos);
            return AreaManager.IsAreaLocked(areaThis);
        }

        /// <summary>
        /// Returns the first key whose zone renderer bounds hold the point, in the dictionary's
        /// enumeration order when zones overlap; every zone object needs a Renderer, because a null
        /// GetComponent result would throw on bounds.
        /// </summary>
        public static Areas GetObjectArea(Vector3 position)
        {
            if (areaZones.Keys.Count == 0)
            {
                GetZones();
            }

            var res = areaZones.Keys.FirstOrDefault(
                areas => areaZones[areas].Any(o => o.transform.GetComponent<Renderer>().bounds.Contains(position)));

            // FirstOrDefault yields All (0) when no zone contains the point. The retry uses a 1 by
            // 1 by 500 box centred on the point, spanning 250 units above and below its z, so it
            // still meets a zone at a different depth, such as one under the host at z -10. If
            // that also fails, All is returned.
            if (res == 0)
            {
                Bounds bound = new Bounds(position, new Vector3(1, 1, 500));
                res = areaZones.Keys.FirstOrDefault(
                    areas => areaZones[areas].Any(o => o.transform.GetComponent<Renderer>().bounds.Intersects(bound)));
            }

            return res;
        }

        /// <summary>
        /// True when the renderer bounds of the NPC's Face overlap any zone object of any listed
        /// area; each listed area must be in the map, because the dictionary indexer throws on a
        /// missing key.
        /// </summary>
        public static bool InAreas(NpcBase npc, params Areas[] areas)
        {
            if (areaZones.Keys.Count == 0)
            {
                GetZones();
            }

            return
                areas.Where(area => areaZones[area].Any(o => o.transform.GetComponent<Renderer>().bounds.Intersects((npc.Face.transform).GetComponent<Renderer>().bounds))).Any();
        }

        /// <summary>
        /// Counts an NPC when GetArea reports a listed area and also when its current target lies
        /// in one, so NPCs still walking toward an area are included; GetNpcsInDirectTargetAreas
        /// applies only the first test.
        /// </summary>
        public static List<NpcBase> GetNpcsInAreas(params Areas[] areas)
        {
            if (areaZones.Keys.Count == 0)
            {
                GetZones();
            }

            return NpcController.GetNpcList().Where(npc => areas.Contains(npc.GetArea()) || (npc.GetCurrentTarget() != null && areas.Contains(npc.GetCurrentTarget().Location))).ToList();
        }

        public static List<NpcBase> GetNpcsInDirectTargetAreas(params Areas[] areas)
        {
            if (areaZones.Keys.Count == 0)
            {
                GetZones();
            }

            return NpcController.GetNpcList().Where(npc => areas.Contains(npc.GetArea())).ToList();
        }

        private static void GetPasses()
        {
            GameObject root = GameObject.Find("AssetRoot");
            GameObject level = GOManager.GetChildByName(root, "Level");
            GameObject UObjContainer = GOManager.GetChildByName(level, "UObjectsContainer");
            GameObject dynContainer = GOManager.GetChildByName(UObjContainer, "DynamicZ");
            List<GameObject> doors = GOManager.GetAllChilds(dynContainer);

            foreach (GameObject door in doors)
            {
                UObjDoorsAi comp = door.GetComponent<UObjDoorsAi>();

                if ((comp != null)
                    && (!String.IsNullOrEmpty(comp.Tag)))
                {
                    var areaThis = (Areas)Enum.Parse(typeof(Areas), comp.Tag);
                    if (!Passes.ContainsKey(areaThis))
                    {
                        Passes.Add(areaThis, comp);
                    }
                }
            }
        }

        private static void LockPass(bool act = true, params Areas[] areas)
        {
        }

        public static void SetCallInAreas(params Areas[] area)
        {
            _callInAreas = area;
        }

        public static Areas[] GetCallInAreas()
        {
            return _callInAreas;
        }

        /// <summary>
        /// Dispatches a scripted area change; every cast-out case sends NPCs out through LeaveArea,
        /// and the variants add TargetController node changes before or after it.
        /// </summary>
        public static void AreaAction(AreaActions act, params Areas[] areas)
        {
            // Reads areas[0], so at least one area must be passed or the call throws
            // IndexOutOfRangeException.
            Debug.Log("AreaAction " + act + " " + areas[0]);

            switch (act)
            {
                case AreaActions.CastOut:
                    LeaveArea(false, areas);
                    break;
                case AreaActions.CastOutAndNoTargetIn:
                    TargetController.LockAreaNodes(areas);
                    LeaveArea(false, areas);
                    break;
                case AreaActions.CastOutAndDisableArea:
                    TargetController.LockAreaNodes(areas);
                    LeaveArea(false, areas);
                    TargetController.DisableAreaNodes(areas);
                    LockPass(true, areas);
                    break;
                case AreaActions.CastOutWithoutPlayer:
                    LeaveArea(true, areas);
                    break;
                case AreaActions.CastOutAndMaskedArea:
                    LeaveArea(false, areas);
                    TargetController.MaskedAreaNodes(areas);
                    break;
                case AreaActions.CallIn:
                    isCorrectCount = true;
                    CallInArea(areas);
                    break;
                case AreaActions.CallInSurvGuard:
                    isCorrectCount = true;
                    CallInAreaSurvGuard(areas);
                    break;
                case AreaActions.CallAllIn:
                    // In this mode every eligible NPC outside the areas is sent in, after the
                    // areas are unlocked and their disabled nodes re-enabled.
                    isCorrectCount = false;
                    UnlockAreas( true ,areas);
                    //enable blocked first
                    CallInArea(areas);
                    break;
                case AreaActions.CallAllInAndLock:
                    isCorrectCount = false;
                    // Locks every other area, All included, and sends their NPCs out before
                    // unlocking and calling into the chosen ones; for example,
                    // AreaAction(CallAllInAndLock, Roof_Bar) locks every member except Roof_Bar.
                    LockAreas(AreasExpect(areas));
                    UnlockAreas(true, areas);
                    //enable blocked first
                    CallInArea(areas);
                    break;
                case AreaActions.Unlock:
                    UnlockAreas(false, areas);
                    break;
                case AreaActions.UnlockDisabled:
                    UnlockAreas(true, areas);
                    break;
            }

            // Resets the one-shot filters so a clip-name or count limit set for this action does
            // not carry over into the next.
            SetClipNamePart(null);
            SetMaxNpcCount(0);
        }

        /// <summary>
        /// Keeps, in list order, NPCs that are not cops, creatures, static, drunk-sleeping, dead,
        /// special, the player or calling cops, and whose ClipNameStartsWith(clipNamePart) check
        /// passes.
        /// </summary>
        private static List<NpcBase> FilterNpc(List<NpcBase> list, bool noPlayer = false)
        {
            var res = new List<NpcBase>();
            var filteredList = new List<NpcBase>();

            if (noPlayer)
            {
                filteredList = list.Where(e => !e.StatusData.IsCop).Where(r => !r.StatusData.IsCreature).Where(q => !q.StatusData.IsStatic)
                    .Where(q => !q.StatusData.IsDrunkSleep).Where(d => !d.StatusData.IsDead).Where(c => !c.StatusData.IsSpecial).Where(a => !a.StatusData.IsCallingCops)
                    .Where(s => s.ClipNameStartsWith(clipNamePart)).Where(t => !t.StatusData.IsPlayer).ToList();
            }
            else
            {
                filteredList = list.Where(e => !e.StatusData.IsCop).Where(r => !r.StatusData.IsCreature).Where(d => !d.StatusData.IsDead)
                    .Where(q => !q.StatusData.IsDrunkSleep).Where(c => !c.StatusData.IsSpecial).Where(t => !t.StatusData.IsPlayer).Where(a => !a.StatusData.IsCallingCops)
                    .Where(s => s.ClipNameStartsWith(clipNamePart)).Where(q => !q.StatusData.IsStatic).ToList();
            }

            int count = 0;
            // A positive maxNpcCount keeps only the first entries: 5 filtered NPCs with
            // maxNpcCount 3 give the first 3. A count of zero or below returns the whole filtered
            // list.
            if (maxNpcCount > 0)
            {
                foreach (NpcBase npc in filteredList)
                {
                    if (count < maxNpcCount)
                    {
                        res.Add(npc);
                        count++;
                    }
                }
            }
            else
            {
                res = filteredList;
            }
            return res;
        }

        /// <summary>
        /// Unlike FilterNpc, this excludes only dead NPCs and matches the name anywhere in the clip
        /// name, case-sensitively, under the same maxNpcCount cap; callers outside AreaAction see
        /// whatever cap was last set.
        /// </summary>
        public static List<NpcBase> FilterNpcByName(List<NpcBase> list, string name)
        {
            var res = new List<NpcBase>();
            var filteredList = new List<NpcBase>();

            filteredList =
                list.Where(e => e.GetNpcCompsData().Clip.name.Contains(name))
                  .Where(e => !e.StatusData.IsDead).ToList();

            int count = 0;
            if (maxNpcCount > 0)
            {
                foreach (NpcBase npc in filteredList)
                {
                    if (count < maxNpcCount)
                    {
                        res.Add(npc);
                        count++;
                    }
                }
            }
            else
            {
                res = filteredList;
            }
            return res;
        }

        /// <summary>
        /// Returns every Areas value not listed, including All unless All is passed; for example,
        /// passing Roof_Bar returns all other members.
        /// </summary>
        private static Areas[] AreasExpect(params Areas[] areas)
        {
            Areas[] resAreas = (Areas[])Enum.GetValues(typeof(Areas));

            return resAreas.Except(areas).ToArray();
        }

        /// <summary>
        /// Sends each filtered NPC from GetNpcsInAreas, including those only heading into the
        /// areas, on the GoOutBeh tree.
        /// </summary>
        private static void LeaveArea(bool noPlayer = false, params Areas[] areas)
        {
            List<NpcBase> npcs = FilterNpc(GetNpcsInAreas(areas), noPlayer);
            if (npcs.Count != 0)
            {
                npcs.ForEach(e => BehaviourController.LoadAndRunTree(e.BaseAiComp, GoOutBeh));
            }
        }

        /// <summary>
        /// Locks the area nodes before collecting NPCs and uses FilterNpc's default noPlayer
        /// setting; CallAllInAndLock calls it for every area outside its targets.
        /// </summary>
        public static void LockAreas(params Areas[] areas)
        {
            TargetController.LockAreaNodes(areas);

            List<NpcBase> npcs = FilterNpc(GetNpcsInAreas(areas));
            if (npcs.Count != 0)
            {
                npcs.ForEach(e => BehaviourController.LoadAndRunTree(e.BaseAiComp, GoOutBeh));
            }
        }

        /// <summary>
        /// Records the areas for GetCallInAreas before moving anyone; in both modes, NPCs already
        /// inside a target area are skipped.
        /// </summary>
        private static void CallInArea(params Areas[] areas)
        {
            SetCallInAreas(areas);

            if (!isCorrectCount)
            {
                List<NpcBase> npcs =
                    FilterNpc(NpcController.GetNpcList(), true)
                        .Where(e => !areas.Contains(e.GetArea()))
                        .ToList();

                npcs.ForEach(e => BehaviourController.LoadAndRunTree(e.BaseAiComp, GoInBeh));
            }
            else
            {
                // freeTargets is a deferred query, so each Count call and ToList re-runs it
                // against GetUnbusyTargetsList.
                var npcs = FilterNpc(NpcController.GetNpcList(), !isCorrectCount).Where(e => !areas.Contains(e.GetArea())).ToList();
                var freeTargets = TargetController.GetUnbusyTargetsList().Where(e => areas.Contains(e.Location));

                Debug.Log("CallInArea " + npcs.Count + " " + freeTargets.Count());
                if (npcs.Count > 0 && freeTargets.Count() > 0)
                {
                    // One random NPC is picked per free target, and picks can repeat: 4 free
                    // targets and 10 NPCs issue 4 GoInBeh starts on 1 to 4 distinct NPCs, since
                    // Random.Range(0, 10) returns an index from 0 to 9.
                    freeTargets.ToList().ForEach(e => BehaviourController.LoadAndRunTree(npcs[UnityEngine.Random.Range(0, npcs.Count)].BaseAiComp, GoInBeh));
                }
            }
        }

        /// <summary>
        /// Follows CallInArea, but in the counted mode it takes NPCs whose clip name contains
        /// SurvGuard through FilterNpcByName, so FilterNpc's cop, player and other exclusions do
        /// not apply.
        /// </summary>
        private static void CallInAreaSurvGuard(params Areas[] areas)
        {
            SetCallInAreas(areas);

            if (!isCorrectCount)
            {
                List<NpcBase> npcs =
                    FilterNpc(NpcController.GetNpcList(), true)
                        .Where(e => !areas.Contains(e.GetArea()))
                        .ToList();

                npcs.ForEach(e => BehaviourController.LoadAndRunTree(e.BaseAiComp, GoInBeh));
            }
            else
            {
                var npcs = FilterNpcByName(NpcController.GetNpcList(), "SurvGuard").Where(e => !areas.Contains(e.GetArea())).ToList();
                var freeTargets = TargetController.GetUnbusyTargetsList().Where(e => areas.Contains(e.Location));

                Debug.Log("CallInAreaSurvGuard " + npcs.Count + " " + freeTargets.Count());
                if (npcs.Count > 0 && freeTargets.Count() > 0)
                {
                    freeTargets.ToList().ForEach(e => BehaviourController.LoadAndRunTree(npcs[UnityEngine.Random.Range(0, npcs.Count)].BaseAiComp, GoInBeh));
                }
            }
        }

        /// <summary>
        /// When the first area is All, the set becomes every Areas value and the rest of the array
        /// is ignored. Nodes are always unlocked, disabled ones are re-enabled only when
        /// enableDisabled is true, and NeedRescanAstar is called last, after both node changes.
        /// </summary>
        public static void UnlockAreas(bool enableDisabled, params Areas[] areas)
        {
            if (areas[0] == Areas.All)
            {
                areas = (Areas[])Enum.GetValues(typeof(Areas));
            }

            LockPass(false, areas);
            TargetController.UnlockAreaNodes(areas);

            if (enableDisabled)
            {
                TargetController.EnableAreaNodes(areas);
            }

            TargetController.NeedRescanAstar();
        }

        public void OnDestract()
        {
            areaZones.Clear();
            _host = null;
        }

        /// <summary>
        /// Clears the zone map and host so the next query or Init reloads them from the current
        /// scene; filters, call-in areas and the behaviour fields are left unchanged.
        /// </summary>
        internal static void Destruct()
        {
            areaZones.Clear();
            _host = null;
        }

        public static void SetClipNamePart(string namePart)
        {
            clipNamePart = namePart;
        }

        public static void SetMaxNpcCount(int count)
        {
            maxNpcCount = count;
        }

        /// <summary>
        /// Water is decided by these three fixed values and does not consult LockedAreasE.
        /// </summary>
        public static bool IsWater(Areas areaThis)
        {
            return areaThis == Areas.Roof_Pool || areaThis == Areas.Sawmill_Water || areaThis == Areas.Vegas_Pool;
        }

        public enum AreaActions
        {
            CastOut,
            CastOutAndNoTargetIn,
            CastOutAndDisableArea,
            CastOutAndMaskedArea,
            CastOutWithoutPlayer,
            CallIn,
            CallAllIn,
            CallAllInAndLock,
            Unlock,
            UnlockDisabled,
            CallInSurvGuard
        }

        /// <summary>
        /// Member names double as zone object names in GetZones and as the names compared in
        /// IsAreaLocked, so renaming a member changes both lookups; All (0) is also what
        /// GetObjectArea returns when nothing matches.
        /// </summary>
        public enum Areas
        {
            All = 0,

            House_Bedroom = 1, 
            House_GamerRoom = 2,
            House_RightRoom = 3,
            House_Toilet = 4,
            House_Bath = 5,
            House_Balcony = 6,
            House_Kitchen = 7,
            House_LeftRoom = 8,
            House_Hall = 9,
            House_Outdoor = 10,
            House_Dancefloor = 11,

            Roof_Pool = 20,
            Roof_LeftStage = 21,
            Roof_RightStage = 22,
            Roof_Banquet = 23,
            Roof_Helicopter = 24,
            Roof_FrontWall = 25,
            Roof_Bar = 26,
            Roof_PoolBorder = 27,
            Roof_Dancefloor = 28,

            Rancho_Hall = 30,
            Rancho_RightRoom = 31,
            Rancho_LittleRoom = 32,
            Rancho_Garage = 33,
            Rancho_GarageYard = 34,
            Rancho_Stable = 35,
            Rancho_StableYard = 36,
            Rancho_Yard = 37,
            Rancho_Road = 38,
            Rancho_Bike = 39,

            Sawmill_Camping = 40,
            Sawmill_Beach = 41,
            Sawmill_ScrapYard = 42,
            Sawmill_Sawmill = 43,
            Sawmill_DanceArea = 44,
            Sawmill_Water = 45,
            Sawmill_Scene = 46,

            Vegas_Hall = 51,
            Vegas_LeftRoom = 52,
            Vegas_RightRoom = 53,
            Vegas_Kitchen = 54,
            Vegas_Corridor = 55,
            Vegas_Pool = 56,
            Vegas_Scene = 57,
            Vegas_Repository = 58,
            Vegas_Outdoor = 59,

            Yacht_DeckHouse = 60,
            Yacht_Deck = 61,
            Yacht_LeftBort = 62,
            Yacht_RightBort = 63,
            Yacht_Stern = 64,
            Yacht_Tailgate = 65,

            Miami_Scene = 70,
            Miami_Road = 71,
            Miami_RightwardsBeach = 72,
            Miami_LeftwardsBeach = 73,
            Miami_DanceZone = 74,

            Halloween_Bath = 80,
            Halloween_Toilet = 81,
            Halloween_Operating = 82,
            Halloween_Library = 83,
            Halloween_Bedroom = 84,
            Halloween_TortureRoom = 85,
            Halloween_Outside = 86,
            Halloween_Hall = 87,
            Halloween_FuneralRoom = 88,
            Halloween_Kitchen = 89,

            Metro_Stop = 90,
            Metro_DjArea = 91,
            Metro_Banquet = 92,
            Metro_MainCorridor = 93,
            Metro_ExitCorridor = 94,
            Metro_Corridor = 95,
            Metro_Escalator = 96,

            Tutorial_Main = 100,

            Bus_Bus = 110,
            Bus_Outside = 120,

            Campus_Hall = 130,
            Campus_LeftToilet = 131,
            Campus_RightToilet = 132,
            Campus_LeftCorridor = 133,
            Campus_RightCorridor = 134,
            Campus_GuitaristRoom = 135,
            Campus_SportRoom = 136,
            Campus_DirtyRoom = 137,
            Campus_GreyRoom = 138,
            Campus_PinkRoom = 139,
            Campus_SimpleRoom = 140,
            Campus_Outside = 141,

            CyberPunk_Stop = 150,
            CyberPunk_DjArea = 151,
            CyberPunk_Banquet = 152,
            CyberPunk_MainCorridor = 153,
            CyberPunk_Corridor = 154,
            CyberPunk_Railway = 155,

            Getto_Roof = 160,
            Getto_Outdoor = 161,
            Getto_Parking = 162,
            Getto_BackYard = 163,
            Getto_BackYard1 = 164,

            Police_Outdoor = 165,
            Police_Hall = 166,
            Police_Cell = 167,
            Police_Parking = 168,
            Police_TopRoom1 = 169,
            Police_TopRoom2 = 170,
            Police_TopRoom3 = 171,
            Police_ConferenceRoom = 172,
            Police_Room1 = 173,
            Police_Room2 = 174,
            Police_Room3 = 175,
            Police_Room4 = 176,
            Police_Room5 = 177,
            Police_Room6 = 178,
            Police_Room7 = 179,
            Police_Room8 = 180,

            Sky_FirstFloor_Room1 = 181,
            Sky_FirstFloor_Outside = 182,
            Sky_FirstFloor_Hall = 183,
            Sky_Roof = 184,
            Sky_SecondFloor = 185,




        }

        /// <summary>
        /// IsAreaLocked compares only member names with Areas, so the numeric values here are not
        /// read by it.
        /// </summary>
        public enum LockedAreasE
        {
            Sawmill_Water = Areas.Sawmill_Water,
            Roof_Pool = 1,
            Vegas_Pool = Areas.Vegas_Pool,
            Getto_Roof = Areas.Getto_Roof,
            Police_Cell = Areas.Police_Cell,
            Sky_FirstFloor_Room1 = Areas.Sky_FirstFloor_Room1,
            Halloween_Operating = Areas.Halloween_Operating
        }

        /// <summary>
        /// Each value equals its Areas counterpart, so casting between the two enums keeps the same
        /// area.
        /// </summary>
        public enum OutdoorsAreasE
        {
            House_Outdoor = Areas.House_Outdoor,
            Rancho_GarageYard = Areas.Rancho_GarageYard,
            Rancho_StableYard = Areas.Rancho_StableYard,
            Rancho_Yard = Areas.Rancho_Yard,
            Rancho_Road = Areas.Rancho_Road,
            Getto_Outdoor = Areas.Getto_Outdoor,
            Getto_Parking = Areas.Getto_Parking,
            Getto_BackYard = Areas.Getto_BackYard,
            Getto_BackYard1 = Areas.Getto_BackYard1,
            Police_Outdoor = Areas.Police_Outdoor,
            Sky_FirstFloor_Outside = Areas.Sky_FirstFloor_Outside,
            Halloween_Outside = Areas.Halloween_Outside
        }

    }
}
