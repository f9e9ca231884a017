/*
 * Shows the running combo multiplier on the GUI. Init finds the ComboMult panel under
 * GameController's GUI container, wraps its title, current and previous score texts, and hides it.
 * UpdateComboMult shows the panel with the new count and moves the old count to the previous plate
 * when a streak restarts. CheckHideComboMult hides everything once 200 frames pass without an
 * update.
 */
using System;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Core.FrameManager;
using App.View;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game.Combo
{
    public class GuiComboController : MonoBehaviour
    {
        private const int HIDE_TIME = 200;
        public GameObject Clip;
        private TKText title;
        private TKText titleShadow;
        private TKText comboMult;
        private TKText comboMultShadow;
        private GameObject prevmult;
        private TKText prevComboMult;
        private TKText prevComboMultShadow;

        private int lastTime;
        private int comboMultCount;

        public void Init()
        {
            Clip = GOManager.GetChildByName(GameController.Instance.GuiContainer, "ComboMult");
            Clip.SetActive(false);
            GameObject t = GOManager.GetChildByName(Clip, "Title");
            title = new TKText(GOManager.GetChildByName(t, "TitleText"), false);
            titleShadow = new TKText(GOManager.GetChildByName(t, "TitleShadow"), false);
            GameObject s = GOManager.GetChildByName(Clip, "Score");
            comboMult = new TKText(GOManager.GetChildByName(s, "ScoreText"), false);
            comboMultShadow = new TKText(GOManager.GetChildByName(s, "ScoreShadow"), false);

            prevmult = GOManager.GetChildByName(Clip, "PrevScore");
            prevComboMult = new TKText(GOManager.GetChildByName(prevmult, "ScoreText"), false);
            prevComboMultShadow = new TKText(GOManager.GetChildByName(prevmult, "ScoreShadow"), false);
            prevmult.SetActive(false);

            UpdateTitle(Lang.Transl("COMBO").ToUpper() + ": ");
        }

        public void UpdateTitle(string text)
        {
            title.SetText(text);
            titleShadow.SetText(text);
        }

        public void UpdateComboMult(int count)
        {
            FrameCreator.AddNormal(CheckHideComboMult, 0.25f);
            // A count that is not higher than the stored one means a new streak began. Example:
            // after 1, 2, 3, a call with 1 shows "3X" on the previous plate and restarts the
            // display at "1X". ResetCounter sets the stored count to 0, so the next call counts as
            // higher and no previous plate appears.
            if (count > comboMultCount)
            {
                comboMultCount = count;
            }
            else
            {
                UpdatePrevComboMult();
                // count is forced to 1 here even if the caller passed a larger value that did not
                // exceed the stored one.
                comboMultCount = count = 1;
            }
            this.comboMult.SetText(count + "X");
            this.comboMultShadow.SetText(count + "X");
            Clip.SetActive(true);
            lastTime = Time.frameCount;
        }

        public void UpdatePrevComboMult()
        {
            Debug.Log("UpdatePrevComboMult");
            prevmult.SetActive(true);
            prevComboMult.SetText(comboMultCount + "X");
            prevComboMultShadow.SetText(comboMultCount + "X");
        }

        /// <summary>
        /// Measured in rendered frames through Time.frameCount, so the delay in seconds depends on
        /// the frame rate.
        /// </summary>
        private void CheckHideComboMult()
        {
            if (Time.frameCount - lastTime >= HIDE_TIME)
            {
                lastTime = Time.frameCount;
                Hide();
            }
        }

        public void Destruct()
        {
            GOManager.Destroy(Clip);
            title = null;
            titleShadow = null;
            comboMult = null;
            comboMultShadow = null;
            FrameCreator.RemoveNormal(CheckHideComboMult);
        }

		public void Hide()
		{
			if (Clip != null && prevmult != null)
			{
				Clip.SetActive (false);
				prevmult.SetActive (false);
			}
		}

        public void ResetCounter()
        {
            comboMultCount = 0;
        }
    }
}
