// Stand-in for the Behavior Designer behaviour-tree plug-in: the task base classes, their statuses and attributes.
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	public enum TaskStatus
	{
		Inactive,
		Failure,
		Success,
		Running
	}

	/// <summary>
	/// What the editor keeps about a node; Comment is the note written on it.
	/// </summary>
	public class NodeData
	{
		public string Comment { get; set; }
	}

	/// <summary>
	/// One node of a tree. OnAwake runs once when its tree first starts, OnStart when the tree
	/// reaches it, OnUpdate each frame until it stops returning Running, then OnEnd.
	/// </summary>
	public abstract class Task
	{
		private NodeData _nodeData = new NodeData();

		public NodeData NodeData
		{
			get { return _nodeData; }
			set { _nodeData = value; }
		}

		/// <summary>
		/// The tree running this task.
		/// </summary>
		public BehaviorTree Owner { get; internal set; }

		public GameObject gameObject
		{
			get { return Owner != null ? Owner.gameObject : null; }
		}

		public virtual void OnAwake()
		{
		}

		public virtual void OnStart()
		{
		}

		public virtual TaskStatus OnUpdate()
		{
			return TaskStatus.Success;
		}

		public virtual void OnEnd()
		{
		}

		/// <summary>
		/// A copy for one tree, with its own node data, as the tree's asset is loaded anew for
		/// each tree.
		/// </summary>
		internal Task CloneFor(BehaviorTree owner)
		{
			var copy = (Task)MemberwiseClone();
			copy._nodeData = new NodeData { Comment = _nodeData != null ? _nodeData.Comment : null };
			copy.Owner = owner;
			return copy;
		}
	}

	public abstract class Action : Task
	{
	}

	public abstract class Conditional : Task
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class TaskCategoryAttribute : Attribute
	{
		public readonly string Category;

		public TaskCategoryAttribute(string category)
		{
			Category = category;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class TaskIconAttribute : Attribute
	{
		public readonly string IconPath;

		public TaskIconAttribute(string iconPath)
		{
			IconPath = iconPath;
		}
	}
}

namespace BehaviorDesigner.Runtime.ObjectDrawers
{
	/// <summary>
	/// Base of the attributes that pick an editor drawer for a task field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ObjectDrawerAttribute : Attribute
	{
	}
}
