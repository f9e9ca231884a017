/*
 * Static entry points for starting, stopping, pausing and resuming an NPC's Behavior Designer
 * tree. LoadAndRunTree fetches a fresh copy from BehaviourFarm and hands it to RunNewBehTree,
 * which first handles an NPC waking while carried, skips dead, arrested or carried NPCs, swaps in
 * DefaultForSlaveBeh on a non-master Photon client, syncs the NPC's status to the tree's name, and
 * installs the tree on the BehaviorTree component. The tree is started from a timer callback on
 * the NPC rather than in the same call.
 */
using Assets.Scripts.Controllers.Npc;
using BehaviorDesigner.Runtime;
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Controllers.Game;

namespace Assets.Scripts.Npc
{
    public static class BehaviourController
    {
        public enum TreeBehE
        {
            None,
            DefaultForAllBeh,
            StartBeh,
            DanceBeh,
            CallCopsBeh,
            RunAwayFromCrimeBeh,
            CopInvestigateBeh,
            ArrestTargetBeh,
            DriveAwayBeh,
            PlayerWinDanceBeh,
            AnonimousAlcoholicMeeting,
            GoToPointAndStand,
            GoToPoint2AndWaitPoint1,
            GoOutRoomBeh,
            GoInRoomBeh,
            ItemMerchantStart,
            ItemMerchantFinish,
            PizzamanStart,
            PizzamanFinish,
            ChaseTestBeh,
            RunAwayFromPleopleHen,
            RunAwayFromBBQ,
            AdmirerBeh,
            Admirer2Beh,
            SecurityGuardBeh,
            DanceLineBeh,
            DoctorInvestigate,
            DoctorLeave,
            BikersRunToBikeRanch,
            PoisonDemag,
            AggressiveWitness,
            RuntoReportForCop,
            WakeWhileCarriedBeh,
            DanceWatcherBeh,
            SuspiciousPanicBeh,
            ZombieLive,
            UndeadBeh,
            VomitBeh,
            KillerTargetMoveBeh,
            KillRandomFromTwitch,
            TwitchKick,
            TwitchKillerBeh,
            MoveNpcTwitchBeh,
            TwitchFollowBeh,
            VampireAttacksPlayer,
            TwitchDanceBeh,
            VampireSearchingAround,
            PickBodyHellhound,
            DefaultHellhound,
            DogAttacksPlayer,
            DefaultForSlaveBeh,
            DogGoesEat,
            PDCopChaseTarget,
            PrisonerEscape,
            TakeHostageBossMike,
            BossMikeAttacksPlayer,
            PlayerDanceAdditionalBeh,
            BossHited,
            BossRage,
            BossDying,
            PlayerEndBossWalk,
            PlayerStartBossWalk,
            BossSearchAndShoot
        }

        public static void LoadAndRunTree(NpcBaseAi npcAi, TreeBehE tree)
        {
            // GetNew instantiates on each call, so this NPC gets its own behaviour object.
            ExternalBehavior newBeh = BehaviourFarm.GetNew(tree);

            if (newBeh != null && npcAi != null)
            {
                npcAi.Npc.AddLog("LaunchBeh: " + newBeh.name);

                RunNewBehTree(npcAi, newBeh);
            }
        }

        public static ExternalBehavior LoadTree(TreeBehE tree)
        {         
            return BehaviourFarm.GetNew(tree);
        }

        public static void StopBehavior(BehaviorTree tree)
        {
            if (tree != null)
            {
                tree.DisableBehavior();
            }
        }

        public static void PauseBehavior(BehaviorTree tree)
        {
            if (tree != null)
            {
                // DisableBehavior(true) pauses rather than stops, keeping the tree's state for
                // ResumeBehavior.
                tree.DisableBehavior(true);
            }
        }

        public static void ResumeBehavior(BehaviorTree tree)
        {           
            if (tree != null)
            {
                tree.Start();
            }
        }

