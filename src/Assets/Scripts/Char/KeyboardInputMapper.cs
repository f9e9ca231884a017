using System.Collections.Generic;
using Assets.Scripts.Controllers.Game;
using UnityEngine;

namespace Assets.Scripts.Char
{
	/// <summary>
	/// The keyboard's side of the controls, on the scene object tagged "KeyboardMapper": which keys
	/// move the player and which ask for each game event.
	/// </summary>
	public class KeyboardInputMapper : MonoBehaviour
	{
		private static readonly Dictionary<GameEventE, KeyCode[]> ActionKeys = new Dictionary<GameEventE, KeyCode[]>
		{
			{ GameEventE.Attack, new[] { KeyCode.Space } },
			{ GameEventE.PickBody, new[] { KeyCode.F } },
			{ GameEventE.UseEnvironment, new[] { KeyCode.E } },
			{ GameEventE.UseItem, new[] { KeyCode.R } },
			{ GameEventE.Dance, new[] { KeyCode.X } },
			{ GameEventE.Sprint, new[] { KeyCode.LeftShift, KeyCode.RightShift } },
			{ GameEventE.ShowSuspect, new[] { KeyCode.Tab } }
		};

		/// <summary>
		/// Events that last while their key is held, as the pad's dance button, triggers and aim do;
		/// the others count once, in the frame their key goes down.
		/// </summary>
		private static readonly HashSet<GameEventE> HeldActions = new HashSet<GameEventE>
		{
			GameEventE.Dance, GameEventE.Sprint, GameEventE.ShowSuspect
		};

		/// <summary>
		/// -1, 0 or 1 along "Horizontal" (left/right: A/D or the arrows) or "Vertical" (down/up:
		/// S/W or the arrows); opposite keys held together cancel out. Any other axis is 0.
		/// </summary>
		public float GetAxis(string axisName)
		{
			switch (axisName)
			{
				case "Horizontal":
					return Axis(new[] { KeyCode.A, KeyCode.LeftArrow }, new[] { KeyCode.D, KeyCode.RightArrow });
				case "Vertical":
					return Axis(new[] { KeyCode.S, KeyCode.DownArrow }, new[] { KeyCode.W, KeyCode.UpArrow });
			}
			return 0f;
		}

		/// <summary>
		/// Whether the keys of the event ask for it in this frame; an event with no key never does.
		/// </summary>
		public bool GetAction(GameEventE gameEvent)
		{
			KeyCode[] keys;
			if (!ActionKeys.TryGetValue(gameEvent, out keys))
				return false;

			var held = HeldActions.Contains(gameEvent);
			foreach (var key in keys)
			{
				if (held ? Input.GetKey(key) : Input.GetKeyDown(key))
					return true;
			}
			return false;
		}

		private static float Axis(KeyCode[] negative, KeyCode[] positive)
		{
			return (AnyHeld(positive) ? 1f : 0f) - (AnyHeld(negative) ? 1f : 0f);
		}

		private static bool AnyHeld(KeyCode[] keys)
		{
			foreach (var key in keys)
			{
				if (Input.GetKey(key))
					return true;
			}
			return false;
		}
	}
}
