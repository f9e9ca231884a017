// Stand-in for the Behavior Designer behaviour-tree plug-in: a tree component that runs its tasks in order, and the asset holding them.
using System.Collections.Generic;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
	/// <summary>
	/// A tree asset: its tasks in the order they run, and its shared variables.
	/// </summary>
	public class ExternalBehavior : ScriptableObject
	{
		public List<Task> Tasks = new List<Task>();
		public List<SharedVariable> Variables = new List<SharedVariable>();
	}

	/// <summary>
	/// Runs the tasks of its ExternalBehavior as one sequence, stepping in Update: a task starts
	/// when reached and is updated each frame while Running; a success moves on to the next task in
	/// the same frame, a failure ends the tree with Failure, and the tree ends with Success after
	/// the last task. Each tree runs its own copies of the asset's tasks and variables.
	/// </summary>
	public class BehaviorTree : MonoBehaviour
	{
		/// <summary>
		/// Start (and enabling the component again, or assigning ExternalBehavior) starts the tree
		/// only while this is set.
		/// </summary>
		public bool StartWhenEnabled = true;

		/// <summary>
		/// Disabling the component pauses the tree instead of stopping it.
		/// </summary>
		public bool PauseWhenDisabled;

		private ExternalBehavior _externalBehavior;
		private readonly List<Task> _tasks = new List<Task>();
		private readonly Dictionary<string, SharedVariable> _variables = new Dictionary<string, SharedVariable>();
		private int _current;
		private bool _currentStarted;
		private bool _tasksAwoken;
		private bool _running;
		private bool _paused;
		private bool _enabledBefore;
		/// <summary>
		/// Counts starts and stops, so a step notices that a task restarted or stopped its tree.
		/// </summary>
		private int _run;

		/// <summary>
		/// Running while the tree runs (also while paused), Success or Failure once it has ended,
		/// Inactive before it starts or after it is stopped.
		/// </summary>
		public TaskStatus ExecutionStatus { get; private set; }

		/// <summary>
		/// Assigning stops the running tree and loads the asset's tasks and variables; the new tree
		/// starts at once when StartWhenEnabled is set and the component is active.
		/// </summary>
		public ExternalBehavior ExternalBehavior
		{
			get { return _externalBehavior; }
			set
			{
				DisableBehavior(false);
				_externalBehavior = value;
				Load();
				if (StartWhenEnabled && isActiveAndEnabled) EnableBehavior();
			}
		}

		/// <summary>
		/// Starts the tree when StartWhenEnabled is set; the engine calls it too before the first frame.
		/// </summary>
		public void Start()
		{
			if (StartWhenEnabled) EnableBehavior();
		}

		/// <summary>
		/// Resumes a paused tree, or starts it from its first task when it is not running.
		/// </summary>
		public void EnableBehavior()
		{
			if (_paused)
			{
				_paused = false;
				return;
			}
			if (_running) return;
			if (!_tasksAwoken)
			{
				_tasksAwoken = true;
				foreach (var task in _tasks) task.OnAwake();
			}
			_current = 0;
			_currentStarted = false;
			_running = true;
			_run++;
			ExecutionStatus = TaskStatus.Running;
		}

		public void DisableBehavior()
		{
			DisableBehavior(false);
		}

		/// <summary>
		/// With pause the tree keeps its place for EnableBehavior (or Start) to resume; otherwise it
		/// stops, ending the running task.
		/// </summary>
		public void DisableBehavior(bool pause)
		{
			if (!_running) return;
			if (pause)
			{
				_paused = true;
				return;
			}
			EndCurrent();
			_running = false;
			_paused = false;
			_run++;
			ExecutionStatus = TaskStatus.Inactive;
		}

		public SharedVariable GetVariable(string name)
		{
			SharedVariable variable;
			return name != null && _variables.TryGetValue(name, out variable) ? variable : null;
		}

		public List<SharedVariable> GetAllVariables()
		{
			return new List<SharedVariable>(_variables.Values);
		}

		public void SetVariableValue(string name, object value)
		{
			var variable = GetVariable(name);
			if (variable == null)
			{
				Debug.LogWarning("BehaviorTree " + this.name + " has no variable " + name);
				return;
			}
			variable.SetValue(value);
		}

		private void Load()
		{
			_tasks.Clear();
			_variables.Clear();
			_tasksAwoken = false;
			if (_externalBehavior == null) return;
			foreach (var variable in _externalBehavior.Variables)
				if (variable != null && !string.IsNullOrEmpty(variable.Name))
					_variables[variable.Name] = variable.Copy();
			foreach (var task in _externalBehavior.Tasks)
				if (task != null)
					_tasks.Add(Bind(task.CloneFor(this)));
		}

		/// <summary>
		/// Points the task's shared-variable fields that name a variable of this tree at it.
		/// </summary>
		private Task Bind(Task task)
		{
			for (var type = task.GetType(); type != typeof(Task); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var value = field.GetValue(task) as SharedVariable;
					var shared = value != null ? GetVariable(value.Name) : null;
					if (shared != null && field.FieldType.IsInstanceOfType(shared)) field.SetValue(task, shared);
				}
			}
			return task;
		}

		private void EndCurrent()
		{
			if (_currentStarted && _current < _tasks.Count) _tasks[_current].OnEnd();
			_currentStarted = false;
		}

		private void OnEnable()
		{
			if (_paused || (_enabledBefore && StartWhenEnabled)) EnableBehavior();
			_enabledBefore = true;
		}

		private void OnDisable()
		{
			DisableBehavior(PauseWhenDisabled);
		}

		private void Update()
		{
			while (_running && !_paused)
			{
				if (_current >= _tasks.Count)
				{
					_running = false;
					ExecutionStatus = TaskStatus.Success;
					return;
				}
				var task = _tasks[_current];
				var run = _run;
				if (!_currentStarted)
				{
					_currentStarted = true;
					task.OnStart();
					if (run != _run || _paused) return;
				}
				var status = task.OnUpdate();
				if (status == TaskStatus.Running || run != _run || _paused) return;
				EndCurrent();
				if (status == TaskStatus.Failure)
				{
					_running = false;
					ExecutionStatus = TaskStatus.Failure;
					return;
				}
				_current++;
			}
		}
	}
}
