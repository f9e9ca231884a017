using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The engine's part of each level: the objects that the game's code finds by name, with their
	/// components and children.
	/// </summary>
	public static class Levels
	{
		public const string CUTSCENE = "Cutscene";
		public const string LEVEL = "Level";
		public const string MAIN_MENU = "MainMenu";
		public const string CREDITS = "Credits";

		public static void Register()
		{
			PlayerLoop.RegisterLevel(CUTSCENE, BuildCutscene);
			PlayerLoop.RegisterLevel(LEVEL, () => BuildScene("Levels/Level"));
			PlayerLoop.RegisterLevel(MAIN_MENU, () => BuildScene("Levels/MainMenu"));
			PlayerLoop.RegisterLevel(CREDITS, () => BuildScene("Levels/Credits"));
		}

		/// <summary>
		/// Each child of the scene asset becomes a root object of the level.
		/// </summary>
		private static void BuildScene(string path)
		{
			foreach (Transform root in Resources.Load<GameObject>(path).transform)
				Object.Instantiate(root.gameObject).name = root.name;
		}

		private static GameObject Create(string name, Transform parent = null)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			return go;
		}

		/// <summary>
		/// The cutscene scene; EnterPointCutscene.Cutscene names the cutscene that plays.
		/// </summary>
		private static void BuildCutscene()
		{
			var enterPoint = Create("EnterPoint");
			enterPoint.AddComponent<EnterPointCutscene>();
			enterPoint.AddComponent<CutsceneController>();
			Create("AssetRootCutscene");
			Create("CameraZoom").AddComponent<tk2dCamera>();
			var cinematicCamera = Create("CameraCinematic");
			cinematicCamera.AddComponent<tk2dCamera>();
			var cinematic = Create("Cinematic", cinematicCamera.transform);
			Create("Progress", cinematic.transform).AddComponent<tk2dClippedSprite>();
			Create("Logo").AddComponent<tk2dSprite>();
		}
	}
}
