/*
 * Holds a vehicle spawner's inspector settings. On CreateNpcVehicle it packs them into an
 * NpcVehicleData, with this GameObject as the parent, and hands that to NpcVehicleController. The
 * waypoint and sub-type lists are passed as the same objects, not as copies.
 */
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.SceneObjects;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.Controllers.Npc
{
    public class SpawnerNpcVehicle : MonoBehaviour
    {
        public string Path = "PoliceCar";
        public float StaticZCoord = 0;
        public int Angle = 0;
        public bool DynamicZ = false;
        public NpcVehicleBaseAi.VehicleAiTypeE npcVehicleAiType;
        public List<NpcVehicleBaseAi.VehicleAiSubTypeE> npcVehicleAiSubType = new List<NpcVehicleBaseAi.VehicleAiSubTypeE>();

        public List<NpcVehicleWaypoint> VehicleWaypointList = new List<NpcVehicleWaypoint>();

        public void CreateNpcVehicle()
        {
            var npcVehicleData = new NpcVehicleData();
            npcVehicleData.VehicleWaypointList = VehicleWaypointList;
            npcVehicleData.DynamicZ = DynamicZ;
            npcVehicleData.Angle = Angle;
            npcVehicleData.StaticZCoord = StaticZCoord;
            npcVehicleData.NpcVehicleAiType = npcVehicleAiType;
            npcVehicleData.NpcVehicleAiSubTypeList = npcVehicleAiSubType;
            npcVehicleData.ObjPath = Path;
            npcVehicleData.Parent = gameObject;

            NpcVehicleController.Instance.CreateNpcVehicle(npcVehicleData);
        }

        /// <summary>
        /// Destructs each waypoint and then empties the list; this is the same list object that
        /// CreateNpcVehicle handed over.
        /// </summary>
        public void Destruct()
        {
            VehicleWaypointList.ForEach(e => e.Destruct());
            VehicleWaypointList.Clear();
        }
    }
}
