/*
 * Hover-highlight button driven by Unity's mouse events on this object. Start shows the "normal"
 * child and hides "selected". Entering and leaving the object toggles "selected", and press and
 * release call the callbacks set through ActOnMouseDown and ActOnMouseUp. ChangeOnClick turns it
 * into a two-state toggle that swaps both children's sprites in the "scGui" collection.
 */
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.SpriteManager;
using UnityEngine;


namespace Assets.Scripts.Controllers.Game
{
    public class Button : MonoBehaviour
    {
        private GameObject _clip;
        private GameObject _selected;
        private GameObject _normal;
        private bool _isSelected;
        private System.Action _onMouseDown = null;
        private System.Action _onMouseUp = null;
        private System.Action _change = null;
        private bool _on;
        private string _from;
        private string _to;

        void Start()
        {
            _clip = gameObject;
            _selected = GOManager.GetChildByName(_clip, "selected");
            _normal = GOManager.GetChildByName(_clip, "normal");
            _isSelected = false;
            _selected.SetActive(false);
            _normal.SetActive(true);
        }

        public void ChangeOnClick(string from, string to)
        {
            _from = from;
            _to = to;
            _change = Change;
        }

        /// <summary>
        /// Picks sprite names by the current _on state: false shows _to and true shows _from. The
        /// selected child gets the same name plus "Highlight".
        /// </summary>
        private void Change()
        {
            if (_on)
            {
                SpriteManager.SetSprite(_selected.GetComponent<tk2dSprite>(), "scGui", _from + "Highlight");
                SpriteManager.SetSprite(_normal.GetComponent<tk2dSprite>(), "scGui", _from);
            }
            else
            {
                SpriteManager.SetSprite(_selected.GetComponent<tk2dSprite>(), "scGui", _to + "Highlight");
                SpriteManager.SetSprite(_normal.GetComponent<tk2dSprite>(), "scGui", _to);
            }
        }

        public void Select(bool act = true)
        {
            // Checked because Select can be called before Start has found the child.
            if (_selected != null)
            {
                _selected.SetActive(act);
            }
            _isSelected = act;
        }

        public bool IsSelected()
        {
            return _isSelected;
        }

        public void ActOnMouseDown(System.Action act)
        {
            _onMouseDown = act;
        }

        public void ActOnMouseUp(System.Action act)
        {
            _onMouseUp = act;
        }

        public void OnMouseEnter()
        {
            Select();
        }

        public void OnMouseExit()
        {
            Select(false);
        }

        public void OnMouseDown()
        {
            if (_change != null) _change();
            if (_onMouseDown != null) _onMouseDown();
        }

        public void OnMouseUp()
        {
            // Both press and release run _change before _on flips. A click that starts with _on
            // false sets the _to sprites twice and leaves _on true, and the next click switches
            // back to _from.
            if (_change != null) _change();
            _on = !_on;
            if (_onMouseUp != null) _onMouseUp();
        }
    }
}
