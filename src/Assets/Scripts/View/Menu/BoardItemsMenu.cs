using System;
using System.Collections.Generic;
using App.View.Screens;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using UnityEngine;

namespace Assets.Scripts.View.Menu
{
    /// <summary>
    /// The skins menu of the board: an entry "Skin&lt;type&gt;" per player character, open or
    /// closed as the save game says, the selected one marked.
    /// </summary>
    public class BoardItemsMenu : ScreenComponent
    {
        private readonly Dictionary<NpcStatusData.PlayerTypeE, GameObject> _items = new Dictionary<NpcStatusData.PlayerTypeE, GameObject>();
        private NpcStatusData.PlayerTypeE _selected;

        public BoardItemsMenu() : base("BoardItemsMenu", 0)
        {
        }

        protected override void InitChilds()
        {
            foreach (NpcStatusData.PlayerTypeE type in Enum.GetValues(typeof(NpcStatusData.PlayerTypeE)))
            {
                GameObject item = GOManager.GetChildByName(_clip, "Skin" + type);
                if (item != null)
                    _items.Add(type, item);
            }
        }

        protected override void DestructChilds()
        {
            _items.Clear();
        }

        /// <summary>
        /// Shows each skin's Enabled child when the save game has it open, its Disabled child if not.
        /// </summary>
        public void UpdateItemsMenu()
        {
            SaveGameData save = SaveGameController.Instance.GetSaveGameData();
            foreach (KeyValuePair<NpcStatusData.PlayerTypeE, GameObject> item in _items)
            {
                bool open = save.IsOpenCharacter(item.Key);
                GOManager.SetActive(GOManager.GetChildByName(item.Value, "Enabled"), open);
                GOManager.SetActive(GOManager.GetChildByName(item.Value, "Disabled"), !open);
            }
        }

        /// <summary>
        /// Selects the first skin, in the order of the character types, that the save game has open.
        /// </summary>
        public void SelectFirstActive()
        {
            SaveGameData save = SaveGameController.Instance.GetSaveGameData();
            foreach (NpcStatusData.PlayerTypeE type in _items.Keys)
            {
                if (save.IsOpenCharacter(type))
                {
                    _selected = type;
                    break;
                }
            }
            MarkSelected();
        }

        /// <summary>
        /// Selects the skin step entries on, round the list, open or closed (a closed one shows its
        /// Disabled side).
        /// </summary>
        public override void MoveSelection(int step)
        {
            List<NpcStatusData.PlayerTypeE> types = new List<NpcStatusData.PlayerTypeE>(_items.Keys);
            _selected = types[((types.IndexOf(_selected) + step) % types.Count + types.Count) % types.Count];
            MarkSelected();
        }

        private void MarkSelected()
        {
            foreach (KeyValuePair<NpcStatusData.PlayerTypeE, GameObject> item in _items)
                GOManager.SetActive(GOManager.GetChildByName(item.Value, "Selected"), item.Key == _selected);
        }

        /// <summary>
        /// The name of the selected skin in the current language, upper case.
        /// </summary>
        public string GetDescritionFromPlayerType()
        {
            return Lang.Transl(_selected.ToString().ToLower()).ToUpper();
        }
    }
}
