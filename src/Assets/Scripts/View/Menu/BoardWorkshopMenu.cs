using App.View.Screens;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.View.Menu
{
    /// <summary>
    /// The workshop corner of the board; its play button shows while a skin is being chosen.
    /// </summary>
    public class BoardWorkshopMenu : ScreenComponent
    {
        private GameObject _playBtn;

        public BoardWorkshopMenu() : base("BoardWorkshopMenu", 0)
        {
        }

        protected override void InitChilds()
        {
            _playBtn = GOManager.GetChildByName(_clip, "PlayBtn");
            _playBtn.SetActive(false);
        }

        public void ShowPlayBtn()
        {
            _playBtn.SetActive(true);
        }

        public void HidePlayBtn()
        {
            _playBtn.SetActive(false);
        }
    }
}
