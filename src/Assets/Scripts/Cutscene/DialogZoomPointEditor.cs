using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Assets.Scripts.Cutscene
{
    public class DialogZoomPointEditor
    {
        public DialogZoomPointEditor()
        {

        }
    }
}
