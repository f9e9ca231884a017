/*
 * Reads one player's input from an InControl gamepad and, for player 1 only, from the keyboard
 * mapper, and exposes it as movement axes and action flags. Init must run first: it stores the
 * player id and finds the KeyboardMapper-tagged object that the properties use. Every property
 * read calls CheckGamepad again, which picks the active device in single play and device
 * playerId-1 in local co-op. UpdateCode collects key and button releases into keyPressSequence.
 * When the sequence equals one of the two code strings, the method kills every NPC that is not a
 * player.
 */
using UnityEngine;
using InControl;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Npc;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.Npc;

namespace Assets.Scripts.Char
{
	public class CharController : MonoBehaviour
	{
		public string keyPressSequence = string.Empty;
		public const string KONAMI_CODE = "ABYXA";
		public const string DOOM_CODE = "IDDQD";
		private InputDevice _gamepad;

		public bool IsGamepad = false;

		private int _lastFrameCount = 0;

		KeyboardInputMapper keyboardInputMapper;

		/// <summary>
		/// The id is 1-based. Player 1 is the only one with keyboard input, and player N uses
		/// gamepad N-1 in co-op.
		/// </summary>
		int _playerId;

		public void Init (int playerId)
		{
			Debug.Log ("!!PLAYERID: " + playerId);
			Debug.Log ("!!GAMETYPE: " + GameController.Instance.GameType);
			_playerId = playerId;

			_gamepad = GetActiveDevice ();
			keyboardInputMapper = GameObject.FindGameObjectWithTag ("KeyboardMapper").GetComponent<KeyboardInputMapper> ();
		}


		InputDevice GetActiveDevice ()
		{
			if (GameController.Instance.GameType == GameController.GameTypeE.Single) {
				return InputManager.ActiveDevice;
			} else if (GameController.Instance.GameType == GameController.GameTypeE.LocalCoop && InputManager.Devices.Count >= _playerId) {
				return InputManager.Devices [_playerId - 1];
			}

			return null;
		}

		public bool CheckGamepad ()
		{
			_gamepad = GetActiveDevice ();
			// InControl's InputDevice.Null placeholder is treated the same as having no device.
			if (_gamepad != null && _gamepad != InputDevice.Null && _gamepad.IsAttached) {
				return true;
			} else {
				return false;
			}
		}

		public float Hor {
			get {
				// The stick takes priority only when it is off centre. At exactly 0 the keyboard
				// axis is used, which is always 0 for players other than 1. For example, stick 0.4
				// with keyboard 1 gives 0.4, and stick 0 with keyboard 1 gives 1 for player 1.
				bool gamepadValid = (CheckGamepad () && _gamepad.LeftStickX != 0f);
				float keyboardValue = IsMainPlayer () ? keyboardInputMapper.GetAxis ("Horizontal") : 0f;
				float finalValue = gamepadValid ? _gamepad.LeftStickX.Value : keyboardValue;

				return finalValue;

			}
		}

		public float Vert {
			get {
				bool gamepadValid = (CheckGamepad () && _gamepad.LeftStickY != 0f);
				float keyboardValue = IsMainPlayer () ? keyboardInputMapper.GetAxis ("Vertical") : 0f;
				float finalValue = gamepadValid ? _gamepad.LeftStickY.Value : keyboardValue;
				
				return finalValue;
			}
		}

		public bool Walk {
			get {
				return Hor != 0f || Vert != 0f;
			}
		}

		public bool Dance {
			get {
				// Dance uses IsPressed, so it stays true while the button is held. Attack,
				// PickBody, Use and UseItem use WasPressed, which is true only on the frame of the
				// press.
				bool gamepadValid = CheckGamepad () && _gamepad.Action1.IsPressed;
				bool keyboardValid = IsMainPlayer () && keyboardInputMapper.GetAction (GameEventE.Dance);

				return gamepadValid || keyboardValid;
			}
		}

		public bool Attack {
			get {
				bool gamepadValid = CheckGamepad () && _gamepad.Action3.WasPressed;
				// && binds tighter than ||, so the animation checks apply to every player, not
				// only player 1. Attack stays true while any of the four attack animations is
				// playing, even with no button pressed.
				bool keyboardValid = IsMainPlayer () && keyboardInputMapper.GetAction (GameEventE.Attack)||
					(
						NpcController.GetPlayer(_playerId).GetNpcCompsData().AnimatorComp.IsPlaying("Attack")||
						NpcController.GetPlayer(_playerId).GetNpcCompsData().AnimatorComp.IsPlaying("Attack2")||
						NpcController.GetPlayer(_playerId).GetNpcCompsData().AnimatorComp.IsPlaying("Attack3")||
						NpcController.GetPlayer(_playerId).GetNpcCompsData().AnimatorComp.IsPlaying("LowKick"));

				return gamepadValid || keyboardValid;

				
			}
		}