        private static bool ProcessCarriedWake(NpcBaseAi npcAi)
        {
            // Returns true whenever the NPC was carried, which makes RunNewBehTree drop the tree
            // it was asked to run.
            if (NpcStatusDataController.CompareToStatus(npcAi.Npc, NpcStatusDataController.StatusE.IsCarriedByPlayer))
            {
                NpcBase carrier = npcAi.Npc.StatusData.CarryingNpc;

                // A carried player is only detached and reparented; none of the wake reaction
                // below applies.
                if (npcAi.Npc.StatusData.IsPlayer)
                {
                    carrier.StatusData.CarriedBody = null;
                    npcAi.Npc.StatusData.CarryingNpc = null;

                    npcAi.Npc.UpdateZcoords = true;

                    GOManager.SetParent(
                       GameController.Instance.NpcContainer,
                       npcAi.Npc.GetNpcCompsData().Clip, false);

                    return true;
                }
                else
                {
                    // Read while CarryingNpc is still set; it becomes null a few lines below.
                    List<NpcBaseAi> crierList = new List<NpcBaseAi>();
                    crierList.Add(npcAi.Npc.StatusData.CarryingNpc.BaseAiComp);

                    carrier.StatusData.CarriedBody = null;
                    // Cleared before LoadAndRunTree, whose RunNewBehTree call returns early while
                    // CarryingNpc is non-null, so the wake tree would otherwise never be
                    // installed.
                    npcAi.Npc.StatusData.CarryingNpc = null;

                    npcAi.Npc.UpdateZcoords = true;

                    GOManager.SetParent(
                       GameController.Instance.NpcContainer,
                       npcAi.Npc.GetNpcCompsData().Clip, false);

                    // The carrier's Overweighten effect is removed once the body has left it.
                    StatusEffectController.RemoveInTurn(carrier, StatusEffectData.EffectTidE.Overweighten);

                    LoadAndRunTree(npcAi, TreeBehE.WakeWhileCarriedBeh);

                    NpcController.ChangeSuspicionVal(npcAi.Npc, 15);

                    // Set after LoadAndRunTree so the variable lands on the tree just installed,
                    // passing the former carrier to it as a one-item list.
                    npcAi.BehaviourTree.SetVariableValue("Carrier", crierList);

                    return true;
                }
            }

            return false;
        }

        public static void RunNewBehTree(NpcBaseAi npcAi, ExternalBehavior beh)
        {
            // A carried-wake swap takes priority over the requested tree.
            if (ProcessCarriedWake(npcAi) || beh == null)
            {
                return;
            }

            if (npcAi.Npc.StatusData.IsDead || npcAi.Npc.StatusData.IsArrested || npcAi.Npc.StatusData.CarryingNpc != null)
            {
                return;
            }

            // Only the master client runs the requested tree; other clients in a room get
            // DefaultForSlaveBeh, which is null if that asset failed to load.
            if (PhotonNetwork.connectedAndReady && PhotonNetwork.room != null && !PhotonNetwork.isMasterClient)
            {
                beh = BehaviourFarm.GetNew(TreeBehE.DefaultForSlaveBeh);
            }

            npcAi.Npc.ResetToDefaultStatusParams();
           
            npcAi.Npc.ResetSignPosition();

            // IsDefined is case-sensitive while Parse ignores case; GetNew names copies with exact
            // enum names, so farm trees pass and other names skip the status update.
            if (beh != null && System.Enum.IsDefined(typeof(TreeBehE), beh.name))
            {
                TreeBehE treeBeh = (TreeBehE)System.Enum.Parse(typeof(TreeBehE), beh.name, true);
                NpcStatusDataController.UpdateStatusToBehaviour(npcAi.Npc.StatusData, treeBeh);
            }


            // First run: the tree component is fetched from the NPC's GameObject and cached on
            // npcAi.
            if (npcAi.BehaviourTree == null)
            {
                // Null here only when the slave substitution returned nothing.
                if (beh == null)
                    return;

                npcAi.Npc.AddLog("RunNewBehTree: " + beh.name);

                npcAi.BehaviourTree = npcAi.gameObject.GetComponent<BehaviorTree>();
                // Start on enable stays off while the behaviour is swapped and is turned back on
                // together with the explicit Start in the timer callback.
                npcAi.BehaviourTree.StartWhenEnabled = false;
                npcAi.BehaviourTree.ExternalBehavior = beh;

                npcAi.Npc.AddTimer(1, () => {
                    npcAi.BehaviourTree.StartWhenEnabled = true;
                    npcAi.BehaviourTree.Start();
                }, true);

                return;
            }
            else
            {
                if (beh == null)
                    return;

                // The running tree is disabled before its behaviour is replaced.
                StopBehavior(npcAi.BehaviourTree);

                npcAi.Npc.AddLog("RunNewBehTree: " + beh.name);

                npcAi.BehaviourTree.StartWhenEnabled = false;
                npcAi.BehaviourTree.ExternalBehavior = beh;

                npcAi.Npc.AddTimer(1, () => {
                    npcAi.BehaviourTree.StartWhenEnabled = true;
                    npcAi.BehaviourTree.Start();
                }, true);
            }
        }
    }
}
