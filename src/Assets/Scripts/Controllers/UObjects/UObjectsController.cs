using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.Objects;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Item;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using UnityEngine;

namespace Assets.Scripts.Controllers.UObjects
{
    /// <summary>
    /// The registry of the level's scene objects: the ones placed under
    /// AssetRoot/Level/UObjectsContainer (children DynamicZ and StaticZ) and the ones created while
    /// playing. Each frame it marks which players are within each object's ActivationRadius, and it
    /// uses the objects in a player's reach.
    /// </summary>
    public class UObjectsController
    {
        private const string U_OBJECTS_PATH = "UObjects/";
        private const string BODY_TRAP_SIGN = "UObjTrashSign";

        private static readonly List<UObjectBase> UObjList = new List<UObjectBase>();
        private static readonly List<UObjectBase> TeleportsToLockList = new List<UObjectBase>();
        private static GameObject _dynamicContainer;
        private static GameObject _staticContainer;

        /// <summary>
        /// Called by the level start after FrameCreator.Init: forgets the objects of the level
        /// before and initialises every object placed in the level.
        /// </summary>
        public static void Init()
        {
            UObjList.Clear();
            TeleportsToLockList.Clear();

            var level = GOManager.GetChildByName(GameObject.Find("AssetRoot"), "Level");
            var container = GOManager.GetChildByName(level, "UObjectsContainer");
            _dynamicContainer = GOManager.GetChildByName(container, "DynamicZ");
            _staticContainer = GOManager.GetChildByName(container, "StaticZ");

            if (container != null)
            {
                foreach (var uObj in container.GetComponentsInChildren<UObjectBase>())
                {
                    uObj.Init(uObj.gameObject);
                    uObj.GetUObjAdditionalParams();
                    UObjList.Add(uObj);
                }
            }

            FrameCreator.AddNormal(UpdatePlayersInRange);
        }

        public static GameObject GetDynamicContainer()
        {
            return _dynamicContainer;
        }

        public static GameObject GetStaticContainer()
        {
            return _staticContainer;
        }

        /// <summary>
        /// Loads Resources/UObjects/objPath as an object of aiType at pos. The prefab's own
        /// UObjectBase component is used, else the class for aiType is added. A non-empty name
        /// renames the clip. Null when there is no such prefab.
        /// </summary>
        public static UObjectBase CreateUObj(Vector3 pos, NpcBase npc, string objPath, UObjectBase.ObjectAiTypeE aiType,
            ItemTemplate.ItemTidE requiredItem, ItemTemplate.ItemTidE spawnedItem, ItemTemplate itemData,
            bool dynamicZ, float staticZ, ObjectLayout layout, string name)
        {
            var clip = GOManager.LoadFromResources(U_OBJECTS_PATH + objPath);
            if (clip == null)
            {
                return null;
            }

            if (!string.IsNullOrEmpty(name))
            {
                clip.name = name;
            }

            clip.transform.position = pos;

            var uObj = clip.GetComponent<UObjectBase>();
            if (uObj == null)
            {
                uObj = (UObjectBase)clip.AddComponent(GetUObjClass(aiType));
            }

            uObj.aiType = aiType;
            uObj.DynamicZ = dynamicZ;
            uObj.Init(clip);
            uObj.GetUObjAdditionalParams();
            uObj.SetRequiredItem(requiredItem);
            uObj.SetSpawnedItem(spawnedItem, itemData);
            uObj.UpdateZCoord(dynamicZ, staticZ, layout);

            UObjList.Add(uObj);
            return uObj;
        }

        public static void DestructUObject(UObjectBase uObj)
        {
            if (uObj == null)
            {
                return;
            }

            UObjList.Remove(uObj);
            TeleportsToLockList.Remove(uObj);
            uObj.Destruct();
        }

        /// <summary>
        /// The first object of that type, or null.
        /// </summary>
        public static UObjectBase GetUObjFromListByType(UObjectBase.ObjectAiTypeE aiType)
        {
            return GetLiveList().FirstOrDefault(e => e.aiType == aiType);
        }

        /// <summary>
        /// Every object of that type.
        /// </summary>
        public static List<UObjectBase> GetUObjListFromListByType(UObjectBase.ObjectAiTypeE aiType)
        {
            return GetLiveList().Where(e => e.aiType == aiType).ToList();
        }

        /// <summary>
        /// The teleports still to lock, in the order they were added: the list itself, so a caller
        /// that locks one removes it here.
        /// </summary>
        public static List<UObjectBase> GetTeleportsToLockList()
        {
            return TeleportsToLockList;
        }

        public static void AddTeleportToLockList(UObjectBase uObj)
        {
            if (!TeleportsToLockList.Contains(uObj))
            {
                TeleportsToLockList.Add(uObj);
            }
        }

        /// <summary>
        /// An object that now stands in the way: the path graph is scanned again, so the nodes it
        /// covers are no longer walked through.
        /// </summary>
        public static void LockBlockedNodes(UObjectBase uObj)
        {
            TargetController.NeedRescanAstar();
        }

