/*
 * Startup for the cutscene scene: it reads settings from the EnterPointCutscene component on the
 * object named EnterPoint, initializes the display, frame, input sign, object and aligner managers
 * in sequence, hides the cursor, and starts the cutscene controller last with the static
 * EnterPointCutscene.Cutscene.
 */
using UnityEngine;
using DisplayManager = Assets.Scripts.Core.DisplayManager.DisplayController;
using GOManager = Assets.Scripts.Core.GameObjectManager.GOManager;
using InputButtonSignController = Assets.Scripts.Controllers.InputButton.InputButtonSignController;
using AlignerController = Assets.Scripts.Core.AlignManager.AlignerController;
using FrameCreator = Assets.Scripts.Core.FrameManager.FrameCreator;
namespace Assets.Scripts.Cutscene
{
    public static class AppLoaderCutscene
    {
        public static bool Init()
        {
            var enterPoint = GameObject.Find("EnterPoint").GetComponent<EnterPointCutscene>();
            // The int casts truncate the screen override floats, so 1280.9 becomes 1280.
            DisplayManager.Init(enterPoint.Override, (int)enterPoint.ScreenOverride.x, (int)enterPoint.ScreenOverride.y, 1f);
            FrameCreator.Init();
            InputButtonSignController.Instance.Init();
            GOManager.Init();
            AlignerController.Init();
            AlignerController.UpdateEditorScene();
            Cursor.visible = false;
            CutsceneController.Init(EnterPointCutscene.Cutscene);
            return true;
        }
    }
}
