using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------------------
/// <summary>
/// Vehicle waypoints
/// </summary>
public class NpcVehicleWaypoint : MonoBehaviour
{
	//Start vertex
	public GameObject StartPoint = null;

	//Final vertex
	public GameObject ArrivalPoint = null;

	//Vertex for leaving
	public GameObject LeavePoint = null;

	//Conroll vertex
	public List<GameObject> AdditionalWayPoints = new List<GameObject>();

	//Zombie jerk bug coorection flag 
	public bool FlipVehicle = true;

	//True if vehicle on the waypoint
	public bool IsBusy = false;

	/// <summary>
	/// Free current vertex and set Null to all structures
	/// </summary>
	public void Destruct()
	{
		// Only the three vertex links are cleared; AdditionalWayPoints, FlipVehicle and IsBusy
		// keep their values.
		this.StartPoint = null;
		this.ArrivalPoint = null;
		this.LeavePoint = null;
	}
}
