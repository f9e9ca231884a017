namespace Assets.Scripts.Controllers.Game.SaveGame
{
    using Assets.Scripts.Npc;
    using System;

    /// <summary>
    /// One playable character and whether it is open. Characters are created closed and can only be
    /// opened.
    /// </summary>
    [Serializable]
    public class SaveGameCharacterData
    {
        private NpcStatusData.PlayerTypeE character_type;
        private bool open;

        public SaveGameCharacterData(NpcStatusData.PlayerTypeE type)
        {
            this.character_type = type;
            this.open = false;
        }

        public void OpenCharacter()
        {
            this.open = true;
        }

        public NpcStatusData.PlayerTypeE CharacterType
        {
            get
            {
                return this.character_type;
            }
        }

        public bool IsOpen
        {
            get
            {
                return this.open;
            }
        }
    }
}
