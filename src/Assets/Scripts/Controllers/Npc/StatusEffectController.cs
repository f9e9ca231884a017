using System.Linq;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.TriggerController;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.Controllers.Npc
{
    /// <summary>
    /// Runs the effects in each character's StatusEffectsList: an effect starts when added, is
    /// stepped once per fixed frame by NpcBase, and ends when its time runs out, its condition no
    /// longer holds or it is removed. Ending undoes what the start did.
    /// </summary>
    public static class StatusEffectController
    {
        private const float SPRINT_CHARGE_MAX = 100f;
        private const float SPRINT_DRAIN = 1f;
        private const float SPRINT_RECOVER_STEP = 1f;
        private const float SPRINT_SLOW_RECOVER_STEP = 0.25f;
        private const float EFFECT_RADIUS = 20f;
        private const float UNDEAD_WAKE_RADIUS = 40f;

        /// <summary>
        /// Steps every effect of the character once. Effects may add, remove or clear effects while
        /// they run (a drowning character is killed, which clears the list); an effect taken out of
        /// the list by an earlier one is not stepped.
        /// </summary>
        public static void ProcessNpcEffect(NpcBase npc)
        {
            foreach (var effect in npc.StatusEffectsList.ToArray())
            {
                if (!npc.StatusEffectsList.Contains(effect))
                {
                    continue;
                }

                if (effect.RemoveOnNextTurn || !Step(effect))
                {
                    Remove(npc, effect);
                }
            }
        }

        public static void AddUnique(NpcBase npc, StatusEffectData.EffectTidE tid)
        {
            AddUnique(npc, new StatusEffectData(npc, tid));
        }

        /// <summary>
        /// An effect of the same kind already on the character is kept as it is (one waiting for
        /// RemoveInTurn is kept and starts its time over), so effects never stack. An effect that
        /// acts once does so here and is not kept.
        /// </summary>
        public static void AddUnique(NpcBase npc, StatusEffectData effect)
        {
            if (npc == null || effect._effectTid == StatusEffectData.EffectTidE.No)
            {
                return;
            }

            var existing = npc.StatusEffectsList.FirstOrDefault(e => e._effectTid == effect._effectTid);
            if (existing != null)
            {
                if (existing.RemoveOnNextTurn)
                {
                    existing.RemoveOnNextTurn = false;
                    existing.RefreshDuration();
                }
                return;
            }

            effect.Npc = npc;
            effect.RemoveOnNextTurn = false;
            effect.AppliedSpeedFactor = 1f;
            effect.RefreshDuration();
            if (!Start(effect) || effect.Duration == 0)
            {
                return;
            }

            npc.StatusEffectsList.Add(effect);
        }

        /// <summary>
        /// The character's effect of that kind, unless it is already waiting to be removed.
        /// </summary>
        public static StatusEffectData GetInList(NpcBase npc, StatusEffectData.EffectTidE tid)
        {
            return npc.StatusEffectsList.FirstOrDefault(e => e._effectTid == tid && !e.RemoveOnNextTurn);
        }

        /// <summary>
        /// Ends the effect of that kind at once.
        /// </summary>
        public static void RemoveByTid(NpcBase npc, StatusEffectData.EffectTidE tid)
        {
            foreach (var effect in npc.StatusEffectsList.Where(e => e._effectTid == tid).ToList())
            {
                Remove(npc, effect);
            }
        }

        /// <summary>
        /// Ends the effect of that kind on the character's next effect step, so it can be called
        /// from anything that runs while effects are being stepped.
        /// </summary>
        public static void RemoveInTurn(NpcBase npc, StatusEffectData.EffectTidE tid)
        {
            foreach (var effect in npc.StatusEffectsList.Where(e => e._effectTid == tid))
            {
                effect.RemoveOnNextTurn = true;
            }
        }

        private static void Remove(NpcBase npc, StatusEffectData effect)
        {
            if (npc.StatusEffectsList.Remove(effect))
            {
                Stop(effect);
            }
        }

        /// <summary>
        /// False when the effect does not take hold, so it is not kept.
        /// </summary>
        private static bool Start(StatusEffectData effect)
        {
            var npc = effect.Npc;
            var s = npc.StatusData;
            switch (effect._effectTid)
            {
                case StatusEffectData.EffectTidE.Overweighten:
                    ApplySpeedFactor(effect, 0.6f);
                    break;
                case StatusEffectData.EffectTidE.SneakersSpeed:
                    ApplySpeedFactor(effect, 1.5f);
                    break;
                case StatusEffectData.EffectTidE.SprintRun:
                    if (npc.ParamsData.GetSprintCharge() <= 0f)
                    {
                        return false;
                    }
                    ApplySpeedFactor(effect, 1.5f);
                    break;
                case StatusEffectData.EffectTidE.Invisible:
                case StatusEffectData.EffectTidE.InvisibleHellsing:
                    s.Invisible = true;
                    s.NeedUpdate = true;
                    break;
                case StatusEffectData.EffectTidE.Exhausted:
                    s.IsExhausted = true;
                    npc.LaunchAnimation(NpcBase.AnimationTypeE.ExhaustedGetDown);
                    break;
                case StatusEffectData.EffectTidE.MassacreMode:
                    s.IsMassacreMode = true;
                    s.MassacreTimeVal = 100f;
                    break;
                case StatusEffectData.EffectTidE.MeleeWeaponsImmune:
                    foreach (Weapon.WeaponTypeE type in System.Enum.GetValues(typeof(Weapon.WeaponTypeE)))
                    {
                        if (Weapon.IsMelee(type))
                        {
                            s.WeaponImmuneList.Add(type);
                        }
                    }
                    break;
                case StatusEffectData.EffectTidE.AvoidArrest:
                    AvoidArrest(npc);
                    break;
                case StatusEffectData.EffectTidE.CopPlayerHandCuffs:
                    HandcuffNearest(npc);
                    break;
                case StatusEffectData.EffectTidE.WakeUpUndead:
                    NpcController.GetNpcList()
                        .Where(e => e.StatusData.IsUndead && !e.StatusData.IsDead && e.StatusData.CanAwake &&
                                    (e.StatusData.IsStuned || e.StatusData.IsDrunkSleep) &&
                                    Vector2.Distance(e.GetReyCastPosition(), npc.GetReyCastPosition()) <= UNDEAD_WAKE_RADIUS)
                        .ToList().ForEach(e => e.WakeNpc());
                    break;
                case StatusEffectData.EffectTidE.CureBrokenLeg:
                    // Any slowdown not owed to a running effect is healed.
                    SetSpeedMultiplier(npc, npc.StatusEffectsList.Aggregate(1f, (m, e) => m * e.AppliedSpeedFactor));
                    break;
            }

            return true;
        }

        /// <summary>
        /// One fixed frame of the effect; false when it has ended.
        /// </summary>
        private static bool Step(StatusEffectData effect)
        {
            var npc = effect.Npc;
            var s = npc.StatusData;
            var isDown = s.IsStuned || s.IsDrunkSleep;
            switch (effect._effectTid)
            {
                case StatusEffectData.EffectTidE.Stun:
                    if (s.IsDead || !s.IsStuned)
                    {
                        return false;
                    }
                    s.StunTimer--;
                    if (s.StunTimer > 0)
                    {
                        return true;
                    }
                    if (s.CanAwake)
                    {
                        npc.WakeNpc();
                    }
                    return false;
                case StatusEffectData.EffectTidE.Drown:
                    // Only one who lies down and is not carried drowns, and only while in water.
                    if (s.IsDead || !isDown || s.CarryingNpc != null)
                    {
                        return false;
                    }
                    if (!s.IsDrowing || --effect.TimeLeft > 0)
                    {
                        return true;
                    }
                    s.KilledWithAccident = true;
                    NpcController.KillNpc(npc);
                    return false;
                case StatusEffectData.EffectTidE.Overweighten:
                    return s.CarriedBody != null;
                case StatusEffectData.EffectTidE.SprintRun:
                    if (!s.IsSprinting)
                    {
                        return false;
                    }
                    return ChangeSprintCharge(npc, -SPRINT_DRAIN) > 0f;
                case StatusEffectData.EffectTidE.SprintRecover:
                    return !s.IsSprinting && ChangeSprintCharge(npc, SPRINT_RECOVER_STEP) < SPRINT_CHARGE_MAX;
                case StatusEffectData.EffectTidE.SprintSlowRecover:
                    return !s.IsSprinting && ChangeSprintCharge(npc, SPRINT_SLOW_RECOVER_STEP) < SPRINT_CHARGE_MAX;
                case StatusEffectData.EffectTidE.MassacreMode:
                    effect.TimeLeft--;
                    s.MassacreTimeVal = 100f * effect.TimeLeft / effect.Duration;
                    return effect.TimeLeft > 0;
                case StatusEffectData.EffectTidE.SawTouch:
                    if (!s.IsMassacreMode || s.IsDead)
                    {
                        return false;
                    }
                    SawTouch(npc);
                    return true;
            }

            if (effect.Duration == StatusEffectData.UNLIMITED)
            {
                return true;
            }

            return --effect.TimeLeft > 0;
        }

        private static void Stop(StatusEffectData effect)
        {
            var npc = effect.Npc;
            var s = npc.StatusData;
            if (effect.AppliedSpeedFactor != 1f)
            {
                SetSpeedMultiplier(npc, s.SpeedMultiplier / effect.AppliedSpeedFactor);
                effect.AppliedSpeedFactor = 1f;
            }

            switch (effect._effectTid)
            {
                case StatusEffectData.EffectTidE.Invisible:
                case StatusEffectData.EffectTidE.InvisibleHellsing:
                    // Both kinds make the character invisible; it shows again only when neither runs.
                    if (GetInList(npc, StatusEffectData.EffectTidE.Invisible) == null &&
                        GetInList(npc, StatusEffectData.EffectTidE.InvisibleHellsing) == null)
                    {
                        s.Invisible = false;
                        s.NeedUpdate = true;
                    }
                    break;
                case StatusEffectData.EffectTidE.Exhausted:
                    s.IsExhausted = false;
                    if (!s.IsDead)
                    {
                        npc.LaunchAnimation(NpcBase.AnimationTypeE.ExhaustedGetUp);
                    }
                    break;
                case StatusEffectData.EffectTidE.MassacreMode:
                    s.IsMassacreMode = false;
                    s.MassacreTimeVal = 0f;
                    break;
                case StatusEffectData.EffectTidE.MeleeWeaponsImmune:
                    foreach (Weapon.WeaponTypeE type in System.Enum.GetValues(typeof(Weapon.WeaponTypeE)))
                    {
                        if (Weapon.IsMelee(type))
                        {
                            s.WeaponImmuneList.Remove(type);
                        }
                    }
                    break;
            }
        }

        private static void ApplySpeedFactor(StatusEffectData effect, float factor)
        {
            effect.AppliedSpeedFactor = factor;
            SetSpeedMultiplier(effect.Npc, effect.Npc.StatusData.SpeedMultiplier * factor);
        }

        private static void SetSpeedMultiplier(NpcBase npc, float multiplier)
        {
            npc.StatusData.SpeedMultiplier = multiplier;
            npc.ParamsData.SetSpeedMultiplier(multiplier);
        }

        /// <summary>
        /// Returns the new charge, kept between 0 and SPRINT_CHARGE_MAX; a change redraws the sprint bar.
        /// </summary>
        private static float ChangeSprintCharge(NpcBase npc, float delta)
        {
            var old = npc.ParamsData.GetSprintCharge();
            var charge = Mathf.Clamp(old + delta, 0f, SPRINT_CHARGE_MAX);
            if (charge != old)
            {
                npc.ParamsData.SetSprintCharge(charge);
                npc.StatusData.NeedUpdate = true;
            }
            return charge;
        }

        /// <summary>
        /// A change of clothes: the character is no longer reported, suspected or wanted.
        /// </summary>
        private static void AvoidArrest(NpcBase npc)
        {
            npc.StatusData.IsReportedToCops = false;
            npc.StatusData.IsHandcuffs = false;
            npc.StatusData.SuspVal = 0;
            GameController.Instance.GetInvestigationBodyList().Remove(npc);
            if (GameController.Instance.PoliceArrestNpc == npc)
            {
                GameController.Instance.NullPoliceArrestNpc();
            }
        }

        /// <summary>
        /// The nearest NPC in reach that can be arrested is handcuffed and taken out of the game.
        /// </summary>
        private static void HandcuffNearest(NpcBase npc)
        {
            var victim = NpcController.GetNpcList()
                .Where(e => e != npc && !e.StatusData.IsPlayer &&
                            e.CompareToStatus(NpcStatusDataController.StatusE.CanBeArrested) &&
                            Vector2.Distance(e.GetReyCastPosition(), npc.GetReyCastPosition()) <= EFFECT_RADIUS)
                .OrderBy(e => Vector2.Distance(e.GetReyCastPosition(), npc.GetReyCastPosition()))
                .FirstOrDefault();
            if (victim == null)
            {
                return;
            }

            victim.BaseAiComp.StopAllChains();
            BehaviourController.StopBehavior(victim.BaseAiComp.BehaviourTree);
            victim.StatusData.IsAlerted = false;
            victim.StatusData.IsCallingCops = false;
            victim.StatusData.IsHandcuffs = true;
            victim.StatusData.IsArrested = true;
            victim.LaunchAnimation(NpcBase.AnimationTypeE.Stand);
            if (victim.ParamsData.GetAffectedOnCounter())
            {
                NpcController.ChangeNpcCounter(-1);
                victim.ParamsData.SetAffectedOnCounter(false);
            }
        }

        /// <summary>
        /// The running saw kills whoever it touches; each kill counts as the character's own.
        /// </summary>
        private static void SawTouch(NpcBase npc)
        {
            var saw = new Weapon(Weapon.WeaponTypeE.Sword, Vector2.zero);
            DamageController.PlayDamageInPosition(npc.GetReyCastPosition(), saw, npc);
            if (saw.KilledCount > 0)
            {
                GameController.Instance.NotifyKillNpc(saw.LastVictim);
                TriggerController.Instance.ProcessTriggerListener("kill");
            }
        }
    }
}
