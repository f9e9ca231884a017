using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using UnityEngine;

namespace Assets.Scripts.Controllers.UObjects
{
    /// <summary>
    /// Keeps the level's vehicles (one per vehicle spawner, loaded from Resources/Vehicles/) and
    /// calls them in: a call takes the first waiting vehicle that serves the sub type and has a free
    /// waypoint.
    /// </summary>
    public class NpcVehicleController
    {
        private static readonly NpcVehicleController _instance = new NpcVehicleController();
        public static NpcVehicleController Instance { get { return _instance; } }

        private const string VEHICLES_PATH = "Vehicles/";

        private readonly List<NpcVehicleBaseAi> _vehicleList = new List<NpcVehicleBaseAi>();

        /// <summary>
        /// The vehicle waits out of sight under the spawner (data.Parent); an OnStart vehicle drives
        /// in at once, as its first sub type, with every crew spawner.
        /// </summary>
        public void CreateNpcVehicle(NpcVehicleData data)
        {
            var clip = GOManager.LoadFromResources(VEHICLES_PATH + data.ObjPath);
            if (clip == null)
            {
                return;
            }

            GOManager.SetParent(data.Parent, clip);

            var vehicle = clip.GetComponent<NpcVehicleBaseAi>();
            if (vehicle == null)
            {
                vehicle = clip.AddComponent<NpcVehicleBaseAi>();
            }

            vehicle.Init(data);
            // Vehicles of a level loaded before are destroyed with it.
            _vehicleList.RemoveAll(e => e == null);
            _vehicleList.Add(vehicle);

            // It leaves once its crew is gone, as a called vehicle does, and can then be called again.
            if (data.NpcVehicleAiType == NpcVehicleBaseAi.VehicleAiTypeE.OnStart && data.NpcVehicleAiSubTypeList.Count > 0
                && DriveIn(vehicle, data.NpcVehicleAiSubTypeList[0], null, string.Empty, null))
            {
                vehicle.SetDriveOutCondition(NpcVehicleBaseAi.DriveOutConditionE.OnAllSpawnedNpcNull, 0);
            }
        }

        /// <summary>
        /// The crew are the vehicle spawner's NPC spawners of the given types, only those named
        /// spawnerName unless it is empty. Null when no vehicle can come.
        /// </summary>
        public NpcVehicleBaseAi DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE subType, List<NpcAiController.NpcAiTypeE> spawners, string spawnerName)
        {
            return DriveInFirstFree(subType, spawners, spawnerName, null);
        }

        /// <summary>
        /// As DriveInNpcVehicleSub, preferring the waypoint whose object or ArrivalPoint is named
        /// targetName.
        /// </summary>
        public NpcVehicleBaseAi DriveInNpcVehicleSubTarget(NpcVehicleBaseAi.VehicleAiSubTypeE subType, List<NpcAiController.NpcAiTypeE> spawners, string targetName)
        {
            return DriveInFirstFree(subType, spawners, string.Empty, targetName);
        }

        public bool CheckIfPoliceIsOnTheWay()
        {
            return _vehicleList.Any(e => e != null && e.IsOnTheWay(NpcVehicleBaseAi.VehicleAiSubTypeE.Police));
        }

        private NpcVehicleBaseAi DriveInFirstFree(NpcVehicleBaseAi.VehicleAiSubTypeE subType, List<NpcAiController.NpcAiTypeE> spawners, string spawnerName, string targetName)
        {
            _vehicleList.RemoveAll(e => e == null);
            foreach (var vehicle in _vehicleList.Where(e => e.IsWaiting && e.HasSubType(subType)))
            {
                if (DriveIn(vehicle, subType, spawners, spawnerName, targetName))
                {
                    return vehicle;
                }
            }

            Debug.Log("No vehicle can drive in as " + subType);
            return null;
        }

        private bool DriveIn(NpcVehicleBaseAi vehicle, NpcVehicleBaseAi.VehicleAiSubTypeE subType, List<NpcAiController.NpcAiTypeE> spawners, string spawnerName, string targetName)
        {
            var waypoint = vehicle.GetFreeWaypoint(targetName);
            if (waypoint == null)
            {
                return false;
            }

            vehicle.DriveIn(waypoint, subType, spawners, spawnerName);
            return true;
        }
    }
}
