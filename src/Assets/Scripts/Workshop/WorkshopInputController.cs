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
        /// The editor leaves the input of this frame alone: whatever called this has used it up.
        /// </summary>
        public static void SkipUpdateFrame()
        {
            _skippedFrame = Time.frameCount;
        }
    }
}
