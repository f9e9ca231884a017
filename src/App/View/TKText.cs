using UnityEngine;

namespace App.View
{
    /// <summary>
    /// A text label: the text mesh on a GUI object.
    /// </summary>
    public class TKText
    {
        private readonly tk2dTextMesh _textMesh;

        public TKText(GameObject container)
        {
            _textMesh = container.GetComponent<tk2dTextMesh>();
        }

        /// <summary>
        /// Shows the text and rebuilds the mesh.
        /// </summary>
        public void SetText(string text)
        {
            _textMesh.text = text;
            _textMesh.Commit();
        }
    }
}
