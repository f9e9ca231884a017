using System.Collections.Generic;
using App.Data;
using UnityEngine;

namespace App.View.Gui
{
	/// <summary>
	/// The viewers screen: one line per viewer of AppData.UserList with the viewer's points, laid
	/// out top down. While the screen is in the scene, every update of the list from the server
	/// shows the new list.
	/// </summary>
	public class TwitchUsersScrn : MonoBehaviour
	{
		private const float ROW_HEIGHT = 20f;

		private static TwitchUsersScrn instance;

		private readonly List<GameObject> rows = new List<GameObject>();

		void Awake()
		{
			instance = this;
			Refresh();
		}

		void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}

		public static void RefreshActiveUsers()
		{
			if (instance != null)
			{
				instance.Refresh();
			}
		}

		private void Refresh()
		{
			foreach (GameObject row in rows)
			{
				Destroy(row);
			}
			rows.Clear();
			foreach (FriendData user in AppData.UserList)
			{
				tk2dTextMesh line = new GameObject(user.Uid).AddComponent<tk2dTextMesh>();
				line.transform.parent = transform;
				line.transform.localPosition = new Vector3(0f, -ROW_HEIGHT * rows.Count, 0f);
				line.text = user.Uid + "  " + user.Points;
				line.Commit();
				rows.Add(line.gameObject);
			}
		}
	}
}
