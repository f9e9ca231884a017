using Assets.Scripts.Core.Localization;
using UnityEngine;

namespace App.View
{
    /// <summary>
    /// A text label: the interface label on a window's object.
    /// </summary>
    public class NGUITextLabel
    {
        private readonly UILabel _label;
        private readonly bool _translate;

        /// <summary>
        /// With translate, texts are keys of the language table.
        /// </summary>
        public NGUITextLabel(GameObject container, bool translate)
        {
            _label = container.GetComponent<UILabel>();
            _translate = translate;
        }

        /// <summary>
        /// Shows the text; the colour is set only with setColor.
        /// </summary>
        public void SetText(string text, bool setColor, Color color)
        {
            _label.text = _translate ? Lang.Transl(text) : text;
            if (setColor)
                _label.color = color;
        }
    }
}
