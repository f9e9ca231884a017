// Stand-in for the game engine's services: time, log, application, screen, input, system info, assets and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float time { get; private set; }
		public static int frameCount { get; private set; }

		/// <summary>
		/// Every frame lasts one fixed step, scaled by timeScale.
		/// </summary>
		public static float deltaTime
		{
			get { return fixedDeltaTime * timeScale; }
		}

		internal static void Advance()
		{
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			time = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}

	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Write(message, LogType.Log);
		}

		public static void LogWarning(object message)
		{
			Write(message, LogType.Warning);
		}

		public static void LogError(object message)
		{
			Write(message, LogType.Error);
		}

		public static void LogError(object message, Object context)
		{
			Write(message, LogType.Error);
		}

		/// <summary>
		/// Editor drawing; nothing is drawn.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		public static void LogException(Exception exception)
		{
			Application.Report(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty, LogType.Exception);
		}

		private static void Write(object message, LogType type)
		{
			Application.Report(message == null ? "Null" : message.ToString(), string.Empty, type);
		}
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		LinuxPlayer = 13
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		private static readonly List<LogCallback> Callbacks = new List<LogCallback>();

		public static string loadedLevelName { get; internal set; }

		public static bool isEditor
		{
			get { return false; }
		}

		public static RuntimePlatform platform
		{
			get
			{
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
				return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
		}

		/// <summary>
		/// Taken from GAME_DATA_PATH, or a folder under the system temp folder.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "game-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void RegisterLogCallback(LogCallback handler)
		{
			Callbacks.Clear();
			if (handler != null) Callbacks.Add(handler);
		}

		internal static void Report(string condition, string stackTrace, LogType type)
		{
			Console.WriteLine(type == LogType.Log ? condition : type + ": " + condition);
			foreach (var callback in Callbacks.ToArray()) callback(condition, stackTrace, type);
		}

		/// <summary>
		/// The level is loaded at the end of the current frame.
		/// </summary>
		public static void LoadLevel(string name)
		{
			PlayerLoop.RequestLevel(name);
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 480;
		public static bool fullScreen;
		public static int sleepTimeout = SleepTimeout.SystemSetting;

		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}
	}

	public static class Cursor
	{
		public static bool visible = true;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return Environment.MachineName; }
		}

		public static string operatingSystem
		{
			get { return Environment.OSVersion.ToString(); }
		}

		/// <summary>
		/// In megabytes.
		/// </summary>
		public static int systemMemorySize
		{
			get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}
	}

	public enum KeyCode
	{
		None = 0,
		Tab = 9,
		Escape = 27,
		Space = 32,
		A = 97,
		D = 100,
		E = 101,
		F = 102,
		I = 105,
		Q = 113,
		R = 114,
		S = 115,
		W = 119,
		X = 120,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		RightShift = 303,
		LeftShift = 304,
		Mouse0 = 323
	}

	/// <summary>
	/// Key state comes from the start or a test through SetKey; a change shows in the next frame.
	/// </summary>
	public static class Input
	{
		private static readonly HashSet<KeyCode> Requested = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> Up = new HashSet<KeyCode>();

		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed) Requested.Add(key);
			else Requested.Remove(key);
		}

		internal static void BeginFrame()
		{
			Down.Clear();
			Up.Clear();
			Down.UnionWith(Requested.Except(Held));
			Up.UnionWith(Held.Except(Requested));
			Held.Clear();
			Held.UnionWith(Requested);
		}

		internal static void Reset()
		{
			Requested.Clear();
			Held.Clear();
			Down.Clear();
			Up.Clear();
		}

		public static bool anyKeyDown
		{
			get { return Down.Count > 0; }
		}

		public static bool GetKey(KeyCode key)
		{
			return Held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return Down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return Up.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return Held.Contains(KeyCode.Mouse0 + button);
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }
	}

	/// <summary>
	/// Loads from the Resources folder beside the program. A prefab is a text placeholder: each
	/// line "Root/Child: Type, Type" names an object of the hierarchy and its components.
	/// </summary>
	public static class Resources
	{
		private static readonly string[] TextExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv" };
		private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();

		private static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type type)
		{
			var file = Path.Combine(Root, path);
			Object asset;
			if (Loaded.TryGetValue(file, out asset) && type.IsInstanceOfType(asset)) return asset;
			asset = null;
			if (type.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".prefab"))
				asset = LoadPrefab(file + ".prefab");
			else if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				var text = TextExtensions.Select(e => file + e).FirstOrDefault(File.Exists);
				if (text != null)
					asset = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(text), bytes = File.ReadAllBytes(text) };
			}
			if (asset != null) Loaded[file] = asset;
			return asset;
		}

		/// <summary>
		/// A line "path: Type {json}" also sets the component's fields, as the engine's serialized
		/// data does; "path: GameObject {json}" sets the object's layer, tag or activeSelf. In the
		/// json a string "@Some/Path" names another resource, and "#Child/Path" an object of the same
		/// prefab declared on an earlier line.
		/// </summary>
		[ThreadStatic] private static GameObject _root;

		private static GameObject LoadPrefab(string file)
		{
			GameObject root = null;
			var outer = _root;
			var building = PlayerLoop.BuildingAsset;
			PlayerLoop.BuildingAsset = true;
			try
			{
				foreach (var raw in File.ReadAllLines(file))
				{
					var line = raw.Trim();
					if (line.Length == 0 || line.StartsWith("#")) continue;
					var colon = line.IndexOf(':');
					var path = (colon < 0 ? line : line.Substring(0, colon)).Trim().Split('/');
					if (root == null) root = _root = new GameObject(path[0]);
					var go = root;
					foreach (var part in path.Skip(1))
					{
						var child = go.transform.Find(part);
						if (child == null)
						{
							child = new GameObject(part).transform;
							child.SetParent(go.transform, false);
						}
						go = child.gameObject;
					}
					if (colon < 0) continue;
					var spec = line.Substring(colon + 1);
					var brace = spec.IndexOf('{');
					if (brace >= 0)
					{
						var typeName = spec.Substring(0, brace).Trim();
						var data = JsonDocument.Parse(spec.Substring(brace)).RootElement;
						if (typeName == "GameObject")
						{
							JsonElement value;
							if (data.TryGetProperty("layer", out value)) go.layer = value.GetInt32();
							if (data.TryGetProperty("tag", out value)) go.tag = value.GetString();
							if (data.TryGetProperty("activeSelf", out value)) go.SetActive(value.GetBoolean());
							continue;
						}
						var type = FindType(typeName);
						Populate(go.GetComponent(type) ?? go.AddComponent(type), data);
						continue;
					}
					foreach (var typeName in spec.Split(',').Select(t => t.Trim()).Where(t => t.Length > 0))
						go.AddComponent(FindType(typeName));
				}
			}
			finally
			{
				PlayerLoop.BuildingAsset = building;
				_root = outer;
			}
			return root;
		}

		private static void Populate(object target, JsonElement data)
		{
			const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (var property in data.EnumerateObject())
			{
				var field = target.GetType().GetField(property.Name, FLAGS);
				if (field != null)
				{
					field.SetValue(target, Convert(property.Value, field.FieldType));
					continue;
				}
				var prop = target.GetType().GetProperty(property.Name, FLAGS);
				if (prop == null) throw new MissingMemberException(target.GetType().Name, property.Name);
				prop.SetValue(target, Convert(property.Value, prop.PropertyType));
			}
		}

		private static object Convert(JsonElement value, Type type)
		{
			if (value.ValueKind == JsonValueKind.Null) return null;
			if (value.ValueKind == JsonValueKind.String)
			{
				var text = value.GetString();
				if (typeof(Object).IsAssignableFrom(type) && text.StartsWith("#"))
				{
					// An object of the same prefab, declared on an earlier line.
					var found = _root.transform.Find(text.Substring(1));
					if (found == null) throw new ArgumentException("Prefab object not found: " + text);
					return typeof(Component).IsAssignableFrom(type) ? (object)found.GetComponent(type) : found.gameObject;
				}
				if (typeof(Object).IsAssignableFrom(type) && text.StartsWith("@"))
				{
					if (!typeof(Component).IsAssignableFrom(type)) return Load(text.Substring(1), type);
					var owner = Load<GameObject>(text.Substring(1));
					return owner == null ? null : owner.GetComponent(type);
				}
				if (type.IsEnum) return Enum.Parse(type, text);
				return text;
			}
			if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color) || type == typeof(Rect))
			{
				var n = value.EnumerateArray().Select(e => e.GetSingle()).ToArray();
				if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
				if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0f);
				if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
				return new Rect(n[0], n[1], n[2], n[3]);
			}
			if (value.ValueKind == JsonValueKind.Array)
			{
				var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var items = value.EnumerateArray().Select(e => Convert(e, element)).ToList();
				var array = Array.CreateInstance(element, items.Count);
				for (var i = 0; i < items.Count; i++) array.SetValue(items[i], i);
				return type.IsArray ? array : Activator.CreateInstance(type, array);
			}
			if (value.ValueKind == JsonValueKind.Object)
			{
				var made = Activator.CreateInstance(type, true);
				Populate(made, value);
				return made;
			}
			if (type == typeof(bool)) return value.GetBoolean();
			if (type.IsEnum) return Enum.ToObject(type, value.GetInt32());
			return System.Convert.ChangeType(value.GetDouble(), type);
		}

		private static Type FindType(string name)
		{
			var type = LoadedType(name);
			if (type != null) return type;
			// A game type that nothing has used yet lives in an assembly not loaded yet.
			foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
			{
				try { System.Reflection.Assembly.LoadFrom(file); }
				catch (BadImageFormatException) { }
			}
			type = LoadedType(name);
			if (type == null) throw new TypeLoadException("Prefab component type not found: " + name);
			return type;
		}

		/// <summary>
		/// A prefab line names a component, so a type of the same name that is not one (say, a test
		/// runner's own Transform) is passed over.
		/// </summary>
		private static Type LoadedType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies()
				.SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
				.FirstOrDefault(t => (t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t));
		}
	}

	/// <summary>
	/// Reads a local file (a path or a file:// address); there is no network, so any other address
	/// answers with an error.
	/// </summary>
	public class WWW : CustomYieldInstruction
	{
		public string text { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public string url { get; private set; }
		private readonly int _readyFrame;

		public WWW(string url)
		{
			this.url = url;
			_readyFrame = Time.frameCount + 1;
			var path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
			if (url.Contains("://") && !url.StartsWith("file://"))
				error = "Cannot connect to destination host";
			else if (!File.Exists(path))
				error = "Couldn't open file " + path;
			else
			{
				bytes = File.ReadAllBytes(path);
				text = File.ReadAllText(path);
			}
		}

		public bool isDone
		{
			get { return Time.frameCount >= _readyFrame; }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// No shaders exist without a renderer.
		/// </summary>
		public static Shader Find(string name)
		{
			return null;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
		public bool enabled = true;

		/// <summary>
		/// The world box of the unit mesh drawn under its transform.
		/// </summary>
		public Bounds bounds
		{
			get { return Bounds.Around(transform, Vector3.zero, Vector3.one); }
		}

		internal override Component CloneFor(GameObject owner)
		{
			var copy = (Renderer)base.CloneFor(owner);
			copy.material = new Material { shader = material.shader, color = material.color };
			return copy;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	/// <summary>
	/// Draws nothing; each frame after LateUpdate an enabled camera "renders", and the scripts on its
	/// object then get OnPostRender, as in the engine.
	/// </summary>
	public class Camera : Behaviour
	{
	}

	/// <summary>
	/// Editor drawing; nothing is drawn.
	/// </summary>
	public static class Gizmos
	{
		public static Color color;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}

	public class AudioClip : Object
	{
	}

	/// <summary>
	/// Keeps what is set on it and whether it plays; no sound is made.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DisallowMultipleComponent : Attribute
	{
	}
}
