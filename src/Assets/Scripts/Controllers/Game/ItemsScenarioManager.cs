using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Item;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
    /// <summary>
    /// Hands out the items that the level's scenario gives the players once everything has
    /// spawned. A level's scenario is the text asset ItemsScenario/{level}: one item id
    /// (ItemTemplate.ItemTidE) per line; a level without one gives nothing.
    /// </summary>
    public static class ItemsScenarioManager
    {
        public static void AddItemsScenraioLevel()
        {
            var scenario = Resources.Load<TextAsset>("ItemsScenario/" + LevelManager.Level);
            if (scenario == null)
                return;

            var items = new List<ItemTemplate.ItemTidE>();
            foreach (var line in scenario.text.Split('\n'))
            {
                if (line.Trim().Length > 0)
                    items.Add((ItemTemplate.ItemTidE)Enum.Parse(typeof(ItemTemplate.ItemTidE), line.Trim()));
            }

            foreach (var player in NpcController.GetAllPlayersList())
                items.ForEach(tid => player.GetInventory().AddItem(tid));
        }
    }
}
