using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.AlignManager
{
    /// <summary>
    /// Keeps the scene's tk2d cameras in line with the display size. In a build the cameras follow
    /// the real screen by themselves; the editor's game view ignores the size that DisplayController
    /// sets, so there the cameras are made to preview it.
    /// </summary>
    public static class AlignerController
    {
        private static readonly List<tk2dCamera> Cameras = new List<tk2dCamera>();

        /// <summary>
        /// Takes the tk2d cameras of the scene that has just loaded.
        /// </summary>
        public static void Init()
        {
            Cameras.Clear();
            Cameras.AddRange(Object.FindObjectsOfType<tk2dCamera>());
        }

        /// <summary>
        /// In the editor, makes each camera show the screen size; in a build it does nothing.
        /// </summary>
        public static void UpdateEditorScene()
        {
            if (!Application.isEditor)
                return;

            foreach (var camera in Cameras)
            {
                if (camera == null)
                    continue;

                camera.forceResolutionInEditor = true;
                camera.forceResolution = new Vector2(Screen.width, Screen.height);
            }
        }
    }
}
