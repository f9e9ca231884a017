/*
 * On Awake it restores the normal time scale, turns NPC logging off outside the editor and then
 * calls AppLoaderCutscene.Init.
 */
namespace Assets.Scripts.Cutscene
{
    using UnityEngine;

    public class EnterPointCutscene : MonoBehaviour
    {
        public static CutsceneController.CutscenesEn Cutscene;

        public Vector2 ScreenOverride = new Vector2(640, 480);
        public bool Override = true;

        public static bool LogNpc = true;

        void Awake()
        {
            Time.timeScale = 1f;
            if (!Application.isEditor)
                LogNpc = false;

            AppLoaderCutscene.Init();
        }
    }
}
