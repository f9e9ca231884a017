using System;
using System.Linq;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The pointer's part in the interface (the start's --ui option): "10:MenuWindow/SaveButton" clicks
	/// the button of that name in that window under UIRoot at frame 10, "12:SavePublishWindow/TitleInput=Party"
	/// types Party into that input. Each act prints the windows then shown, with their panel's place
	/// and the buttons that show.
	/// </summary>
	public static class InterfaceInput
	{
		public static void Act(string script, int frame)
		{
			foreach (var entry in script.Split(',').Where(e => e.StartsWith(frame + ":")))
			{
				var parts = entry.Substring(entry.IndexOf(':') + 1).Split(new[] { '=' }, 2);
				var path = parts[0].Split('/');
				var root = GameObject.Find("UIRoot").transform;
				var part = GOManager.GetAllChilds(root.Find(path[0]).gameObject).First(g => g.name == path[1]);
				if (parts.Length > 1) part.GetComponent<UIInput>().value = parts[1];
				else part.GetComponent<UIButton>().OnClick();
				Console.WriteLine("Frame " + frame + ": " + parts[0] + (parts.Length > 1 ? " = " + parts[1] : " clicked") + "; shown: " + string.Join(", ",
					root.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name + " " + t.Find("Clip").localPosition + " ["
						+ string.Join(" ", t.GetComponentsInChildren<UIButton>().Select(b => b.name)) + "]")));
			}
		}
	}
}
