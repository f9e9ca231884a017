using System.Linq;
using Assets.Scripts.Controllers.Npc;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
    /// <summary>
    /// Lets chat viewers speak through the characters named after them.
    /// </summary>
    public class TwitchPhraseController
    {
        /// <summary>
        /// The living character that carries the viewer's name says the phrase; a viewer without
        /// one is only logged.
        /// </summary>
        public void AddPhrase(string name, string phrase, string color, int badge)
        {
            Debug.Log("Twitch " + name + ": " + phrase);
            var npc = NpcController.GetNpcList().FirstOrDefault(e =>
                !e.StatusData.IsDead && e.HasTwitchUserName() && e.GetTwitchUserName() == name);
            if (npc != null)
                NpcController.PlayCharDialog(npc, phrase, false, 0);
        }
    }
}
