using UnityEngine;

namespace Assets.Scripts.Workshop
{
    /// <summary>
    /// The level editor's mouse and keyboard input.
    /// </summary>
    public static class WorkshopInputController
    {
        private static int _skippedFrame = -1;

        /// <summary>
        /// Whether the editor takes the mouse's and the keyboard's input; a window that holds the
        /// input turns them off until it gives the input back.
        /// </summary>
        public static bool IsMouseAccess { get; private set; } = true;
        public static bool IsKeyboardAccess { get; private set; } = true;

        public static void SetInputAccess(bool mouse, bool keyboard)
        {
            IsMouseAccess = mouse;
            IsKeyboardAccess = keyboard;
        }

        /// <summary>
        /// The editor leaves the input of this frame alone: whatever called this has used it up.
        /// </summary>
        public static void SkipUpdateFrame()
        {
            _skippedFrame = Time.frameCount;
        }
    }
}
