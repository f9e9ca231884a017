using App.View;
using App.View.Screens;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.View
{
    /// <summary>
    /// The input signs under a screen: what the change button does, the play sign and the back
    /// sign. The constructor says which of the three show.
    /// </summary>
    public class InfoSignsController : ScreenComponent
    {
        private readonly bool _showChange;
        private readonly bool _showPlay;
        private readonly bool _showBack;
        private GameObject _changeSign;
        private GameObject _playSign;
        private GameObject _backSign;
        private TKText _changeText;

        public InfoSignsController(bool showChange, bool showPlay, bool showBack) : base("InfoSigns", 0)
        {
            _showChange = showChange;
            _showPlay = showPlay;
            _showBack = showBack;
        }

        protected override void InitChilds()
        {
            _changeSign = GOManager.GetChildByName(_clip, "ChangeSign");
            _playSign = GOManager.GetChildByName(_clip, "PlaySign");
            _backSign = GOManager.GetChildByName(_clip, "BackSign");
            _changeText = new TKText(GOManager.GetChildByName(_changeSign, "Text"));
        }

        protected override void OnShow()
        {
            _changeSign.SetActive(_showChange);
            _playSign.SetActive(_showPlay);
            _backSign.SetActive(_showBack);
        }

        /// <summary>
        /// Keeps the signs' local placement under the parent.
        /// </summary>
        public void SetParent(GameObject parent)
        {
            GOManager.SetParent(parent, _clip, false);
        }

        public void SetZIndex(float z)
        {
            GOManager.SetZ(_clip, z);
        }

        public void SetChangeButtonText(string text)
        {
            _changeText.SetText(text);
        }

        /// <summary>
        /// Plays the play sign's animation again from its first frame.
        /// </summary>
        public void UpdatePlayAnimation()
        {
            _playSign.GetComponent<tk2dSpriteAnimator>().PlayFromFrame(0);
        }
    }
}
