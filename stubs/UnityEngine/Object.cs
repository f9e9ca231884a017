// Stand-in for the game engine's object model (UnityEngine.Object, ScriptableObject): names, destroy, instantiate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string _name = string.Empty;
		internal bool IsDestroyed;
		internal bool KeepOnLoad;
		private static int _nextId;
		private readonly int _id = ++_nextId;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public int GetInstanceID()
		{
			return _id;
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		/// <summary>
		/// A destroyed object compares equal to null, as in the engine.
		/// </summary>
		public static bool operator ==(Object a, Object b)
		{
			var aNull = ReferenceEquals(a, null) || a.IsDestroyed;
			var bNull = ReferenceEquals(b, null) || b.IsDestroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && IsDestroyed;
		}

		public override int GetHashCode()
		{
			return _id;
		}

		/// <summary>
		/// Acts at once here, while Unity delays destruction until after the current Update loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj == null) return;
			var go = obj as GameObject;
			if (go != null) { go.DestroyHierarchy(); return; }
			var comp = obj as Component;
			if (comp != null) { comp.gameObject.RemoveComponent(comp); return; }
			obj.IsDestroyed = true;
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			var comp = obj as Component;
			var go = comp != null ? comp.gameObject : obj as GameObject;
			if (go != null) go.transform.root.gameObject.KeepOnLoad = true;
			else if (obj != null) obj.KeepOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static Object Instantiate(Object original)
		{
			var go = original as GameObject;
			if (go != null) return go.Clone(null);
			var comp = original as Component;
			if (comp != null) return comp.gameObject.Clone(null).GetComponent(comp.GetType());
			// The copy keeps the original's name and instance ID, while Unity adds (Clone) to the
			// name and gives the copy a new ID.
			return (Object)original.MemberwiseClone();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in PlayerLoop.Objects.ToArray())
			{
				if (go == null || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				found.AddRange(go.Components.Where(c => c != null && type.IsInstanceOfType(c)));
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Calls no Awake or OnEnable, unlike Unity's CreateInstance.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject, new()
		{
			return new T();
		}
	}
}
