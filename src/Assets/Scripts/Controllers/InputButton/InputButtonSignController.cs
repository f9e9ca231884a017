using InControl;

namespace Assets.Scripts.Controllers.InputButton
{
    /// <summary>
    /// Chooses the button signs shown to the player: the keyboard's keys, or the buttons of the
    /// InControl pad in use.
    /// </summary>
    public partial class InputButtonSignController
    {
        private static InputButtonSignController _instance;

        /// <summary>
        /// True when the signs show the pad's buttons.
        /// </summary>
        private bool _isPad;

        public static InputButtonSignController Instance
        {
            get { return _instance ?? (_instance = new InputButtonSignController()); }
        }

        /// <summary>
        /// Takes the device in use as the scene starts: the pad when InControl has an active device,
        /// the keyboard otherwise.
        /// </summary>
        public void Init()
        {
            var device = InputManager.ActiveDevice;
            _isPad = device != null && device != InputDevice.Null;
        }
    }
}
