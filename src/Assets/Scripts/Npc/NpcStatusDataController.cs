/*
 * CompareToStatus turns each StatusE into one boolean test over the flags of a character's
 * NpcStatusData and changes nothing. GetAllWithStatus and GetFirstWithStatus filter a list of
 * characters through that test. UpdateStatusToBehaviour works the other way round and writes flags
 * onto the NpcStatusData it is given, according to the behaviour tree being started. The class
 * keeps no state of its own.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Npc
{
    /// <summary>
    /// Reads a character's NpcStatusData as the compound states the game asks about, and sets the
    /// flags that a behaviour tree stands for when the tree is started.
    /// </summary>
    public static class NpcStatusDataController
    {
        public enum StatusE
        {
            No,
            IsDead,
            IsPlayerAndAlive,
            IsCarriedByPlayer,
            CanBeKilled,
            CanBeStunned,
            CanBeArrested,
            CanBeFoundAsKiller,
            CanAggressionToNpc,
            CanBeFoundAsBody,
            CanBeInvetigated,
            ReportedButNotCovered,
            CanSearchBodies,
            CanBePickedByPlayer,
            PlayerCanPickBody,
            CanUseUObject,
            CanBeSummonedByDance
        }

        /// <summary>
        /// A missing character has no status, so it never matches; No matches any character.
        /// </summary>
        public static bool CompareToStatus(this NpcBase npc, StatusE status)
        {
            if (npc == null || npc.StatusData == null)
            {
                return false;
            }

            var s = npc.StatusData;
            // Down means out of action but alive: stunned or asleep drunk.
            var isDown = s.IsStuned || s.IsDrunkSleep;
            // isDown is worked out once, before the switch. Each case then combines it with the
            // raw flags, so every case sees the same notion of down.
            switch (status)
            {
                case StatusE.No:
                    return true;
                case StatusE.IsDead:
                    return s.IsDead;
                case StatusE.IsPlayerAndAlive:
                    return s.IsPlayer && !s.IsDead;
                case StatusE.IsCarriedByPlayer:
                    // Asked only about waking up, which a dead body never does.
                    return !s.IsDead && s.CarryingNpc != null && s.CarryingNpc.StatusData.IsPlayer;
                // CanBeKilled does not test IsStuned, but CanBeStunned does. A stunned character
                // can therefore still be killed, though it cannot be stunned again.
                case StatusE.CanBeKilled:
                    return !s.IsDead && s.IsKillable && !s.IsImmuneToDamage && !s.IsArrested;
                case StatusE.CanBeStunned:
                    return !s.IsDead && s.IsStunable && !s.IsStuned && !s.IsImmuneToDamage && !s.IsArrested;
                // Being carried (CarryingNpc set) rules out arrest. So does being a cop or a
                // hidden player.
                case StatusE.CanBeArrested:
                    return !s.IsDead && !s.IsArrested && !s.IsCop && !s.PlayerIsHidden && s.CarryingNpc == null;
                // Unlike CanBeArrested, this case excludes characters that are down. It does not
                // look at PlayerIsHidden.
                case StatusE.CanBeFoundAsKiller:
                    return !s.IsDead && !s.IsArrested && !s.IsCop && !isDown && s.CarryingNpc == null;
                // This is the only case that reads no death flag. It depends entirely on role and
                // alert flags.
                case StatusE.CanAggressionToNpc:
                    return !s.IsPlayer && !s.IsCop && !s.IsSpecial && !s.IsStatic && !s.IsCreature && !s.IsCallingCops && !s.IsAlerted;
                // The three body cases narrow step by step. A dead, uncovered body can be found.
                // It can be investigated only while UnderInvestigation is false. It counts as
                // reported only once IsReportedToCops is set. Covering a body takes it out of all
                // three.
                case StatusE.CanBeFoundAsBody:
                    return s.IsDead && !s.IsCovered;
                case StatusE.CanBeInvetigated:
                    return s.IsDead && !s.IsCovered && !s.UnderInvestigation;
                case StatusE.ReportedButNotCovered:
                    return s.IsDead && s.IsReportedToCops && !s.IsCovered;
                case StatusE.CanSearchBodies:
                    return s.CanSearchBodies && !s.IsDead && !isDown && !s.IsArrested && !s.IsBlinded && s.CarryingNpc == null;
                // Either a dead body or a character that is down can be picked up. A character
                // already being carried cannot.
                case StatusE.CanBePickedByPlayer:
                    return (s.IsDead || isDown) && !s.IsStatic && !s.IsCovered && !s.IsArrested && s.CarryingNpc == null;
                // This checks the carrier rather than the body. CarriedBody must be null, so a
                // player holds one body at a time.
                case StatusE.PlayerCanPickBody:
                    return s.IsPlayer && !s.IsDead && !isDown && s.CanCarryBody && s.CarriedBody == null;
                case StatusE.CanUseUObject:
                    return !s.IsDead && !isDown && !s.IsArrested && !s.IsHandcuffs && s.CarryingNpc == null;
                // Every flag here must be in the listed state for the character to be summoned.
                // Once a character is given DanceWatcherBeh, CanReactToDance is cleared and this
                // case turns false.
                case StatusE.CanBeSummonedByDance:
                    return !s.IsDead && !s.IsPlayer && !isDown && s.CanReactToDance && !s.IsStatic && !s.IsSpecial && !s.IsCop &&
                           !s.IsAlerted && !s.IsCallingCops && !s.IsArrested && !s.IsBusyWithTask && s.CarryingNpc == null;
            }

            // This is reached only by a StatusE value that no case above names.
            return false;
        }

        /// <summary>
        /// The result is a new list in the input order, and it is empty when nothing matches. Null
        /// entries are left out even for No, because the null check runs before the switch.
        /// </summary>
        public static List<NpcBase> GetAllWithStatus(List<NpcBase> npcList, StatusE status)
        {
            return npcList.Where(e => CompareToStatus(e, status)).ToList();
        }

        /// <summary>
        /// The first in list order; null when none matches.
        /// </summary>
        public static NpcBase GetFirstWithStatus(List<NpcBase> npcList, StatusE status)
        {
            return npcList.FirstOrDefault(e => CompareToStatus(e, status));
        }

        /// <summary>
        /// Starting a tree first resets the character's transient flags; this sets again the ones
        /// that the tree itself stands for, such as calling the cops for CallCopsBeh.
        /// </summary>
        public static void UpdateStatusToBehaviour(NpcStatusData statusData, BehaviourController.TreeBehE tree)
        {
            // A tree that is not listed sets no flag, so the character keeps the flags left after
            // the reset.
            switch (tree)
            {
                case BehaviourController.TreeBehE.CallCopsBeh:
                    statusData.IsCallingCops = true;
                    break;
                case BehaviourController.TreeBehE.RunAwayFromCrimeBeh:
                case BehaviourController.TreeBehE.RuntoReportForCop:
                case BehaviourController.TreeBehE.SuspiciousPanicBeh:
                case BehaviourController.TreeBehE.WakeWhileCarriedBeh:
                    statusData.IsAlerted = true;
                    break;
                case BehaviourController.TreeBehE.AggressiveWitness:
                case BehaviourController.TreeBehE.VampireAttacksPlayer:
                case BehaviourController.TreeBehE.DogAttacksPlayer:
                case BehaviourController.TreeBehE.BossMikeAttacksPlayer:
                case BehaviourController.TreeBehE.TwitchKillerBeh:
                    statusData.InAttack = true;
                    break;
                case BehaviourController.TreeBehE.AdmirerBeh:
                case BehaviourController.TreeBehE.Admirer2Beh:
                    statusData.InLove = true;
                    break;
                case BehaviourController.TreeBehE.DanceWatcherBeh:
                    statusData.CanReactToDance = false;
                    break;
            }
        }
    }
}
