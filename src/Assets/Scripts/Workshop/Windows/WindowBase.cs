/*
 * Init wraps a panel: it finds the "Clip" and "DragContent" children, hides the panel and
 * registers the window with WindowsController under its id. Subclasses call Init first, since
 * every other method uses the panel it stores, then add buttons through AddButton. ShowInWindow
 * and HideOutWindow only switch the panel's active state and then run the optional callback.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Workshop.Windows
{
    /// <summary>
    /// A level editor window: a panel whose "Clip" frame holds the "DragContent" with its buttons.
    /// A window starts hidden.
    /// </summary>
    public class WindowBase
    {
        private readonly List<ButtonBase> _buttons = new List<ButtonBase>();
        private UIPanel _panel;

        public WindowsController.WindowTidE WindowTid { get; private set; }
        public GameObject Clip { get; private set; }
        public GameObject DragContent { get; private set; }

        /// <summary>
        /// Whether the window stays while the level is played from the editor.
        /// </summary>
        public bool CanShowInPlayMode { get; protected set; }

        protected void Init(UIPanel panel, WindowsController.WindowTidE windowTid)
        {
            _panel = panel;
            // WindowTid must be set before AddWindow, which stores the window under it; a second
            // window with the same id replaces the first.
            WindowTid = windowTid;
            Clip = GOManager.GetChildByName(panel.gameObject, "Clip");
            DragContent = GOManager.GetChildByName(Clip, "DragContent");
            _panel.gameObject.SetActive(false);
            WindowsController.AddWindow(this);
        }

        protected ButtonBase AddButton(UIButton button, Action onClick)
        {
            var buttonBase = new ButtonBase(button, onClick);
            _buttons.Add(buttonBase);
            return buttonBase;
        }

        protected void SetPosition(Vector3 position)
        {
            // Local position, so it is relative to the panel's parent.
            _panel.transform.localPosition = position;
        }

        public void ShowInWindow(Action onShow)
        {
            _panel.gameObject.SetActive(true);
            if (onShow != null)
                onShow();
        }

        public void HideOutWindow(Action onHide)
        {
            _panel.gameObject.SetActive(false);
            if (onHide != null)
                onHide();
        }
    }
}
