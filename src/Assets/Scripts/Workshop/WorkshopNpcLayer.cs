using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Workshop
{
    /// <summary>
    /// The level editor's marker on an NPC spawner: a sprite in the spawner's colour under its
    /// label, made below the spawner's object the first time it is needed.
    /// </summary>
    public class WorkshopNpcLayer
    {
        private GameObject _layer;
        private tk2dSprite _renderer;
        private tk2dTextMesh _label;

        /// <summary>
        /// False again once the layer's objects are gone with their spawner.
        /// </summary>
        public bool IsInit()
        {
            return _layer != null;
        }

        public void Init(GameObject parent)
        {
            _layer = new GameObject("WsLayer");
            GOManager.SetParent(parent, _layer, false);

            var rendererObject = new GameObject("Renderer");
            GOManager.SetParent(_layer, rendererObject, false);
            _renderer = rendererObject.AddComponent<tk2dSprite>();

            var labelObject = new GameObject("Label");
            GOManager.SetParent(_layer, labelObject, false);
            _label = labelObject.AddComponent<tk2dTextMesh>();
        }

        public void SetActive(bool state)
        {
            _layer.SetActive(state);
        }

        public void SetLabel(string label)
        {
            _label.text = label;
            _label.Commit();
        }

        public void SetColor(Color color)
        {
            _renderer.color = color;
        }

        public GameObject GetRendererObject()
        {
            return _renderer.gameObject;
        }
    }
}
