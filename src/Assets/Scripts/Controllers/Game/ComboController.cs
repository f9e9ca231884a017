/*
 * Routes kill events to combo trackers by type and subtype through one shared instance.
 * UpdateCombo adds the kill to the first matching tracker, or creates, initialises and records a
 * new one. CompleteComboPrematurely ends every matching streak, and Destruct unregisters all
 * trackers and empties the list.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Game.Combo;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
    public class ComboController:MonoBehaviour
    {

        private static readonly ComboController _instance = new ComboController();
        public static ComboController Instance
        {
            get { return _instance; }
        }

        private List<ComboBase> comboList = new List<ComboBase>();

        public void UpdateCombo(ComboBase.ComboTypeE type, string stype = "")
        {
            foreach (ComboBase c in comboList)
            {
                if (c.IsComboByTypeSubType(type, stype))
                {
                    c.AddKill();
                    return;
                }
            }
            // Init must come before AddKill because it loads the timer values and the message
            // table that the streak uses.
            ComboBase combo = CreateComboByType(type);
            combo.Init(type, stype);
            combo.AddKill();
            comboList.Add(combo);
        }

        public void CompleteComboPrematurely(ComboBase.ComboTypeE type, string stype = "")
        {
            foreach (ComboBase c in comboList)
            {
                if (c.IsComboByTypeSubType(type, stype))
                {
                    c.CompleteCombo();
                }
            }
        }

        public void Destruct()
        {
            foreach (ComboBase c in comboList)
            {
                c.Destruct();
            }
            comboList.Clear();
        }

        private ComboBase CreateComboByType(ComboBase.ComboTypeE type)
        {
            // Only MultipleKill has its own subclass; every other type uses ComboBase's defaults.
            if (type.Equals(ComboBase.ComboTypeE.MultipleKill))
            {
                return new ComboMultipleKill();
            }
            else
            {
                return new ComboBase();
            }
        }
   
    }
}
