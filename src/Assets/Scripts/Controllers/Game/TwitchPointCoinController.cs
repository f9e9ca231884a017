using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
    /// <summary>
    /// The point coins that the chat server has handed out, by id, with their codes.
    /// </summary>
    public class TwitchPointCoinController
    {
        private readonly Dictionary<int, string> _pointCoins = new Dictionary<int, string>();

        public void UpdatePointCoin(int id, string code)
        {
            _pointCoins[id] = code;
            Debug.Log("Point coin " + id + ": " + code);
        }

        public void RemovePointCoin(int id)
        {
            _pointCoins.Remove(id);
        }
    }
}