		public bool Sprint {
			get {
				bool gamepadValid = CheckGamepad () && _gamepad.RightTrigger.IsPressed;
				bool keyboardValid = IsMainPlayer () && keyboardInputMapper.GetAction (GameEventE.Sprint);
				
				return gamepadValid || keyboardValid;
			}
		}



		public bool PickBody {
			get {
				bool gamepadValid = CheckGamepad () && _gamepad.Action2.WasPressed;
				bool keyboardValid = IsMainPlayer () && keyboardInputMapper.GetAction (GameEventE.PickBody);

				return gamepadValid || keyboardValid;
			}
		}

		public bool Use {
			get {
				bool gamepadValid = CheckGamepad () && _gamepad.Action4.WasPressed;
				bool keyboardValid = IsMainPlayer () && keyboardInputMapper.GetAction (GameEventE.UseEnvironment);

				return gamepadValid || keyboardValid;
			}
		}

		public bool UseItem {
			get {
				bool gamepadValid = CheckGamepad () && _gamepad.RightBumper.WasPressed;
				// The same precedence applies here: a playing BatonAttack animation makes UseItem
				// true for any player.
				bool keyboardValid = IsMainPlayer () && keyboardInputMapper.GetAction (GameEventE.UseItem)||
					(NpcController.GetPlayer(_playerId)
					 .GetNpcCompsData()
					 .AnimatorComp.IsPlaying("BatonAttack"));

				return gamepadValid || keyboardValid;
			}
		}

		public bool SuspDetect {
			get {
				bool gamepadValid = CheckGamepad () && _gamepad.LeftTrigger.IsPressed;
				// For player 1, the right mouse button also counts.
				bool keyboardValid = IsMainPlayer () && (Input.GetMouseButton (1) || keyboardInputMapper.GetAction (GameEventE.ShowSuspect));

				return gamepadValid || keyboardValid;
			}
		}



		public void UpdateCode ()
		{
			// The sequence is cleared once 700 frames have passed since _lastFrameCount. The timer
			// restarts at each clear and when a gamepad press starts an empty sequence. For
			// example, a sequence started at frame 1000 is cleared on the first call at frame 1700
			// or later.
			if (Time.frameCount - _lastFrameCount >= 700) {
					_lastFrameCount = Time.frameCount;
					keyPressSequence = string.Empty;
				}
				int length = keyPressSequence.Length;
				ReadGamePadRawInput ();
				// Only a gamepad press can restart the timer here, because the I, D and Q keys
				// below are appended after this check.
				if (length == 0 && keyPressSequence.Length == 1) {
						_lastFrameCount = Time.frameCount;
				}

				// Each key append returns before the match checks. A code completed by a key is
				// therefore matched on the next call, provided nothing else is appended first.
				if (Input.GetKeyUp (KeyCode.I)) {
					keyPressSequence += "I";
					return;
				} else if (Input.GetKeyUp (KeyCode.D)) {
					keyPressSequence += "D";
					return;
				} else if (Input.GetKeyUp (KeyCode.Q)) {
					keyPressSequence += "Q";
					return;
				}

				// Matching compares the whole string, so any extra character before a code blocks
				// the match until the next clear. Both codes clear the sequence, set the cheat-win
				// flag and kill every NPC whose StatusData.IsPlayer is false.
				if (keyPressSequence.Equals (KONAMI_CODE)) {
						keyPressSequence = string.Empty;
						GameController.Instance.IsWinGameWithCheat = true;
						NpcController.GetNpcList().ForEach (item => {
							if (!item.StatusData.IsPlayer) {
								item.Kill ();
							}
						});
				}
				if (keyPressSequence.Equals (DOOM_CODE)) {
					keyPressSequence = string.Empty;
					GameController.Instance.IsWinGameWithCheat = true;
					NpcController.GetNpcList().ForEach (item => {
						if (!item.StatusData.IsPlayer) {
							item.Kill ();
						}
					});
				}
		}

		public void ReadGamePadRawInput ()
		{
			if (!CheckGamepad ())
				return;

			
			// The else-if chain records at most one button per call: the first released button in
			// this order.
			if (_gamepad.DPadUp.WasReleased)
			{
				keyPressSequence += "U";
			}else if (_gamepad.DPadDown.WasReleased){
				// D-pad down and the keyboard D key both append "D".
				keyPressSequence += "D";
			}else if (_gamepad.DPadLeft.WasReleased){
				keyPressSequence += "L";
			}else if (_gamepad.DPadRight.WasReleased){
				keyPressSequence += "R";
			}else if (_gamepad.Action2.WasReleased){
				keyPressSequence += "B";
			}else if (_gamepad.Action1.WasReleased){
				keyPressSequence += "A";
			}else if (_gamepad.Action3.WasReleased){
				keyPressSequence += "X";
			}else if (_gamepad.Action4.WasReleased){
				keyPressSequence += "Y";
			}
		}

		bool IsMainPlayer ()
		{
			return _playerId == 1;
		}
	}
}
