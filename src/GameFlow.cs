/*
 * Behavior-tree actions for NPC game flow: halting movement for each NPC in a shared list,
 * launching named spawners, and applying a set of tri-state status flags to each NPC. The NPC
 * tasks fetch a SharedNpcBaseAi variable by name in OnAwake and keep its list, then act on each
 * entry in OnStart. SetNpcStatus applies its flags one after another in a fixed order, and a few
 * of them also drive animation, behavior or suspicion changes.
 */
using System.Collections.Generic;
using Assets.Runtime.Variables;
using Assets.Scripts.Npc;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using NpcController = Assets.Scripts.Controllers.Npc.NpcController;
using SpawnerController = Assets.Scripts.Controllers.Npc.SpawnerController;

[TaskCategory("NpcAi")]
public class StopNpcMovement : Action
{
    /// <summary>
    /// Name of the owner's shared variable whose list of NPC AI components this task stops.
    /// </summary>
    public string NpcCacheVar = "NpcBaseScript";
    private SharedNpcBaseAi _sharedAiComp;
    /// <summary>
    /// NPC AI list taken from the shared variable; it may be null, which ProcessList tolerates.
    /// </summary>
    private List<NpcBaseAi> _aiCompList;

    public override void OnAwake()
    {
        _sharedAiComp = (SharedNpcBaseAi)Owner.GetVariable(this.NpcCacheVar);
        _aiCompList = _sharedAiComp.Value;
    }

    public override void OnStart()
    {
        ProcessList(_aiCompList);
    }

    /// <summary>
    /// Static, so it needs no task instance: speed goes to No, a log entry is added, the stand
    /// animation plays, and the NPC occupies its current target, in that order.
    /// </summary>
    public static void StopNpc(NpcBase npc)
    {
        npc.SetCurrSpeed(NpcParamsData.SpeedE.No);
        npc.AddLog("StopNpc");
        npc.LaunchAnimation(NpcBase.AnimationTypeE.Stand);
        npc.OccupyCurrentTarget();
    }

    private void ProcessList(List<NpcBaseAi> aiCompList)
    {
        // A null list turns the start into a no-op instead of throwing in the loop.
        if (aiCompList == null)
            return;

        foreach (NpcBaseAi aiComp in aiCompList)
        {
            this.ProcessNpc(aiComp);
        }
    }

    private void ProcessNpc(NpcBaseAi npcAi)
    {
        // Each NPC AI is reduced to its NpcBase and stopped through the static helper.
        StopNpc(npcAi.Npc);
    }
}

[TaskCategory("NpcAi")]
[TaskIcon("Assets/Library/BehaviourIcons/Behavior Designer Scene Icon.png")]
public class SpawnNewObject : Action
{
    /// <summary>
    /// Spawner names are launched in array order each time the task starts; a name listed twice is
    /// passed to LaunchCustomSpawner twice.
    /// </summary>
    public string [] spawnerNameList;
  

    public override void OnAwake()
    {

    }

    private void ProcessList(List<NpcBaseAi> aiCompList)
    {
        if (aiCompList == null)
            return;

        foreach (NpcBaseAi aiComp in aiCompList)
        {
            this.ProcessNpc(aiComp);
        }
    }

    private void ProcessNpc(NpcBaseAi npcAi)
    {
    }

    public override void OnStart()
    {
        foreach (string spawnerName in spawnerNameList)
        {
            // Each launch goes through the SpawnerController singleton, and no NPC list is
            // involved in this task.
            SpawnerController.Instance.LaunchCustomSpawner(spawnerName);
        }
    }
}

