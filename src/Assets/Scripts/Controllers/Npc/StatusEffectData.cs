using Assets.Scripts.Npc;

namespace Assets.Scripts.Controllers.Npc
{
    /// <summary>
    /// One effect on one character: what it is and how long it has left. StatusEffectController
    /// starts, steps and ends it.
    /// </summary>
    public class StatusEffectData
    {
        public enum EffectTidE
        {
            No,
            Stun,
            Drown,
            Overweighten,
            SneakersSpeed,
            AvoidArrest,
            CopPlayerHandCuffs,
            Exhausted,
            WakeUpUndead,
            CureBrokenLeg,
            MeleeWeaponsImmune,
            Invisible,
            InvisibleHellsing,
            SprintRun,
            SprintRecover,
            SprintSlowRecover,
            MassacreMode,
            SawTouch
        }

        /// <summary>
        /// Duration of an effect that lasts until something removes it or its own condition ends it.
        /// </summary>
        public const int UNLIMITED = -1;

        public EffectTidE _effectTid;
        public NpcBase Npc;
        /// <summary>
        /// Fixed frames the effect lasts; 0 for an effect that acts once when added.
        /// </summary>
        public int Duration;
        public int TimeLeft;
        /// <summary>
        /// Set by RemoveInTurn; the effect ends on its owner's next effect step.
        /// </summary>
        public bool RemoveOnNextTurn;
        /// <summary>
        /// The factor this effect put on the owner's speed, taken off again when it ends.
        /// </summary>
        public float AppliedSpeedFactor = 1f;

        public StatusEffectData(NpcBase npc, EffectTidE effectTid)
        {
            Npc = npc;
            _effectTid = effectTid;
            Duration = GetDefaultDuration(effectTid);
            TimeLeft = Duration;
        }

        /// <summary>
        /// Starts the effect's time over, as if it had just been added.
        /// </summary>
        public void RefreshDuration()
        {
            TimeLeft = Duration;
        }

        private static int GetDefaultDuration(EffectTidE effectTid)
        {
            switch (effectTid)
            {
                case EffectTidE.Invisible:
                case EffectTidE.InvisibleHellsing:
                    return 50;
                case EffectTidE.Exhausted:
                    return 150;
                case EffectTidE.Drown:
                    return 250;
                case EffectTidE.SneakersSpeed:
                    return 300;
                case EffectTidE.MassacreMode:
                    return 500;
                case EffectTidE.No:
                case EffectTidE.AvoidArrest:
                case EffectTidE.CopPlayerHandCuffs:
                case EffectTidE.WakeUpUndead:
                case EffectTidE.CureBrokenLeg:
                    return 0;
                default:
                    return UNLIMITED;
            }
        }
    }
}
