using UnityEngine;

namespace App.View.Screens
{
    /// <summary>
    /// A screen of the interface: a prefab of a bundle (a folder under Resources) shown at a
    /// depth, with the child parts that the subclass builds in InitChilds and tears down in
    /// DestructChilds. A higher depth is drawn nearer the camera.
    /// </summary>
    public abstract class ScreenComponent
    {
        private const string DEFAULT_BUNDLE = "screen";

        private string _bundle = DEFAULT_BUNDLE;
        private string _prefab;
        private int _depth;
        protected GameObject _clip;

        protected ScreenComponent(string prefab, int depth)
        {
            _prefab = prefab;
            _depth = depth;
        }

        public virtual void PreInit()
        {
        }

        protected void SetBundlPrefab(string bundle, string prefab)
        {
            _bundle = bundle;
            _prefab = prefab;
        }

        public void Init()
        {
            Init(_depth);
        }

        /// <summary>
        /// Builds the screen from its prefab, hidden, and its children.
        /// </summary>
        public void Init(int depth)
        {
            _depth = depth;
            PreInit();
            _clip = Object.Instantiate(Resources.Load<GameObject>(_bundle + "/" + _prefab));
            _clip.name = _prefab;
            _clip.transform.localPosition = new Vector3(0f, 0f, -_depth);
            InitChilds();
            _clip.SetActive(false);
        }

        public bool IsShown
        {
            get { return _clip != null && _clip.activeSelf; }
        }

        public void Show()
        {
            _clip.SetActive(true);
            OnShow();
            OnCompleteShow();
        }

        /// <summary>
        /// A screen that is not shown stays as it is.
        /// </summary>
        public void Hide()
        {
            if (_clip == null || !_clip.activeSelf)
                return;

            OnHide();
            _clip.SetActive(false);
        }

        /// <summary>
        /// Hides the screen, tears down its children and destroys its objects.
        /// </summary>
        public void Destruct()
        {
            Hide();
            DestructChilds();
            Object.Destroy(_clip);
            _clip = null;
        }

        /// <summary>
        /// Moves a list screen's selection by step entries, as menu input asks; other screens
        /// have none.
        /// </summary>
        public virtual void MoveSelection(int step)
        {
        }

        protected virtual void InitChilds()
        {
        }

        protected virtual void DestructChilds()
        {
        }

        protected virtual void OnShow()
        {
        }

        public virtual void OnCompleteShow()
        {
        }

        protected virtual void OnHide()
        {
        }
    }
}
