using System;

namespace Assets.Scripts.Workshop.Windows
{
    /// <summary>
    /// A window's button and what its click does.
    /// </summary>
    public class ButtonBase
    {
        private readonly UIButton _button;

        public ButtonBase(UIButton button, Action onClick)
        {
            _button = button;
            EventDelegate.Add(_button.onClick, () => onClick());
        }

        public UIButton GetButtonComp()
        {
            return _button;
        }
    }
}