[TaskCategory("NpcAi")]
    public class SetNpcStatus : Action
    {
        /// <summary>
        /// Name of the shared variable whose NPC list receives the selected flags.
        /// </summary>
        public string NpcCacheVar = "NpcBaseScript";
        /// <summary>
        /// Tri-state for each flag: dontCheck leaves the NPC's flag untouched, isTrue sets it and
        /// isFalse clears it.
        /// </summary>
        public enum BoolStateE
        {
            dontCheck,
            isTrue,
            isFalse
        }
        public enum NullStateE
        {
            dontCheck,
            isNull,
            isNotNull
        }
        /// <summary>
        /// Each BoolStateE field defaults to dontCheck, the enum's first value, so a new task
        /// changes nothing until its fields are set.
        /// </summary>
        public BoolStateE IsAlerted;
        public BoolStateE IsStuned;
        public BoolStateE IsCop;
        public BoolStateE IsSwatTarget;
        public BoolStateE IsCallingCops;
        public BoolStateE IsBusyWithTask;
        public BoolStateE UnderInvestigation;
        public BoolStateE InLove;
        public BoolStateE IsPoisoned;
        public BoolStateE IsDrunkSleep;
        public BoolStateE CanReactToDance;
        public BoolStateE IsZombie;
        public BoolStateE IsUndead;
        /// <summary>
        /// Drives StatusData.IsDisintigratable.
        /// </summary>
        public BoolStateE IsDisintegratable;
        public BoolStateE InAttack;
        /// <summary>
        /// Drives StatusData.AgressiveVampire, which has no Is prefix.
        /// </summary>
        public BoolStateE IsAgressiveVampire;
        public BoolStateE IsPlayAttack;
        public BoolStateE IsBlinded;
        public BoolStateE HasHostage;
        public BoolStateE IsShooting;
        /// <summary>
        /// Drives StatusData.IsImmuneToDamage; the field and the flag are spelled differently.
        /// </summary>
        public BoolStateE IsImmunetoDAmage;
        private SharedNpcBaseAi _sharedAiComp;
        private List<NpcBaseAi> _aiCompList;
        /// <summary>
        /// Looks up NpcCacheVar on the owner and casts it; a variable of another type throws
        /// InvalidCastException here.
        /// </summary>
        public override void OnAwake()
        {
            _sharedAiComp = (SharedNpcBaseAi)Owner.GetVariable(this.NpcCacheVar);
            // The list is captured at awake, so a list assigned to the shared variable later is
            // not seen by this task.
            _aiCompList = _sharedAiComp.Value;
        }

        public override void OnStart()
        {
            // Applies the configured flags to every NPC in the list captured at awake.
            this.ProcessList(this._aiCompList);
        }

        private void ProcessList(List<NpcBaseAi> aiCompList)
        {
            foreach (NpcBaseAi aiComp in aiCompList)
            {
                this.ProcessNpc(aiComp);
            }
        }

        /// <summary>
        /// Flags are applied in the order of the blocks below, not in field order, so for one NPC
        /// the drunk-sleep suspicion change runs before any zombie or undead change.
        /// </summary>
        private void ProcessNpc(NpcBaseAi npcAi)
        {
            // IsAlerted is applied only when the NPC has a current target; without one the flag
            // stays as it was, whatever IsAlerted says.
            if (npcAi.Npc.GetCurrentTarget() != null)
            {
                if (this.IsAlerted != BoolStateE.dontCheck)
                {
                    if (this.IsAlerted == BoolStateE.isTrue)
                    {
                        npcAi.Npc.StatusData.IsAlerted = true;
                    }
                    if (this.IsAlerted == BoolStateE.isFalse)
                    {
                        npcAi.Npc.StatusData.IsAlerted = false;
                    }
                }
            }
            // Each block below follows the same pattern, and only the value of the matching field
            // decides whether the flag is set, cleared or left alone.
            if (this.IsStuned != BoolStateE.dontCheck)
            {
                if (this.IsStuned == BoolStateE.isTrue)
                {
                    npcAi.Npc.StatusData.IsStuned = true;
                }
                if (this.IsStuned == BoolStateE.isFalse)
                {
                    npcAi.Npc.StatusData.IsStuned = false;
                }
            }
            // IsCallingCops, IsBusyWithTask and the plain flags that follow change only
            // StatusData, with no side effects on animation or behavior.
            if (this.IsCallingCops != BoolStateE.dontCheck)
            {
                if (this.IsCallingCops == BoolStateE.isTrue)
                {
                    npcAi.Npc.StatusData.IsCallingCops = true;
                }
                if (this.IsCallingCops == BoolStateE.isFalse)
                {
                    npcAi.Npc.StatusData.IsCallingCops = false;
                }
            }
            if (this.IsBusyWithTask != BoolStateE.dontCheck)
            {
                if (this.IsBusyWithTask == BoolStateE.isTrue)
                {
                    npcAi.Npc.StatusData.IsBusyWithTask = true;
                }
                if (this.IsBusyWithTask == BoolStateE.isFalse)
                {
                    npcAi.Npc.StatusData.IsBusyWithTask = false;
                }
            }
            if (this.IsImmunetoDAmage != BoolStateE.dontCheck)
            {
                if (this.IsImmunetoDAmage == BoolStateE.isTrue)
                {
                    npcAi.Npc.StatusData.IsImmuneToDamage = true;
                }
                if (this.IsImmunetoDAmage == BoolStateE.isFalse)
                {
                    npcAi.Npc.StatusData.IsImmuneToDamage = false;
                }
            }
            if (this.IsAgressiveVampire != BoolStateE.dontCheck)
            {
                if (this.IsAgressiveVampire == BoolStateE.isTrue)
                {
                    npcAi.Npc.StatusData.AgressiveVampire = true;
                }
                if (this.IsAgressiveVampire == BoolStateE.isFalse)
                {
                    npcAi.Npc.StatusData.AgressiveVampire = false;
                }
            }
            if (this.IsPlayAttack != BoolStateE.dontCheck)
            {
                if (this.IsPlayAttack == BoolStateE.isTrue)
                {
                    npcAi.Npc.StatusData.IsPlayAttack = true;
                }
                if (this.IsPlayAttack == BoolStateE.isFalse)
                {
                    npcAi.Npc.StatusData.IsPlayAttack = false;
                }
            }
            if (this.IsShooting != BoolStateE.dontCheck)
            {
                if (this.IsShooting == BoolStateE.isTrue)
                {
                    npcAi.Npc.StatusData.IsShooting = true;
                }
                if (this.IsShooting == BoolStateE.isFalse)
                {
                    npcAi.Npc.StatusData.IsShooting = false;
                }
            }
            if (this.IsBlinded != BoolStateE.dontCheck)
            {
                if (this.IsBlinded == BoolStateE.isTrue)
                {
                    npcAi.Npc.StatusData.IsBlinded = true;
                }
                if (this.IsBlinded == BoolStateE.isFalse)
                {
                    npcAi.Npc.StatusData.IsBlinded = false;
                }
            }
            if (this.IsSwatTarget != BoolStateE.dontCheck)
            {
                if (this.IsSwatTarget == BoolStateE.isTrue)
                {
                    npcAi.Npc.StatusData.IsSwatTarget = true;
                }
                if (this.IsSwatTarget == BoolStateE.isFalse)
                {
                    npcAi.Npc.StatusData.IsSwatTarget = false;
                }
            }
            if (this.UnderInvestigation != BoolStateE.dontCheck)
            {
                if (this.UnderInvestigation == BoolStateE.isTrue)
                {
                    npcAi.Npc.StatusData.UnderInvestigation = true;
                }
                if (this.UnderInvestigation == BoolStateE.isFalse)
                {
                    npcAi.Npc.StatusData.UnderInvestigation = false;
                }
            }
            if (this.IsCop != BoolStateE.dontCheck)
            {
                if (this.IsCop == BoolStateE.isTrue)
                {
                    npcAi.Npc.StatusData.IsCop = true;
                }
                if (this.IsCop == BoolStateE.isFalse)
                {
                    npcAi.Npc.StatusData.IsCop = false;
                }
            }
            if (this.InLove != BoolStateE.dontCheck)
            {
                if (this.InLove == BoolStateE.isTrue)
                {
                    npcAi.Npc.StatusData.InLove = true;
                }
                if (this.InLove == BoolStateE.isFalse)
                {
                    npcAi.Npc.StatusData.InLove = false;
                }
            }
            if (this.InAttack != BoolStateE.dontCheck)
            {
                if (this.InAttack == BoolStateE.isTrue)
                {
                    npcAi.Npc.StatusData.InAttack = true;
                }
                if (this.InAttack == BoolStateE.isFalse)
                {
                    npcAi.Npc.StatusData.InAttack = false;
                }
            }
            if (this.IsPoisoned != BoolStateE.dontCheck)
            {
                if (this.IsPoisoned == BoolStateE.isTrue)
                {
                    npcAi.Npc.StatusData.IsPoisoned = true;
                }
                if (this.IsPoisoned == BoolStateE.isFalse)
                {
                    npcAi.Npc.StatusData.IsPoisoned = false;
                }
            }
            // IsDrunkSleep is the only flag whose set path also adjusts suspicion through
            // NpcController.
            if (this.IsDrunkSleep != BoolStateE.dontCheck)
            {
                if (this.IsDrunkSleep == BoolStateE.isTrue)
                {
                    // The -80 suspicion change happens only on the transition into drunk sleep;
                    // setting isTrue on an NPC that is already asleep leaves suspicion alone, so
                    // repeated runs do not stack.
                    if (!npcAi.Npc.StatusData.IsDrunkSleep)
                    {
                        NpcController.ChangeSuspicionVal(npcAi.Npc, -80); 
                    }
                    npcAi.Npc.StatusData.IsDrunkSleep = true;
                }
                if (this.IsDrunkSleep == BoolStateE.isFalse)
                {
                    // Clearing drunk sleep does not restore the suspicion removed when it was set.
                    npcAi.Npc.StatusData.IsDrunkSleep = false;
                }
            }
            if (this.CanReactToDance != BoolStateE.dontCheck)
            {
                if (this.CanReactToDance == BoolStateE.isTrue)
                {
                    npcAi.Npc.StatusData.CanReactToDance = true;
                }
                if (this.CanReactToDance == BoolStateE.isFalse)
                {
                    npcAi.Npc.StatusData.CanReactToDance = false;
                }
            }
            if (this.IsDisintegratable != BoolStateE.dontCheck)
            {
                if (this.IsDisintegratable == BoolStateE.isTrue)
                {
                    npcAi.Npc.StatusData.IsDisintigratable = true;
                }
                if (this.IsDisintegratable == BoolStateE.isFalse)
                {
                    npcAi.Npc.StatusData.IsDisintigratable = false;
                }
            }
            // IsZombie and IsUndead are the flags that also touch animation and, for zombies, AI
            // behavior.
            if (this.IsZombie != BoolStateE.dontCheck)
            {
                if (this.IsZombie == BoolStateE.isTrue)
                {
                    // Becoming a zombie sets the flag, switches to the alternative zombie
                    // animation and calls BecomeZombie on the AI, in that order.
                    npcAi.Npc.StatusData.IsZombie = true;
                    npcAi.Npc.GetNpcBaseAlternativeAnimation().EnableZombieAnimation();
                    npcAi.BecomeZombie();
                }
                if (this.IsZombie == BoolStateE.isFalse)
                {
                    // Clearing the flag relaunches the AI's default behaviors through
                    // LaunchDefaultForAllBeh.
                    npcAi.Npc.StatusData.IsZombie = false;
                    npcAi.LaunchDefaultForAllBeh();
                }
            }
            if (this.IsUndead != BoolStateE.dontCheck)
            {
                if (this.IsUndead == BoolStateE.isTrue)
                {
                    // Undead shares the zombie animation but, unlike IsZombie, does not call
                    // BecomeZombie.
                    npcAi.Npc.StatusData.IsUndead = true;
                    npcAi.Npc.GetNpcBaseAlternativeAnimation().EnableZombieAnimation();
                }
                if (this.IsUndead == BoolStateE.isFalse)
                {
                }
            }
            // HasHostage is the last flag applied for each NPC.
            if (this.HasHostage != BoolStateE.dontCheck)
            {
                if (this.HasHostage == BoolStateE.isTrue)
                {
                    npcAi.Npc.StatusData.HasHostage = true;
                }
                if (this.HasHostage == BoolStateE.isFalse)
                {
                    npcAi.Npc.StatusData.HasHostage = false;
                }
            }
        }

    }
