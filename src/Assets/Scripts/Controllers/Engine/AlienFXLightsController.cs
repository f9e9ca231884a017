using AlienFXManagedWrapper;
using UnityEngine;

namespace Assets.Scripts.Controllers.Engine
{
    /// <summary>
    /// Shows game events on the player's lighting device: all its lights take the event's colour
    /// for a moment and then go dark. Without a device, or without its library, events are ignored.
    /// </summary>
    public class AlienFXLightsController : MonoBehaviour
    {
        // Colours as the device takes them: 0xBBRRGGBB, BB the brightness.
        private const uint KILL_COLOR = 0xFFFF0000;
        private const uint WIN_COLOR = 0xFFFFD700;
        private static readonly uint[] DanceColors = { 0xFFFF00FF, 0xFF00FFFF, 0xFFFFFF00, 0xFF00FF00 };

        /// <summary>
        /// Seconds an event's colour stays on.
        /// </summary>
        private const float EFFECT_TIME = 1f;

        /// <summary>
        /// Seconds each colour of the dance lasts.
        /// </summary>
        private const float DANCE_COLOR_TIME = 0.25f;

        private static AlienFXLightsController _instance;

        private ILightFXController _lightFx;
        private bool _isAvailable;
        private float _effectTimeLeft;

        /// <summary>
        /// Made on first use, with the device opened, and kept across levels.
        /// </summary>
        public static AlienFXLightsController Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("AlienFXLightsController");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<AlienFXLightsController>();
                    _instance.Init();
                }
                return _instance;
            }
        }

        private void Init()
        {
            _lightFx = new LightFXController();
            _isAvailable = _lightFx.LFX_Initialize() == LFX_Result.LFX_Success;
            if (!_isAvailable)
            {
                Debug.Log("AlienFXLightsController: no lighting device");
                return;
            }
            _lightFx.LFX_Reset();
            _lightFx.LFX_Update();
        }

        public void PlayKillLight()
        {
            Show(KILL_COLOR);
        }

        public void PlayWinLight()
        {
            Show(WIN_COLOR);
        }

        /// <summary>
        /// Called on every frame of the dance; the colours take turns as it goes on.
        /// </summary>
        public void PlayDanceLight()
        {
            Show(DanceColors[(int)(Time.time / DANCE_COLOR_TIME) % DanceColors.Length]);
        }

        private void Show(uint color)
        {
            if (!_isAvailable)
                return;

            _lightFx.LFX_Light(LFX_Position.LFX_All, color);
            _lightFx.LFX_Update();
            _effectTimeLeft = EFFECT_TIME;
        }

        private void Update()
        {
            if (_effectTimeLeft <= 0f)
                return;

            _effectTimeLeft -= Time.deltaTime;
            if (_effectTimeLeft > 0f)
                return;

            _lightFx.LFX_Reset();
            _lightFx.LFX_Update();
        }

        private void OnDestroy()
        {
            if (_isAvailable)
                _lightFx.LFX_Release();
            _isAvailable = false;
            if (_instance == this)
                _instance = null;
        }
    }
}
