namespace App.Loaders
{
    using UnityEngine;

    /// <summary>
    /// The start of the main menu, as EnterPointGame is of a gameplay level.
    /// </summary>
    public class EnterPointMainMenu : MonoBehaviour
    {
        public Vector2 ScreenOverride = new Vector2(640, 480);
        public bool Override = true;

        void Awake()
        {
            Time.timeScale = 1f;
            AppLoaderMainMenu.Init();
        }
    }
}
