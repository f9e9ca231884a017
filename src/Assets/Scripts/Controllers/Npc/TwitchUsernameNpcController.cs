using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Npc;
using UnityEngine;

namespace Assets.Scripts.Controllers.Npc
{
    /// <summary>
    /// The name tag over an NPC that a stream viewer has taken (the "Gui/TwitchUsernameOnNpc"
    /// prefab: a "Name" text mesh). It is hidden while the NPC carries no name.
    /// </summary>
    public class TwitchUsernameNpcController : MonoBehaviour
    {
        private tk2dTextMesh _nameText;
        private string _twitchUserName = string.Empty;

        public void Init(NpcBase npc)
        {
            _nameText = GOManager.GetChildByName(gameObject, "Name").GetComponent<tk2dTextMesh>();
            DisableName();
        }

        public void SetName(string text)
        {
            _twitchUserName = text ?? string.Empty;
            ShowText(_twitchUserName);
            gameObject.SetActive(HasName());
        }

        public void DisableName()
        {
            _twitchUserName = string.Empty;
            ShowText(string.Empty);
            gameObject.SetActive(false);
        }

        public bool HasName()
        {
            return _twitchUserName.Length > 0;
        }

        public string GetTwitchUserName()
        {
            return _twitchUserName;
        }

        /// <summary>
        /// The name is given up and the tag destroyed; a second call does nothing.
        /// </summary>
        public void Destruct()
        {
            _twitchUserName = string.Empty;
            if (this != null)
            {
                Destroy(gameObject);
            }
        }

        private void ShowText(string text)
        {
            _nameText.text = text;
            _nameText.Commit();
        }
    }
}
