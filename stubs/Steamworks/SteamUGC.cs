// Stand-in for the Steam workshop upload service: no network; each request answers a few frames later, as the service's callbacks do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	public static class SteamUGC
	{
		private const int ANSWER_FRAMES = 5;
		private static readonly HashSet<ulong> Items = new HashSet<ulong>();
		private static ulong _lastItemId;

		/// <summary>
		/// Makes a new, empty workshop item and answers with its id.
		/// </summary>
		public static void CreateItem(Action<ulong> onCreated)
		{
			var id = ++_lastItemId;
			Items.Add(id);
			Answer(() => onCreated(id));
		}

		/// <summary>
		/// Uploads an item's title, description and content file; answers false for an item that
		/// was never made or a content file that does not exist.
		/// </summary>
		public static void SubmitItemUpdate(ulong itemId, string title, string description, string contentPath, Action<bool> onSubmitted)
		{
			var ok = Items.Contains(itemId) && System.IO.File.Exists(contentPath);
			Answer(() => onSubmitted(ok));
		}

		private static void Answer(Action answer)
		{
			var go = new GameObject("SteamUGCCallback");
			var callback = go.AddComponent<SteamUGCCallback>();
			callback.Frames = ANSWER_FRAMES;
			callback.Answer = answer;
		}
	}

	internal class SteamUGCCallback : MonoBehaviour
	{
		public int Frames;
		public Action Answer;

		void Update()
		{
			if (--Frames > 0) return;
			Destroy(gameObject);
			Answer();
		}
	}
}
