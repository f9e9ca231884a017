// Stand-in for the InControl input-device library: one device whose attachment, buttons and sticks are set by the start or a test.
using System.Collections.Generic;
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

		/// <summary>
		/// The attached devices: the one device, once the start or a test attaches it.
		/// </summary>
		public static List<InputDevice> Devices
		{
			get { return Device.IsAttached ? new List<InputDevice> { Device } : new List<InputDevice>(); }
		}
	}

	public class InputDevice
	{
		public static readonly InputDevice Null = new InputDevice();
		public readonly InputControl Action1 = new InputControl();
		public readonly InputControl Action2 = new InputControl();
		public readonly InputControl Action3 = new InputControl();
		public readonly InputControl Action4 = new InputControl();
		public readonly InputControl LeftStickX = new InputControl();
		public readonly InputControl LeftStickY = new InputControl();
		public readonly InputControl LeftTrigger = new InputControl();
		public readonly InputControl RightTrigger = new InputControl();
		public readonly InputControl RightBumper = new InputControl();
		public readonly InputControl DPadUp = new InputControl();
		public readonly InputControl DPadDown = new InputControl();
		public readonly InputControl DPadLeft = new InputControl();
		public readonly InputControl DPadRight = new InputControl();

		/// <summary>
		/// Stand-in only: set by the start or a test.
		/// </summary>
		public bool IsAttached;

		/// <summary>
		/// Any of the device's buttons went down in this frame.
		/// </summary>
		public bool AnyButtonWasPressed
		{
			get
			{
				return Action1.WasPressed || Action2.WasPressed || Action3.WasPressed || Action4.WasPressed ||
					LeftTrigger.WasPressed || RightTrigger.WasPressed || RightBumper.WasPressed ||
					DPadUp.WasPressed || DPadDown.WasPressed || DPadLeft.WasPressed || DPadRight.WasPressed;
			}
		}
	}

	/// <summary>
	/// One button or axis (-1..1; not 0 is pressed). A state set before a frame holds from that
	/// frame on; WasPressed and WasReleased are true only in the frame (Time.frameCount) in which the
	/// state changed.
	/// </summary>
	public class InputControl
	{
		private bool _state;
		private bool _previous;
		private int _changedAt = -1;

		public float Value { get; private set; }

		public static implicit operator float(InputControl control)
		{
			return control.Value;
		}

		/// <summary>
		/// Stand-in only: presses (true) or releases (false) the button.
		/// </summary>
		public void SetState(bool pressed)
		{
			SetValue(pressed ? 1f : 0f);
		}

		/// <summary>
		/// Stand-in only: moves the axis.
		/// </summary>
		public void SetValue(float value)
		{
			if (Time.frameCount != _changedAt) _previous = _state;
			Value = value;
			_state = value != 0f;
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
