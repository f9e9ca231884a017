using System.Linq;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Npc;
using UnityEngine;

namespace Assets.Scripts.Controllers.Npc
{
    /// <summary>
    /// The master's side of a multiplayer game: mirrors what one NPC does to the other players'
    /// copies of it through the game's messenger, each call naming the NPC by its npcId. Outside a
    /// room, or on a slave, nothing is sent.
    /// </summary>
    public class NpcSlaveController
    {
        private NpcBase _npc;

        public void Init(NpcBase npc)
        {
            _npc = npc;
        }

        /// <summary>
        /// Sends the states that show in the signs over the NPC. NeedUpdate is left set: the signs
        /// clear it when they redraw.
        /// </summary>
        public void SendStatusDataToSlave()
        {
            var s = _npc.StatusData;
            Send("ReceiveStatusData", s.IsDead, s.IsStuned, s.IsDrunkSleep, s.IsArrested, s.IsHandcuffs,
                s.IsCallingCops, s.IsAlerted, s.SuspVal);
        }

        public void LaunchAnimation(int animation)
        {
            Send("LaunchAnimation", animation);
        }

        /// <summary>
        /// A target of 0 means none.
        /// </summary>
        public void SelectTarget(TargetMono target)
        {
            Send("SelectTarget", target != null ? target.targetMonoId : 0);
        }

        public void ShowVisionRayToTarget(int targetNpcId)
        {
            Send("ShowVisionRayToTarget", targetNpcId);
        }

        public void SendCallCopAct()
        {
            Send("CallCopAct");
        }

        public void SendPickBodyAct(int bodyNpcId)
        {
            Send("PickBodyAct", bodyNpcId);
        }

        /// <summary>
        /// direction is "right" or "left".
        /// </summary>
        public void FlipBody(string direction)
        {
            Send("FlipBody", direction);
        }

        /// <summary>
        /// The slave applies the shift to the NPC npcId as shiftName says (a sign shift, a sign
        /// reset or a raycast-centre shift).
        /// </summary>
        public void SendShiftObjectCenter(int npcId, string shiftName, Vector3 shift)
        {
            SendFor(npcId, "ShiftObjectCenter", shiftName, shift);
        }

        private void Send(string method, params object[] args)
        {
            SendFor(_npc.npcId, method, args);
        }

        private void SendFor(int npcId, string method, params object[] args)
        {
            if (!PhotonNetwork.connectedAndReady || PhotonNetwork.room == null || !PhotonNetwork.isMasterClient)
            {
                return;
            }

            var messenger = GameController.Instance.messenger;
            if (messenger != null)
            {
                messenger.RPC(method, PhotonTargets.Others, new object[] { npcId }.Concat(args).ToArray());
            }
        }
    }
}
