/*
 * Drives the board screen. On init it looks up the named children of its clip, sets the localized
 * titles and builds flyer and pin lookups for the main and DLC2 boards. OnShow reads the static
 * currentContent to choose which menus and pin set appear, sets the background and registers
 * CheckCurrentItemName with FrameCreator. OnHide hides those menus, clears the input context and
 * removes that callback. SelectItemsMenu and DisableItemsContainer switch between level and skin
 * selection by toggling the items container, the menu input context and the sign text. InitChilds
 * must run before the show and update methods, since they use the objects it caches.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using UnityEngine;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Core.SpriteManager;
using App.View.Screens;
using Holoville.HOTween;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.View.Menu;
using Assets.Scripts.View;
namespace App.View.Interface
{
    public class BoardSceeen : ScreenComponent
    {
        /// <summary>
        /// Upper bound for the flyer and pin loops, which stop below it, so the highest level
        /// number looked up is 14.
        /// </summary>
        private const int MAX_LEVEL_COUN = 15;
        /// <summary>
        /// Filled by InitFlyers and emptied by DestructChilds.
        /// </summary>
        private List<FlyerOnBoard> flyerList = new List<FlyerOnBoard>();
        private GameObject FlyersContainer;
        public GameObject itemsContainer;
        /// <summary>
        /// Main board pins keyed by level number. Pin1 is added without a null check and is never
        /// deactivated here; later pins are added only when their child exists.
        /// </summary>
        private Dictionary<int, GameObject> pins = new Dictionary<int, GameObject>();
        /// <summary>
        /// Clipped pin sprites for levels 2 to 14, which InitPinsMain reveals. The two DLC2
        /// dictionaries below mirror these for the DLC2 container.
        /// </summary>
        private Dictionary<int, tk2dClippedSprite> pinsClipped = new Dictionary<int, tk2dClippedSprite>();
        private GameObject PinsContainer;
        private Dictionary<int, GameObject> pinsDlc2 = new Dictionary<int, GameObject>();
        private Dictionary<int, tk2dClippedSprite> pinsClippedDLC2 = new Dictionary<int, tk2dClippedSprite>();
        private GameObject PinsContainerDLC2;
        /// <summary>
        /// Guard so InitFlyers builds flyerList once per InitChilds/DestructChilds cycle.
        /// </summary>
        private bool initFlyers;
        public BoardItemsMenu boardItemsMenu = new BoardItemsMenu();
        public BoardLevelsMenu boardLevelsMenu = new BoardLevelsMenu();
        public BoardDLC2Menu boardDLC2Menu = new BoardDLC2Menu();
        public BoardWorkshopMenu boardWorkshopMenu = new BoardWorkshopMenu();
        private tk2dSprite bgSprite;
        private TKText ItemsTitle;
        private TKText ItemsTitleShadow;
        private TKText scoreTitle;
        private TKText scoreValue;
        private TKText timeTitle;
        private TKText timeValue;
        private InfoSignsController infoSignController;
        /// <summary>
        /// Static, so the chosen content persists across instances and show cycles. OnShow reads it
        /// to pick menus, pins and background.
        /// </summary>
        public static BoardScreenContentE currentContent = BoardScreenContentE.MainContent;
       
        public enum BoardScreenContentE
        {
            MainContent,
            DLC1,
            DLC2,
        }
        /// <summary>
        /// Last description written by CheckCurrentItemName. It is reset to empty on hide so that
        /// the next check rewrites the title.
        /// </summary>
        private string currentItemName = string.Empty;

        public BoardSceeen() : base(string.Empty, 200)
        {
        }

        public override void PreInit()
        {
            SetBundlPrefab("screen", "BoardScreen");
        }

        /// <summary>
        /// The pin methods fill dictionaries with Add, which throws on an existing key, so
        /// DestructChilds must clear them before this runs again.
        /// </summary>
        protected override void InitChilds()
        {
            this.boardItemsMenu.Init(199);
            this.boardLevelsMenu.Init(199);
            this.boardDLC2Menu.Init(199);
            this.boardWorkshopMenu.Init(199);

            this.infoSignController = new InfoSignsController(true, true, true);
            this.infoSignController.Init(198);
            this.infoSignController.SetParent(this._clip);
            this.infoSignController.SetZIndex(-1);

            this.FlyersContainer = GOManager.GetChildByName(this._clip, "FlyersContainer");
            GetPinComponentsMain();
            InitPinComponentDLC2();

            this.itemsContainer = GOManager.GetChildByName(this._clip, "ItemsContainer");
            GameObject nameCont = GOManager.GetChildByName(this.itemsContainer, "ItemNameContainer");
            this.ItemsTitle = new TKText(GOManager.GetChildByName(nameCont, "ItemsTitle"));
            this.ItemsTitleShadow = new TKText(GOManager.GetChildByName(nameCont, "ItemsTitleShadow"));

            GameObject titleCont = GOManager.GetChildByName(this.itemsContainer, "TitleContainer");
            TKText skinsTitle = new TKText(GOManager.GetChildByName(titleCont, "ItemsTitle"));
            TKText skinsTitleShadow = new TKText(GOManager.GetChildByName(titleCont, "ItemsTitleShadow"));

            // The items container starts hidden until SelectItemsMenu shows it.
            this.itemsContainer.SetActive(false);
            string name = Lang.Transl("Skins").ToUpper();
            skinsTitle.SetText(name);
            skinsTitleShadow.SetText(name);

            GameObject scoreCont = GOManager.GetChildByName(this._clip, "ScoreContainer");
            GameObject scoreTextCont = GOManager.GetChildByName(scoreCont, "ScoreTextContainer");
            this.scoreTitle = new TKText(GOManager.GetChildByName(scoreTextCont, "Title"));
            this.scoreValue = new TKText(GOManager.GetChildByName(scoreTextCont, "Value"));
            this.scoreTitle.SetText(Lang.Transl("score").ToUpper());
            this.scoreValue.SetText("0");


            GameObject timeTextCont = GOManager.GetChildByName(scoreCont, "TimeTextContainer");
            this.timeTitle = new TKText(GOManager.GetChildByName(timeTextCont, "Title"));
            this.timeValue = new TKText(GOManager.GetChildByName(timeTextCont, "Value"));
            this.timeTitle.SetText(Lang.Transl("time").ToUpper());
            this.timeValue.SetText("00:00:00");
            this.bgSprite = GOManager.GetChildByName(this._clip, "Bg").GetComponent<tk2dSprite>();
            InitFlyers();
        }

        /// <summary>
        /// A flyer for each child "Flyer1" to "Flyer14" of the flyers container that the board has.
        /// </summary>
        public void InitFlyers()
        {
            // DestructChilds resets this flag, so a later InitChilds rebuilds the list.
            if (this.initFlyers)
                return;

            this.initFlyers = true;
            for (int num = 1; num < MAX_LEVEL_COUN; num++)
            {
                GameObject go = GOManager.GetChildByName(this.FlyersContainer, "Flyer" + num);
                if (go != null)
                    this.flyerList.Add(new FlyerOnBoard(num, go));
            }
            UpdateFlyers();
        }

        /// <summary>
        /// Each flyer shows its Enabled side when the save game has its level open, else its
        /// Disabled side.
        /// </summary>
        public void UpdateFlyers()
        {
            SaveGameData save = SaveGameController.Instance.GetSaveGameData();
            foreach (FlyerOnBoard flyer in this.flyerList)
            {
                bool open = save.IsLevelOpen(flyer.levelNumber);
                GOManager.SetActive(flyer.enabled, open);
                GOManager.SetActive(flyer.disabled, !open);
            }
        }

        /// <summary>
        /// Returns null when no flyer has that level, for example 0, 15 or a level whose child was
        /// missing.
        /// </summary>
        public FlyerOnBoard GetFlyerOnBoard(int levelNum)
        {
            foreach (FlyerOnBoard flyer in this.flyerList)
            {
                if (flyer.levelNumber == levelNum)
                    return flyer;
            }
            return null;
        }

        protected override void DestructChilds()
        {
            this.boardItemsMenu.Destruct();
            this.boardLevelsMenu.Destruct();
            this.boardDLC2Menu.Destruct();
            this.boardWorkshopMenu.Destruct();
            this.infoSignController.Destruct();
            // Clearing these and resetting initFlyers lets the next InitChilds add the same keys
            // and flyers again.
            this.flyerList.Clear();
            this.pins.Clear();
            this.pinsClipped.Clear();
            this.pinsDlc2.Clear();
            this.pinsClippedDLC2.Clear();
            this.initFlyers = false;
        }


        public override void OnCompleteShow()
        {
            base.OnCompleteShow();
        }

        protected override void OnShow()
        {
			   Debug.Log("OnShow" + BoardSceeen.currentContent);
            // DLC1 matches neither branch, so for it only the background and the info signs are
            // updated.
            if (BoardSceeen.currentContent == BoardScreenContentE.MainContent)
            {
                boardLevelsMenu.Show();
                boardWorkshopMenu.Show();
                InitPinsMain();
            }
            else if(BoardSceeen.currentContent == BoardScreenContentE.DLC2)
            {
                boardDLC2Menu.Show();
                InitPinsDLC2();
            }

            // The sprite name is the lower-cased enum name, so MainContent gives "maincontent".
            SpriteManager.SetSprite(this.bgSprite, BoardSceeen.currentContent.ToString().ToLower(), BoardScreenContentE.MainContent.ToString().ToLower());
            this.infoSignController.Show();
            this.infoSignController.SetChangeButtonText(Lang.Transl("SELECT LEVEL").ToUpper());
            string name = Lang.Transl("select skin").ToUpper();
            // Sets the title directly. CheckCurrentItemName then replaces it once the items menu's
            // description differs from currentItemName.
            this.ChangeItemName(name);
            // Paired with RemoveNormal in OnHide, so the check runs only while the screen is
            // shown.
            FrameCreator.AddNormal(this.CheckCurrentItemName, 0f, false);
        }

        protected override void OnHide()
        {
            this.itemsContainer.SetActive(false);
            this.boardItemsMenu.Hide();
            this.boardLevelsMenu.Hide();
            this.boardWorkshopMenu.Hide();
            this.boardDLC2Menu.Hide();
            // Clearing the context keeps menu input from reaching the hidden menus.
            MenuInputManager.Instance.SetMenuContext(null);
            FrameCreator.RemoveNormal(CheckCurrentItemName);
            this.currentItemName = string.Empty;
        }

        /// <summary>
        /// Clears the menu context, hides the pause screen and unpauses the game.
        /// </summary>
        public void Continue()
        {
            MenuInputManager.Instance.SetMenuContext(null);
            Gui.GamePauseScrn.Hide();
            GameController.Instance.Paused = false;
        }

        /// <summary>
        /// Writes the title only when the description changes, so repeated calls with the same name
        /// do no text work.
        /// </summary>
        public void CheckCurrentItemName()
        {
            string sysname = this.boardItemsMenu.GetDescritionFromPlayerType();
            if (!this.currentItemName.Equals(sysname))
            {
                this.currentItemName = sysname;
                this.ChangeItemName(this.currentItemName);
            }
        }

        public void ChangeItemName(string name)
        {
            this.ItemsTitle.SetText(name);
            this.ItemsTitleShadow.SetText(name);
        }

        /// <summary>
        /// The items menu is refreshed before its first active entry is selected and before it
        /// takes the input context.
        /// </summary>
        public void SelectItemsMenu()
        {
            Debug.Log("SelectItemsMenu");
            this.itemsContainer.SetActive(true);
            this.boardItemsMenu.Show();
            this.boardItemsMenu.UpdateItemsMenu();
            this.boardItemsMenu.SelectFirstActive();

            MenuInputManager.Instance.SetMenuContext(this.boardItemsMenu);
            this.boardItemsMenu.SelectFirstActive();
            this.infoSignController.SetChangeButtonText(Lang.Transl("SELECT SKIN").ToUpper());
            this.boardWorkshopMenu.ShowPlayBtn();
        }

        /// <summary>
        /// Example: with CurrentLevelNum 4, pins 1 to 4 turn on, clipped pins 2 and 3 appear fully,
        /// and clipped pin 4 grows from zero width.
        /// </summary>
        void InitPinsMain()
        {
            this.PinsContainer.SetActive(true);
            this.PinsContainerDLC2.SetActive(false);
            int lvlNum = SaveGameController.Instance.GetSaveGameData().CurrentLevelNum;
            // This only turns pins on. They are turned off once, in GetPinComponentsMain.
            foreach (int lvl in this.pins.Keys)
            {
                if (lvl <= lvlNum)
                    this.pins[lvl].SetActive(true);
            }

            foreach (int lvl in this.pinsClipped.Keys)
            {
                if (lvl > 1 && lvl < lvlNum)
                {
                    this.pinsClipped[lvl].gameObject.SetActive(true);
                    this.pinsClipped[lvl].ClipRect = new Rect(0, 0, 1, 1);
                }

                if (lvl > 1 && lvl == lvlNum)
                {
                    this.pinsClipped[lvl].gameObject.SetActive(true);
                    this.pinsClipped[lvl].ClipRect = new Rect(0, 0, 0, 1);
                    // After a 1 second delay, the clip width goes from 0 to 1 over 0.3 seconds,
                    // revealing the pin for the current level.
                    HOTween.To(this.pinsClipped[lvl], 0.3f, new TweenParms().Prop("ClipRect", new Rect(0, 0, 1, 1), true).Ease(EaseType.EaseInOutSine).Delay(1));
                }
            }
        }

        void InitPinsDLC2()
        {
            this.PinsContainer.SetActive(false);
            this.PinsContainerDLC2.SetActive(true);
            // The DLC2 pins use the saved level minus 22, so a CurrentLevelNum of 25 shows DLC2
            // pins up to 3. Results below 1 show none of the keyed pins.
            int lvlNum = SaveGameController.Instance.GetSaveGameData().CurrentLevelNum - 22;
            foreach (int lvl in this.pinsDlc2.Keys)
            {
                if (lvl <= lvlNum)
                    this.pinsDlc2[lvl].SetActive(true);
            }

            foreach (int lvl in this.pinsClippedDLC2.Keys)
            {
                if (lvl > 1 && lvl < lvlNum)
                {
                    this.pinsClippedDLC2[lvl].gameObject.SetActive(true);
                    this.pinsClippedDLC2[lvl].ClipRect = new Rect(0, 0, 1, 1);
                }

                if (lvl > 1 && lvl == lvlNum)
                {
                    this.pinsClippedDLC2[lvl].gameObject.SetActive(true);
                    this.pinsClippedDLC2[lvl].ClipRect = new Rect(0, 0, 0, 1);
                    HOTween.To(this.pinsClippedDLC2[lvl], 0.3f, new TweenParms().Prop("ClipRect", new Rect(0, 0, 1, 1), true).Ease(EaseType.EaseInOutSine).Delay(1));
                }
            }
        }

        /// <summary>
        /// The score is shown as a plain integer. The time is divided by 60, split into whole
        /// hours, minutes and seconds, and shown as HH:MM:SS.
        /// </summary>
        public void UpdateScoreAndTime(int score, int time)
        {
            this.scoreValue.SetText(score.ToString().ToUpper());
            // Example: time 223200 gives 3720, so hour is 1, minutes (3720 - 3600) / 60 = 2 and
            // seconds 0, shown as "01:02:00". Fractional seconds are dropped by the int casts.
            double timeToConvert = time / 60f;
            double hour = Math.Floor(timeToConvert / 3600);
            double minte = Math.Floor((timeToConvert - (hour * 3600)) / 60);
            double sec = timeToConvert - (hour * 3600) - (minte * 60);
            int h = (int)hour;
            int m = (int)minte;
            int s = (int)sec;
            string hStr = h.ToString();
            string mStr = m.ToString();
            string sStr = s.ToString();

            // Each part below 10 gets a leading zero. Hours of 100 or more show three or more
            // digits.
            if (hour < 10)
                hStr = "0" + h;

            if (minte < 10)
                mStr = "0" + m;

            if (sec < 10)
                sStr = "0" + s;

            string timeToSet = hStr + ":" + mStr + ":" + sStr;
            this.timeValue.SetText(timeToSet.ToUpper());
        }


        /// <summary>
        /// Leaves skin selection and returns to level selection, the reverse of SelectItemsMenu.
        /// The empty name makes the next check rewrite the title.
        /// </summary>
        public void DisableItemsContainer()
        {
            this.itemsContainer.SetActive(false);
            this.boardItemsMenu.Hide();
            MenuInputManager.Instance.SetMenuContext(null);
            this.currentItemName = string.Empty;


            this.infoSignController.SetChangeButtonText(Lang.Transl("SELECT LEVEL").ToUpper());
            this.boardWorkshopMenu.HidePlayBtn();
        }

        public void PlayCurrentInputSignAnimation()
        {
            this.infoSignController.UpdatePlayAnimation();
        }

        /// <summary>
        /// Looks up the main pin container and fills pins and pinsClipped for levels 1 to 14,
        /// hiding every pin it finds from level 2 up so InitPinsMain can turn them on by progress.
        /// </summary>
        void GetPinComponentsMain()
        {
            this.PinsContainer = GOManager.GetChildByName(this._clip, "PinsContainer");
            this.pins.Add(1, GOManager.GetChildByName(this.PinsContainer, "Pin1"));

            for (int num = 2; num < MAX_LEVEL_COUN; num++)
            {
                GameObject go = GOManager.GetChildByName(this.PinsContainer, "Pin" + num);
                GameObject goClip = GOManager.GetChildByName(this.PinsContainer, "Pin" + num + "clipped");

                if (go != null)
                {
                    this.pins.Add(num, go);
                    go.SetActive(false);
                }

                if (goClip != null)
                {
                    // Assumes each clipped child carries a tk2dClippedSprite.
                    tk2dClippedSprite sprite = goClip.GetComponent<tk2dClippedSprite>();
                    this.pinsClipped.Add(num, sprite);
                    sprite.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Same lookup as GetPinComponentsMain, run against the DLC2 container and its
        /// dictionaries.
        /// </summary>
        void InitPinComponentDLC2()
        {
            this.PinsContainerDLC2 = GOManager.GetChildByName(this._clip, "PinsContainer-DLC2");
            this.pinsDlc2.Add(1, GOManager.GetChildByName(this.PinsContainerDLC2, "Pin1"));

            for (int num = 2; num < MAX_LEVEL_COUN; num++)
            {
                GameObject go = GOManager.GetChildByName(this.PinsContainerDLC2, "Pin" + num);
                GameObject goClip = GOManager.GetChildByName(this.PinsContainerDLC2, "Pin" + num + "clipped");

                if (go != null)
                {
                    this.pinsDlc2.Add(num, go);
                    go.SetActive(false);
                }

                if (goClip != null)
                {
                    tk2dClippedSprite sprite = goClip.GetComponent<tk2dClippedSprite>();
                    this.pinsClippedDLC2.Add(num, sprite);
                    sprite.gameObject.SetActive(false);
                }
            }
        }
    }
}
