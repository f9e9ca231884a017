// Stand-in for the Behavior Designer behaviour-tree plug-in: named variables shared by a tree's tasks.
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
	/// <summary>
	/// A named value of a tree. A task field holding a variable with a Name is bound to the tree's
	/// variable of that name when the tree loads its tasks.
	/// </summary>
	public abstract class SharedVariable
	{
		public string Name { get; set; }

		public abstract object GetValue();

		public abstract void SetValue(object value);

		internal SharedVariable Copy()
		{
			return (SharedVariable)MemberwiseClone();
		}
	}

	public abstract class SharedVariable<T> : SharedVariable
	{
		public T Value { get; set; }

		public override object GetValue()
		{
			return Value;
		}

		public override void SetValue(object value)
		{
			Value = value == null ? default(T) : (T)value;
		}

		public override string ToString()
		{
			return Value == null ? "null" : Value.ToString();
		}
	}

	public class SharedVector3 : SharedVariable<Vector3>
	{
		public static implicit operator SharedVector3(Vector3 value)
		{
			return new SharedVector3 { Value = value };
		}
	}
}
