using System.Collections.Generic;

namespace Assets.Scripts.Workshop.Windows
{
    /// <summary>
    /// The level editor's windows by id.
    /// </summary>
    public static class WindowsController
    {
        public enum WindowTidE
        {
            Menu,
            SavePublishWindow,
            ScrollButtonWindow
        }

        private static readonly Dictionary<WindowTidE, WindowBase> _windows = new Dictionary<WindowTidE, WindowBase>();

        /// <summary>
        /// Builds the editor's windows; the menu and the scroll buttons show at once, the others when
        /// opened.
        /// </summary>
        public static void Init()
        {
            _windows.Clear();
            new MenuWindow().Init(WindowTidE.Menu);
            new SavePublishWindow().Init(WindowTidE.SavePublishWindow);
            new ScrollButtonWindow().Init(WindowTidE.ScrollButtonWindow);
        }

        internal static void AddWindow(WindowBase window)
        {
            _windows[window.WindowTid] = window;
        }

        /// <summary>
        /// Null while no such window has been built.
        /// </summary>
        public static WindowBase GetWindow(WindowTidE windowTid)
        {
            WindowBase window;
            return _windows.TryGetValue(windowTid, out window) ? window : null;
        }

        /// <summary>
        /// Shows the editor's menu window again.
        /// </summary>
        public static void OpenMenu()
        {
            GetWindow(WindowTidE.Menu).ShowInWindow(null);
        }
    }
}
