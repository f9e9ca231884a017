/*
 * Counter that lets an action through only on every (max+1)th call of ActionAvailable.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
    public class DelayActionController
    {

        private int index = 0;
        private int _max = 10000;

        public DelayActionController(int max)
        {
            _max = max;
        }

        /// <summary>
        /// Example with max 3: calls one to three return false, and the fourth returns true and
        /// resets index to 0.
        /// </summary>
        public bool ActionAvailable()
        {
            if (index < _max)
            {
                index ++;
                return false;
            }

            index = 0;
            return true;
        }
    }
}
