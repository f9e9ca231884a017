// Stand-in for the InControl input-device library: one device whose button states are set by the start or a test.
using UnityEngine;

namespace InControl
{
	public static class InputManager
	{
		private static readonly InputDevice Device = new InputDevice();

		public static InputDevice ActiveDevice
		{
			get { return Device; }
		}
	}

	public class InputDevice
	{
		public static readonly InputDevice Null = new InputDevice();
		public readonly InputControl Action1 = new InputControl();
		public readonly InputControl Action2 = new InputControl();
		public readonly InputControl Action3 = new InputControl();
		public readonly InputControl Action4 = new InputControl();
	}

	/// <summary>
	/// One button. A state set before a frame holds from that frame on; WasPressed and WasReleased
	/// are true only in the frame (Time.frameCount) in which the state changed.
	/// </summary>
	public class InputControl
	{
		private bool _state;
		private bool _previous;
		private int _changedAt = -1;

		/// <summary>
		/// Stand-in only: presses (true) or releases (false) the button.
		/// </summary>
		public void SetState(bool pressed)
		{
			if (Time.frameCount != _changedAt) _previous = _state;
			_state = pressed;
			_changedAt = Time.frameCount;
		}

		public bool IsPressed
		{
			get { return _state; }
		}

		public bool WasPressed
		{
			get { return _state && !_previous && Time.frameCount == _changedAt; }
		}

		public bool WasReleased
		{
			get { return !_state && _previous && Time.frameCount == _changedAt; }
		}
	}
}
