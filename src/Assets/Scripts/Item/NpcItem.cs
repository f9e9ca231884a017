/*
 * Item subclass that adds nothing, only passing either constructor through to ItemTemplate.
 */
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using UnityEngine;
using Assets.Scripts.Core.Localization;

namespace Assets.Scripts.Item
{
    public class NpcItem : ItemTemplate
    {
        public NpcItem(NpcBase npc) : base (npc)
        {
        }
        
        public NpcItem(ItemTidE tid, ItemFaceE face)
            : base(tid, face)
        {
        }
    }
}
