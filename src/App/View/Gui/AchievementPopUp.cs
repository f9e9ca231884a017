using System.Collections.Generic;
using Assets.Scripts.Controllers.Game.AchievementController;
using Assets.Scripts.Controllers.Game.AchievementController.GOG;
using UnityEngine;

namespace App.View.Gui
{
	/// <summary>
	/// The pop-up that announces an unlocked achievement: its name and description are shown for
	/// a few seconds, one achievement after another. The pop-up object is made on the first
	/// unlock and kept across levels.
	/// </summary>
	public class AchievementPopUp : MonoBehaviour
	{
		private const float SHOW_TIME = 3f;

		private static AchievementPopUp instance;

		private readonly Queue<string[]> pending = new Queue<string[]>();
		private GameObject panel;
		private tk2dTextMesh title;
		private tk2dTextMesh description;
		private float hideTime;

		public static void ShowAchievement(GOGStatsAndAchievements.GOGAchievement_t achievement)
		{
			Show(achievement.name, achievement.description);
		}

		public static void ShowAchievement(SteamStatsAndAchievements.SteamAchievement_t achievement)
		{
			Show(achievement.name, achievement.description);
		}

		private static void Show(string name, string desc)
		{
			if (instance == null)
			{
				GameObject go = new GameObject("AchievementPopUp");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<AchievementPopUp>();
			}
			instance.pending.Enqueue(new[] { name, desc });
		}

		void Awake()
		{
			panel = new GameObject("Panel");
			panel.transform.parent = transform;
			title = new GameObject("Title").AddComponent<tk2dTextMesh>();
			title.transform.parent = panel.transform;
			description = new GameObject("Description").AddComponent<tk2dTextMesh>();
			description.transform.parent = panel.transform;
			panel.SetActive(false);
		}

		/// <summary>
		/// Shows the next waiting achievement once the current one has had its time.
		/// </summary>
		void Update()
		{
			if (Time.time < hideTime)
			{
				return;
			}
			if (pending.Count == 0)
			{
				panel.SetActive(false);
				return;
			}
			string[] next = pending.Dequeue();
			title.text = next[0];
			title.Commit();
			description.text = next[1];
			description.Commit();
			panel.SetActive(true);
			hideTime = Time.time + SHOW_TIME;
		}
	}
}
