using System;
using System.Collections.Generic;
using Assets.Scripts.SceneObjects;
using UnityEngine;

//-----------------------------------------------------------------------
/// <summary>
/// Some data realted to vehicles
/// </summary>
public class NpcVehicleData
{
	//Link to the parent
	public GameObject Parent = null;

	//Link to the current vehicle waypoint
	public NpcVehicleWaypoint CurrnetWayPoint = null;

	//If true, Z coordinate is recountin in the update
	public bool DynamicZ;

	//If Z recounting off  - we use this value
	public float StaticZCoord;

	//Path to the vehicle prof ( lages then 0 )
	public string ObjPath;

	//Start angle for waypoint
	public int Angle = 0;
	
	//Type of the vehicle ai ( See Enum )
	public NpcVehicleBaseAi.VehicleAiTypeE NpcVehicleAiType;
	
	//Sub type - lookt the description of behavior
	public List<NpcVehicleBaseAi.VehicleAiSubTypeE> NpcVehicleAiSubTypeList = new List<NpcVehicleBaseAi.VehicleAiSubTypeE>();
	
	//All available waypoints
	public List<NpcVehicleWaypoint> VehicleWaypointList = new List<NpcVehicleWaypoint>();
}
