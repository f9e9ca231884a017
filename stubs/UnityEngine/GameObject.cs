// Stand-in for the game engine's scene objects: GameObject, Component, Behaviour, MonoBehaviour and their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> Components = new List<Component>();
		private bool _activeSelf = true;
		internal readonly bool IsAsset;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, PlayerLoop.BuildingAsset) { }

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (var type in components) AddComponent(type);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			IsAsset = asset;
			Components.Add(new Transform { GameObjectRef = this });
			if (!asset) PlayerLoop.Objects.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)Components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (IsDestroyed || IsAsset || !_activeSelf) return false;
				var parent = transform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		[Obsolete("use activeSelf / SetActive")]
		public bool active
		{
			get { return activeSelf; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			var before = Behaviours(true).Where(b => b.isActiveAndEnabled).ToList();
			_activeSelf = value;
			if (value)
			{
				foreach (var b in Behaviours(true).ToList())
					PlayerLoop.Activate(b);
			}
			else
			{
				foreach (var b in before)
					PlayerLoop.Deactivate(b);
			}
		}

		internal IEnumerable<MonoBehaviour> Behaviours(bool children)
		{
			foreach (var c in Components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb != null) yield return mb;
			}
			if (!children) yield break;
			foreach (var child in transform.Children.ToArray())
				foreach (var mb in child.gameObject.Behaviours(true))
					yield return mb;
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			var path = name.TrimStart('/');
			var slash = path.IndexOf('/');
			var first = slash < 0 ? path : path.Substring(0, slash);
			foreach (var go in PlayerLoop.Objects.ToArray())
			{
				if (go.name != first || !go.activeInHierarchy) continue;
				if (slash < 0) return go;
				var found = go.transform.Find(path.Substring(slash + 1));
				if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		/// <summary>
		/// A tag that no object carries gives an empty array here, and null from FindWithTag and
		/// FindGameObjectWithTag, even when the tag is not defined; Unity throws for a tag missing
		/// from its tag list.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return PlayerLoop.Objects.Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// DisallowMultipleComponent is not checked, so a second component of such a type is simply
		/// added; Unity refuses to add it and returns null.
		/// </summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			var comp = (Component)Activator.CreateInstance(type, true);
			comp.GameObjectRef = this;
			Components.Add(comp);
			var mb = comp as MonoBehaviour;
			if (mb != null && activeInHierarchy) PlayerLoop.Activate(mb);
			return comp;
		}

		internal void RemoveComponent(Component comp)
		{
			if (!Components.Contains(comp) || comp is Transform) return;
			var mb = comp as MonoBehaviour;
			if (mb != null) PlayerLoop.Teardown(mb);
			Components.Remove(comp);
			comp.IsDestroyed = true;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			return Components.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy && !go.IsAsset) return;
			if (!includeInactive && go.IsAsset && !go._activeSelf) return;
			found.AddRange(go.Components.OfType<T>());
			foreach (var child in go.transform.Children)
				Collect(child.gameObject, includeInactive, found);
		}

		internal void DestroyHierarchy()
		{
			if (IsDestroyed) return;
			foreach (var child in transform.Children.ToArray())
				child.gameObject.DestroyHierarchy();
			foreach (var mb in Behaviours(false).ToList())
				PlayerLoop.Teardown(mb);
			transform.SetParent(null, true);
			foreach (var c in Components) c.IsDestroyed = true;
			IsDestroyed = true;
			PlayerLoop.Objects.Remove(this);
		}

		/// <summary>
		/// Copies this object and its children as the engine's Instantiate does: references inside
		/// the copied hierarchy point at the copies.
		/// </summary>
		internal GameObject Clone(Transform parent)
		{
			var map = new Dictionary<Object, Object>();
			var copy = CloneInto(parent, map, true);
			// References are remapped only in fields declared on the component's own class chain
			// and in elements of list or array fields. A reference held inside a nested
			// serializable object keeps pointing at the original, while Unity's Instantiate also
			// remaps those.
			foreach (var pair in map)
			{
				var comp = pair.Value as Component;
				if (comp == null || comp is Transform) continue;
				for (var type = comp.GetType(); type != null && type != typeof(Component); type = type.BaseType)
				{
					foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						var value = field.GetValue(comp);
						Object mapped;
						var list = value as IList;
						if (list != null)
						{
							for (var i = 0; i < list.Count; i++)
								if (list[i] is Object && map.TryGetValue((Object)list[i], out mapped)) list[i] = mapped;
						}
						else if (value is Object && map.TryGetValue((Object)value, out mapped))
							field.SetValue(comp, mapped);
					}
				}
			}
			if (copy.activeInHierarchy)
				foreach (var mb in copy.Behaviours(true).ToList())
					PlayerLoop.Activate(mb);
			return copy;
		}

		private GameObject CloneInto(Transform parent, Dictionary<Object, Object> map, bool root)
		{
			var copy = new GameObject(root ? name + "(Clone)" : name, false) { tag = tag, layer = layer };
			copy._activeSelf = _activeSelf;
			map[this] = copy;
			map[transform] = copy.transform;
			copy.transform.SetParent(parent, false);
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			foreach (var comp in Components.Skip(1))
			{
				var clone = comp.CloneFor(copy);
				copy.Components.Add(clone);
				map[comp] = clone;
			}
			foreach (var child in transform.Children.ToArray())
				child.gameObject.CloneInto(copy.transform, map, false);
			return copy;
		}
	}

	public class Component : Object
	{
		internal GameObject GameObjectRef;

		public GameObject gameObject
		{
			get { return GameObjectRef; }
		}

		public Transform transform
		{
			get { return GameObjectRef.transform; }
		}

		public override string name
		{
			get { return GameObjectRef.name; }
			set { GameObjectRef.name = value; }
		}

		public T GetComponent<T>()
		{
			return GameObjectRef.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return GameObjectRef.GetComponent(type);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GameObjectRef.GetComponentsInChildren<T>();
		}

		/// <summary>
		/// Copies the component's fields; each copy gets its own lists, arrays and dictionaries,
		/// as the engine's serialization gives it.
		/// </summary>
		internal virtual Component CloneFor(GameObject owner)
		{
			// MemberwiseClone copies every field, private and non-serialized ones included, while
			// Unity's Instantiate carries over only serialized fields and leaves the others at
			// their initial values.
			var copy = (Component)MemberwiseClone();
			copy.GameObjectRef = owner;
			for (var type = GetType(); type != typeof(Component); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var value = field.GetValue(copy);
					if (value is Array)
						field.SetValue(copy, ((Array)value).Clone());
					else if (value != null && value.GetType().IsGenericType && value.GetType().Namespace == "System.Collections.Generic")
					{
						var ctor = value.GetType().GetConstructors().FirstOrDefault(c => c.GetParameters().Length == 1
							&& c.GetParameters()[0].ParameterType.IsInterface && c.GetParameters()[0].ParameterType.IsInstanceOfType(value));
						if (ctor != null) field.SetValue(copy, ctor.Invoke(new[] { value }));
					}
					else if (value != null && !(value is Object) && value.GetType().IsClass && value.GetType().IsSerializable
						&& !value.GetType().Namespace.StartsWith("System"))
						field.SetValue(copy, CopySerializable(value));
				}
			}
			return copy;
		}

		/// <summary>
		/// A copy of a serializable data object with its own lists, as the engine's serialization
		/// gives each copied component its own.
		/// </summary>
		private static object CopySerializable(object value)
		{
			var copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
			foreach (var field in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				var list = field.GetValue(copy) as IList;
				// Only fields whose declared type is generic, such as List<T>, get a new list. An
				// array field, or a data object nested one level deeper, stays shared with the
				// original, whereas Unity gives each copy its own.
				if (list != null && field.FieldType.IsGenericType)
					field.SetValue(copy, Activator.CreateInstance(field.FieldType, list));
			}
			return copy;
		}
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				var mb = this as MonoBehaviour;
				var wasOn = mb != null && mb.isActiveAndEnabled;
				_enabled = value;
				if (mb == null || !gameObject.activeInHierarchy) return;
				if (value) PlayerLoop.Activate(mb);
				else if (wasOn) PlayerLoop.Deactivate(mb);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return _enabled && !IsDestroyed && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool Awoken;
		internal bool Started;
		internal bool EnabledCalled;
		internal List<Coroutine> Routines = new List<Coroutine>();

		internal override Component CloneFor(GameObject owner)
		{
			var copy = (MonoBehaviour)base.CloneFor(owner);
			copy.Awoken = copy.Started = copy.EnabledCalled = false;
			copy.Routines = new List<Coroutine>();
			return copy;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine(this, routine);
			Routines.Add(co);
			co.Step();
			return co;
		}

		public void StopAllCoroutines()
		{
			foreach (var co in Routines) co.Done = true;
			Routines.Clear();
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		private object _waitFor;
		internal readonly MonoBehaviour Owner;
		internal bool Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Owner = owner;
			_stack.Push(routine);
		}

		private bool Waiting()
		{
			var wait = _waitFor;
			if (wait == null) return false;
			var co = wait as Coroutine;
			if (co != null) return !co.Done;
			var custom = wait as CustomYieldInstruction;
			if (custom != null) return custom.keepWaiting;
			return false;
		}

		/// <summary>
		/// Runs the routine up to its next yield; a yield waits for the next frame or for what it
		/// names.
		/// </summary>
		internal void Step()
		{
			if (Done || Waiting()) return;
			_waitFor = null;
			while (_stack.Count > 0)
			{
				var top = _stack.Peek();
				if (!top.MoveNext())
				{
					_stack.Pop();
					continue;
				}
				var current = top.Current;
				var nested = current as IEnumerator;
				if (nested != null)
				{
					_stack.Push(nested);
					continue;
				}
				_waitFor = current;
				return;
			}
			Done = true;
			Owner.Routines.Remove(this);
		}
	}

	public class YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}
}
