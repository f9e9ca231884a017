using Assets.Scripts.Npc;

namespace Assets.Scripts.Controllers.Npc
{
    /// <summary>
    /// The slave's side of a multiplayer game: the NPC that what the master's NpcSlaveController
    /// sends is meant for. Those calls come only through the multiplayer server, which this build
    /// never connects to.
    /// </summary>
    public class NpcSlaveReceiver
    {
        public void Init(NpcBase npc)
        {
        }
    }
}
