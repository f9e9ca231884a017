/*
 * Holds a board flyer's level number and its Enabled and Disabled children, which the board
 * toggles by save progress.
 */
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;
namespace App.View.Interface
{
    public class FlyerOnBoard
    {
        public GameObject enabled;
        public GameObject flyer;
        public GameObject disabled;
        public int levelNumber;

        /// <summary>
        /// The child lookups run once, here.
        /// </summary>
        public FlyerOnBoard(int num, GameObject go)
        {
            this.levelNumber = num;
            this.flyer = go;
            this.enabled = GOManager.GetChildByName(this.flyer, "Enabled");
            this.disabled = GOManager.GetChildByName(this.flyer, "Disabled");
            
        }
    }
}
