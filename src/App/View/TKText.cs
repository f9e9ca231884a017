using UnityEngine;

namespace App.View
{
    /// <summary>
    /// A text label: the text mesh on a GUI object.
    /// </summary>
    public class TKText
    {
        private readonly GameObject _container;
        private readonly tk2dTextMesh _textMesh;

        /// <summary>
        /// With show the label's object is shown at once; without it the object keeps its state, so a
        /// text that waits to appear stays hidden.
        /// </summary>
        public TKText(GameObject container, bool show = true)
        {
            _container = container;
            _textMesh = container.GetComponent<tk2dTextMesh>();
            if (show)
                container.SetActive(true);
        }

        /// <summary>
        /// Shows the text and rebuilds the mesh.
        /// </summary>
        public void SetText(string text)
        {
            _textMesh.text = text;
            _textMesh.Commit();
        }

        public void SetActive(bool active)
        {
            _container.SetActive(active);
        }

        public GameObject GetContainer()
        {
            return _container;
        }
    }
}
