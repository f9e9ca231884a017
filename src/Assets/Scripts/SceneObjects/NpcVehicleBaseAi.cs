using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Npc;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
	/// <summary>
	/// Drives one vehicle of a vehicle spawner. It waits out of sight until it is called in, then
	/// drives from a waypoint's StartPoint through its AdditionalWayPoints to its ArrivalPoint, lets
	/// its crew out there (the NPC spawners under the vehicle spawner) and, once its drive-out
	/// condition holds, drives off to the LeavePoint and waits out of sight again.
	/// </summary>
	public class NpcVehicleBaseAi : MonoBehaviour
	{
		/// <summary>
		/// OnCall vehicles wait until they are called in; OnStart vehicles drive in as soon as
		/// their spawner creates them.
		/// </summary>
		public enum VehicleAiTypeE
		{
			OnCall = 0,
			OnStart,
		}

		/// <summary>
		/// What a vehicle can be called in as; a vehicle spawner lists the sub types its vehicle
		/// serves.
		/// </summary>
		public enum VehicleAiSubTypeE
		{
			Police = 0,
			SWAT,
			SpecialAgent,
			Fireman,
			PestControl,
			PlayerBodyguard,
			GoGoGirls,
			Racer,
			Biker,
			SimpleGirls,
			BodyBilders,
			Bear,
			Merchant,
			KillerSoldier,
			PizzaMan,
			Carnaval,
			Aliens,
			Thief,
			Ambulance,
		}

		/// <summary>
		/// When an arrived vehicle leaves: never (None), a number of physics ticks after it arrived
		/// (OnTimer), or that many ticks after every NPC it let out is gone (OnAllSpawnedNpcNull).
		/// </summary>
		public enum DriveOutConditionE
		{
			None = 0,
			OnTimer,
			OnAllSpawnedNpcNull,
		}

		private enum StateE
		{
			Waiting,
			DrivingIn,
			Arrived,
			DrivingOut,
		}

		/// <summary>
		/// Units a second.
		/// </summary>
		public float Speed = 150f;

		private NpcVehicleData _data;
		private StateE _state = StateE.Waiting;
		private VehicleAiSubTypeE _subType;
		private List<NpcAiController.NpcAiTypeE> _crewTypes;
		private string _spawnerName;
		private List<Vector3> _route;
		private List<NpcBase> _spawnedNpcList;
		private DriveOutConditionE _driveOutCondition = DriveOutConditionE.None;
		private int _driveOutDelay;
		private TimerCustom _driveOutTimer;

		public bool IsWaiting
		{
			get { return _state == StateE.Waiting; }
		}

		/// <summary>
		/// Each vehicle gets lists of its own, also when it is a copy of a prefab carrying this
		/// component.
		/// </summary>
		public void Init(NpcVehicleData data)
		{
			_data = data;
			_route = new List<Vector3>();
			_spawnedNpcList = new List<NpcBase>();
			gameObject.SetActive(false);
		}

		public bool HasSubType(VehicleAiSubTypeE subType)
		{
			return _data.NpcVehicleAiSubTypeList.Contains(subType);
		}

		/// <summary>
		/// True while the vehicle drives in called as subType.
		/// </summary>
		public bool IsOnTheWay(VehicleAiSubTypeE subType)
		{
			return _state == StateE.DrivingIn && _subType == subType;
		}

		/// <summary>
		/// A waypoint of the spawner that no vehicle uses, preferring one whose object or
		/// ArrivalPoint is named targetName; null when all are busy.
		/// </summary>
		public NpcVehicleWaypoint GetFreeWaypoint(string targetName)
		{
			var freeWaypoints = _data.VehicleWaypointList
				.Where(e => e != null && !e.IsBusy && e.StartPoint != null && e.ArrivalPoint != null).ToList();
			return freeWaypoints.FirstOrDefault(e => targetName != null && (e.name == targetName || e.ArrivalPoint.name == targetName))
				?? freeWaypoints.FirstOrDefault();
		}

		/// <summary>
		/// Crew types null means every NPC spawner under the vehicle spawner; an empty spawner name
		/// means any name.
		/// </summary>
		public void DriveIn(NpcVehicleWaypoint waypoint, VehicleAiSubTypeE subType, List<NpcAiController.NpcAiTypeE> crewTypes, string spawnerName)
		{
			_subType = subType;
			_crewTypes = crewTypes;
			_spawnerName = spawnerName;
			_spawnedNpcList.Clear();
			_driveOutCondition = DriveOutConditionE.None;
			_driveOutTimer = null;

			waypoint.IsBusy = true;
			_data.CurrnetWayPoint = waypoint;

			_route.Clear();
			_route.AddRange(waypoint.AdditionalWayPoints.Where(e => e != null).Select(e => e.transform.position));
			_route.Add(waypoint.ArrivalPoint.transform.position);

			transform.rotation = Quaternion.Euler(0f, 0f, _data.Angle);
			SetPosition(waypoint.StartPoint.transform.position);
			gameObject.SetActive(true);
			_state = StateE.DrivingIn;
		}

		public void SetDriveOutCondition(DriveOutConditionE condition, int value)
		{
			_driveOutCondition = condition;
			_driveOutDelay = value;
			_driveOutTimer = null;
		}

		private void Update()
		{
			if (_state != StateE.DrivingIn && _state != StateE.DrivingOut)
			{
				return;
			}

			if (_route.Count > 0)
			{
				var position = transform.position;
				var target = new Vector3(_route[0].x, _route[0].y, position.z);
				if (_data.CurrnetWayPoint.FlipVehicle && Mathf.Abs(target.x - position.x) > 0.01f)
				{
					var scale = transform.localScale;
					transform.localScale = new Vector3(Mathf.Abs(scale.x) * (target.x < position.x ? -1f : 1f), scale.y, scale.z);
				}

				SetPosition(Vector3.MoveTowards(position, target, Speed * Time.deltaTime));
				if (transform.position.x == target.x && transform.position.y == target.y)
				{
					_route.RemoveAt(0);
				}
			}

			if (_route.Count == 0)
			{
				if (_state == StateE.DrivingIn)
				{
					Arrive();
				}
				else
				{
					Leave();
				}
			}
		}

		/// <summary>
		/// The drive-out condition is checked each physics tick, counting ticks as the game's
		/// timers do.
		/// </summary>
		private void FixedUpdate()
		{
			if (_state != StateE.Arrived)
			{
				return;
			}

			if (_driveOutTimer == null)
			{
				if (_driveOutCondition == DriveOutConditionE.OnTimer
					|| (_driveOutCondition == DriveOutConditionE.OnAllSpawnedNpcNull && AllSpawnedNpcGone()))
				{
					_driveOutTimer = new TimerCustom();
					_driveOutTimer.InitTimer(_driveOutDelay, DriveOut, true);
				}
			}

			if (_driveOutTimer != null)
			{
				_driveOutTimer.ProcessTimer();
			}
		}

		private void Arrive()
		{
			_state = StateE.Arrived;
			var position = transform.position;
			foreach (var spawner in _data.Parent.GetComponentsInChildren<SpawnerNpc>(true))
			{
				if (_crewTypes != null && !_crewTypes.Contains(spawner.NpcAiType))
				{
					continue;
				}

				if (!string.IsNullOrEmpty(_spawnerName) && spawner.name != _spawnerName)
				{
					continue;
				}

				spawner.transform.position = new Vector3(position.x, position.y, spawner.transform.position.z);
				_spawnedNpcList.AddRange(spawner.ActivateSpawn());
			}
		}

		private bool AllSpawnedNpcGone()
		{
			return _spawnedNpcList.All(e => e == null || e.GetNpcCompsData() == null || e.GetNpcCompsData().Clip == null);
		}

		/// <summary>
		/// Without a LeavePoint the vehicle goes back to where it came from.
		/// </summary>
		private void DriveOut()
		{
			var waypoint = _data.CurrnetWayPoint;
			var leavePoint = waypoint.LeavePoint != null ? waypoint.LeavePoint : waypoint.StartPoint;
			_route.Clear();
			_route.Add(leavePoint.transform.position);
			_state = StateE.DrivingOut;
		}

		private void Leave()
		{
			_state = StateE.Waiting;
			_data.CurrnetWayPoint.IsBusy = false;
			_data.CurrnetWayPoint = null;
			_spawnedNpcList.Clear();
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Z follows y with DynamicZ, else it is the spawner's static z.
		/// </summary>
		private void SetPosition(Vector3 position)
		{
			transform.position = position;
			var z = _data.DynamicZ ? GOManager.FixZIndex(transform) : _data.StaticZCoord;
			transform.position = new Vector3(position.x, position.y, z);
		}
	}
}
