// Stand-in only (not an engine class): runs the engine's frames for the start and the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Holds the scene and runs frames: Awake/OnEnable when a behaviour becomes active (deferred
	/// until a level's builder has finished), Start before its first frame, then each frame
	/// FixedUpdate, Update, coroutines and LateUpdate with a fixed delta time, then OnPostRender on
	/// the objects of the enabled cameras.
	/// </summary>
	public static class PlayerLoop
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		private static readonly Dictionary<string, Action> Levels = new Dictionary<string, Action>();
		private static readonly List<MonoBehaviour> Deferred = new List<MonoBehaviour>();
		private static readonly Dictionary<Type, MethodInfo[]> Methods = new Dictionary<Type, MethodInfo[]>();
		private static readonly string[] Names = { "Awake", "OnEnable", "Start", "FixedUpdate", "Update", "LateUpdate", "OnDisable", "OnDestroy", "OnPostRender" };
		private static bool _loading;
		private static string _pendingLevel;
		internal static bool BuildingAsset;

		/// <summary>
		/// Registers the builder that creates a level's objects when Application.LoadLevel names it.
		/// </summary>
		public static void RegisterLevel(string name, Action builder)
		{
			Levels[name] = builder;
		}

		/// <summary>
		/// Clears the scene (objects marked DontDestroyOnLoad stay) and builds the named level.
		/// </summary>
		public static void LoadLevel(string name)
		{
			_pendingLevel = null;
			foreach (var go in Objects.Where(o => o.transform.parent == null && !o.KeepOnLoad).ToList())
				go.DestroyHierarchy();
			Application.loadedLevelName = name;
			Action builder;
			if (!Levels.TryGetValue(name, out builder))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered");
				return;
			}
			_loading = true;
			try
			{
				builder();
			}
			finally
			{
				_loading = false;
			}
			var awake = Deferred.ToList();
			Deferred.Clear();
			foreach (var mb in awake) Activate(mb);
		}

		internal static void RequestLevel(string name)
		{
			_pendingLevel = name;
		}

		/// <summary>
		/// Destroys every object, forgets the registered levels' state and resets the clock.
		/// </summary>
		public static void Reset()
		{
			foreach (var go in Objects.Where(o => o.transform.parent == null).ToList())
				go.DestroyHierarchy();
			Objects.Clear();
			Deferred.Clear();
			_pendingLevel = null;
			Application.loadedLevelName = string.Empty;
			Time.Reset();
			Input.Reset();
		}

		private static void Call(MonoBehaviour mb, int index)
		{
			MethodInfo[] methods;
			var type = mb.GetType();
			if (!Methods.TryGetValue(type, out methods))
			{
				methods = Names.Select(n => Find(type, n)).ToArray();
				Methods[type] = methods;
			}
			var method = methods[index];
			if (method == null) return;
			object result;
			try
			{
				result = method.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				// As in the engine, an exception in a message is logged and the frame goes on.
				Debug.LogException(e.InnerException ?? e);
				return;
			}
			var routine = result as System.Collections.IEnumerator;
			if (routine != null) mb.StartCoroutine(routine);
		}

		private static MethodInfo Find(Type type, string name)
		{
			for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				var m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) return m;
			}
			return null;
		}

		/// <summary>
		/// Calls Awake once and OnEnable when the behaviour turns active and enabled.
		/// </summary>
		internal static void Activate(MonoBehaviour mb)
		{
			if (mb.IsDestroyed || !mb.gameObject.activeInHierarchy) return;
			if (_loading)
			{
				if (!Deferred.Contains(mb)) Deferred.Add(mb);
				return;
			}
			if (!mb.Awoken)
			{
				mb.Awoken = true;
				Call(mb, 0);
			}
			if (mb.enabled && !mb.EnabledCalled && !mb.IsDestroyed && mb.gameObject.activeInHierarchy)
			{
				mb.EnabledCalled = true;
				Call(mb, 1);
			}
		}

		internal static void Deactivate(MonoBehaviour mb)
		{
			mb.StopAllCoroutines();
			if (!mb.EnabledCalled) return;
			mb.EnabledCalled = false;
			Call(mb, 6);
		}

		internal static void Teardown(MonoBehaviour mb)
		{
			Deferred.Remove(mb);
			if (mb.IsDestroyed) return;
			Deactivate(mb);
			if (mb.Awoken) Call(mb, 7);
			mb.IsDestroyed = true;
		}

		private static List<MonoBehaviour> Live()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in Objects.ToArray())
				if (go.activeInHierarchy)
					list.AddRange(go.Components.OfType<MonoBehaviour>().Where(mb => mb.enabled && mb.EnabledCalled));
			return list;
		}

		/// <summary>
		/// Runs one frame.
		/// </summary>
		public static void Step()
		{
			Input.BeginFrame();
			foreach (var mb in Live())
			{
				if (mb.Started || !mb.isActiveAndEnabled) continue;
				mb.Started = true;
				Call(mb, 2);
			}
			foreach (var mb in Live()) if (mb.isActiveAndEnabled && mb.Started) Call(mb, 3);
			foreach (var mb in Live()) if (mb.isActiveAndEnabled && mb.Started) Call(mb, 4);
			foreach (var mb in Live())
				foreach (var co in mb.Routines.ToList())
					if (mb.isActiveAndEnabled) co.Step();
			foreach (var mb in Live()) if (mb.isActiveAndEnabled && mb.Started) Call(mb, 5);
			foreach (var mb in Live())
			{
				var camera = mb.GetComponent<Camera>();
				if (camera != null && camera.enabled && mb.isActiveAndEnabled && mb.Started) Call(mb, 8);
			}
			Time.Advance();
			if (_pendingLevel != null) LoadLevel(_pendingLevel);
		}
	}
}
