// Stand-in for the path-finding plug-in: with no navigation graph, a path is the straight line to the target, followed on the player loop.
using System;
using UnityEngine;

/// <summary>
/// Searches the paths of the AIPath beside it; every path is a straight line, so it holds nothing.
/// </summary>
public class Seeker : MonoBehaviour
{
}

/// <summary>
/// Moves its object in a straight line on x and y (z stays) to the target of the last SearchPath,
/// at Speed times UNITS_PER_SPEED units a second (the game's walk of 1 keeps a player's walking
/// pace), turned about z toward where it goes; on arrival it stops and calls
/// OnPathCompleteAction. A chased target is followed where it moves.
/// </summary>
[RequireComponent(typeof(Seeker))]
public class AIPath : MonoBehaviour
{
	public float Speed;
	public const float UNITS_PER_SPEED = 20f;
	public bool NotSlow;
	public Enum CurrSpeedType;
	public Action OnPathCompleteAction;

	private Transform _target;
	private bool _chase;
	private bool _hasPath;
	private Vector3 _destination;

	/// <summary>
	/// Takes the game's character that owns the path; a straight line needs nothing of it.
	/// </summary>
	public void Init(object owner)
	{
	}

	public void SetTarget(Transform target, bool chaseTarget)
	{
		_target = target;
		_chase = chaseTarget;
	}

	public void SearchPath(Transform target)
	{
		if (target == null) return;
		_target = target;
		_destination = target.position;
		_hasPath = true;
	}

	/// <summary>
	/// Drops the path, its target and its completion callback.
	/// </summary>
	public void ReleasePathData()
	{
		_hasPath = false;
		_target = null;
		_chase = false;
		OnPathCompleteAction = null;
	}

	private void Update()
	{
		if (!_hasPath) return;
		if (_chase && _target != null) _destination = _target.position;
		var position = transform.position;
		var toGo = new Vector2(_destination.x - position.x, _destination.y - position.y);
		var step = Speed * UNITS_PER_SPEED * Time.deltaTime;
		if (toGo.sqrMagnitude > 0f) transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(toGo.y, toGo.x) * Mathf.Rad2Deg);
		if (toGo.magnitude > step)
		{
			var move = toGo.normalized * step;
			transform.position = new Vector3(position.x + move.x, position.y + move.y, position.z);
			return;
		}
		transform.position = new Vector3(_destination.x, _destination.y, position.z);
		_hasPath = false;
		if (OnPathCompleteAction != null) OnPathCompleteAction();
	}
}
