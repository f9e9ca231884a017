using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Npc;
using UnityEngine;
using Areas = Assets.Scripts.Controllers.Game.AreaManager.Areas;

namespace Assets.Scripts.Controllers.Npc
{
    /// <summary>
    /// Keeps the level's NPC targets: which are free to walk to, and which areas are locked or
    /// closed off.
    /// </summary>
    public static class TargetController
    {
        private static readonly List<TargetMono> _targets = new List<TargetMono>();
        private static int _lastId;

        public static void AddTarget(TargetMono target)
        {
            if (_targets.Contains(target))
            {
                return;
            }

            if (target.targetMonoId == 0)
            {
                target.targetMonoId = ++_lastId;
            }

            _targets.Add(target);
        }

        public static void RemoveTarget(TargetMono target)
        {
            _targets.Remove(target);
        }

        /// <summary>
        /// Targets that no NPC stays at or walks to, in areas that are open.
        /// </summary>
        public static List<TargetMono> GetUnbusyTargetsList()
        {
            _targets.RemoveAll(e => e == null);
            var chosen = NpcController.GetNpcList().Where(e => e != null).Select(e => e.GetCurrentTarget()).Where(e => e != null).ToList();
            return _targets.Where(e => !e.Occupied && !e.Locked && !e.Disabled && !chosen.Contains(e)).ToList();
        }

        /// <summary>
        /// The NPC gives up its target, which becomes free for others; it keeps it as its previous
        /// target.
        /// </summary>
        public static void ReleaseTarget(NpcBase npc, TargetMono target)
        {
            if (target == null)
            {
                return;
            }

            target.Occupied = false;
            if (npc != null && npc.GetCurrentTarget() == target)
            {
                npc.SetPathTarget(null);
            }
        }

        /// <summary>
        /// No NPC is sent to targets in these areas any more.
        /// </summary>
        public static void LockAreaNodes(params Areas[] areas)
        {
            InAreas(areas).ForEach(e => e.Locked = true);
        }

        /// <summary>
        /// Masked areas are passed through but not walked to, which for targets is a lock.
        /// </summary>
        public static void MaskedAreaNodes(params Areas[] areas)
        {
            LockAreaNodes(areas);
        }

        public static void UnlockAreaNodes(params Areas[] areas)
        {
            InAreas(areas).ForEach(e => e.Locked = false);
        }

        public static void DisableAreaNodes(params Areas[] areas)
        {
            InAreas(areas).ForEach(e => e.Disabled = true);
        }

        public static void EnableAreaNodes(params Areas[] areas)
        {
            InAreas(areas).ForEach(e => e.Disabled = false);
        }

        /// <summary>
        /// After areas are opened or closed, NPCs still heading for a target that is now closed
        /// give it up, so they choose again.
        /// </summary>
        public static void NeedRescanAstar()
        {
            foreach (var npc in NpcController.GetNpcList().Where(e => e != null && e.GetCurrentTarget() != null && e.GetCurrentTarget().Disabled))
            {
                ReleaseTarget(npc, npc.GetCurrentTarget());
            }
        }

        private static List<TargetMono> InAreas(Areas[] areas)
        {
            _targets.RemoveAll(e => e == null);
            return _targets.Where(e => areas.Contains(e.Location)).ToList();
        }
    }
}