        /// <summary>
        /// Uses every usable object in the NPC's reach, body traps aside; an object that requires
        /// a body is used only while the NPC carries one. Returns how many were used.
        /// </summary>
        public static int UseAllInRange(NpcBase npc)
        {
            var used = 0;
            foreach (var uObj in GetLiveList())
            {
                if (uObj.IsTrigger || IsBodyTrap(uObj) || !IsInRange(uObj, npc) || !uObj.CanBeUsed() || !uObj.RequiredItemStatus())
                {
                    continue;
                }

                if (uObj.RequireBodyToUse && npc.StatusData.CarriedBody == null)
                {
                    continue;
                }

                uObj.Use(npc);
                used++;
            }

            return used;
        }

        /// <summary>
        /// Hides the body the NPC carries in the nearest usable body trap in its reach; the trap is
        /// used once the body is put in. Returns 1 when a trap takes the body, else 0.
        /// </summary>
        public static int UseAllKillAndHideBodyInRange(NpcBase npc)
        {
            if (npc.StatusData.CarriedBody == null)
            {
                return 0;
            }

            var trap = GetLiveList()
                .Where(e => IsBodyTrap(e) && IsInRange(e, npc) && e.CanBeUsed() && e.RequiredItemStatus())
                .OrderBy(e => Vector2.Distance(e.GetRaycastPosition(), npc.GetReyCastPosition()))
                .FirstOrDefault();
            if (trap == null)
            {
                return 0;
            }

            npc.BaseAiComp.LieDownBodyAndHide(() => trap.Use(npc));
            return 1;
        }

        /// <summary>
        /// While a body is carried the body traps show their sign, so the player sees where it can
        /// go.
        /// </summary>
        public static void ShowHideBodyTraps(bool state)
        {
            foreach (var uObj in GetLiveList().Where(IsBodyTrap))
            {
                if (state)
                {
                    uObj.ShowForcedUObjTypeAnimation(BODY_TRAP_SIGN);
                }
                else
                {
                    uObj.HideForcedUObjTypeAnimation();
                    uObj.HideUObjTypeSign();
                }
            }
        }

        public static void ShowAllTypeSign()
        {
            GetLiveList().ForEach(e => e.ShowUObjTypeSign());
        }

        public static void HideAllTypeSign()
        {
            GetLiveList().ForEach(e => e.HideUObjTypeSign());
        }

        private static void UpdatePlayersInRange()
        {
            var players = NpcController.GetAllPlayersList();
            foreach (var uObj in GetLiveList())
            {
                for (var i = 0; i < uObj.IsPlayerInRangeId.Length; i++)
                {
                    uObj.IsPlayerInRangeId[i] = false;
                }

                // Player ids count from 1.
                foreach (var player in players)
                {
                    var index = player.PlayerId - 1;
                    if (index >= 0 && index < uObj.IsPlayerInRangeId.Length && !player.StatusData.IsDead && IsInRange(uObj, player))
                    {
                        uObj.IsPlayerInRangeId[index] = true;
                    }
                }

                uObj.IsPlayerInRange = uObj.IsPlayerInRangeId.Any(e => e);
            }
        }

        private static bool IsInRange(UObjectBase uObj, NpcBase npc)
        {
            return Vector2.Distance(uObj.GetRaycastPosition(), npc.GetReyCastPosition()) <= uObj.ActivationRadius;
        }

        /// <summary>
        /// Objects that take a carried body: hiding places, fall traps and any object that requires
        /// a body.
        /// </summary>
        private static bool IsBodyTrap(UObjectBase uObj)
        {
            return uObj.RequireBodyToUse
                || uObj.aiType == UObjectBase.ObjectAiTypeE.HideBody
                || uObj.aiType == UObjectBase.ObjectAiTypeE.KillAndHideBodyAfterFall;
        }

        /// <summary>
        /// Objects destroyed with their clip, or whose clip is gone, drop out of the registry.
        /// </summary>
        private static List<UObjectBase> GetLiveList()
        {
            UObjList.RemoveAll(e => e == null || e.Clip == null);
            return UObjList.ToList();
        }

        private static System.Type GetUObjClass(UObjectBase.ObjectAiTypeE aiType)
        {
            switch (aiType)
            {
                case UObjectBase.ObjectAiTypeE.DoorsNormal:
                    return typeof(UObjDoorsAi);
                case UObjectBase.ObjectAiTypeE.BlockTable:
                    return typeof(UobjBlockTable);
                case UObjectBase.ObjectAiTypeE.HighscrapperRoofLift:
                    return typeof(UObjHighScrapperRoofLift);
                case UObjectBase.ObjectAiTypeE.Conveyer:
                    return typeof(UObjConveyerAi);
                case UObjectBase.ObjectAiTypeE.ItemSpawner:
                case UObjectBase.ObjectAiTypeE.DroppedItem:
                    return typeof(UObjItemSpawnerAi);
                default:
                    return typeof(UObjectBase);
            }
        }
    }
}
