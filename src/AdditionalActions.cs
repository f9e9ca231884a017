/*
 * Behavior-tree actions that apply one change to every NPC in a shared list: setting a predefined
 * speed, playing a dialog line, adding or removing a status effect, or using an inventory item.
 * Each task looks up a SharedNpcBaseAi variable on its owning tree by the name in NpcCacheVar,
 * casts it, and keeps its list. OnStart then walks that list and calls the per-NPC step once for
 * each entry.
 */
using System.Collections.Generic;
using Assets.Runtime.Variables;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("NpcAi")]
public class SetNpcSpeed : Action
{
    /// <summary>
    /// Name of the owner's shared variable that holds the NPC list; the cast in OnAwake expects it
    /// to be a SharedNpcBaseAi.
    /// </summary>
    public string NpcCacheVar = "NpcBaseScript";
    public Assets.Scripts.Npc.NpcParamsData.SpeedE SpeedPredefined = Assets.Scripts.Npc.NpcParamsData.SpeedE.No;
    public int SpeedValue = 1;
    private SharedNpcBaseAi _sharedAiComp;
    private List<NpcBaseAi> _aiCompList;

    public override void OnAwake()
    {
        // The list reference is captured once at awake, so a list assigned to the shared
        // variable's Value later is not seen here, while changes made inside the same list are.
        _sharedAiComp = (SharedNpcBaseAi) Owner.GetVariable(this.NpcCacheVar);
        _aiCompList = _sharedAiComp.Value;
    }

    private void ProcessList(List<NpcBaseAi> aiCompList)
    {
        foreach (NpcBaseAi aiComp in aiCompList)
        {
            this.ProcessNpc(aiComp);
        }
    }

    private void ProcessNpc(NpcBaseAi npcAi)
    {
        npcAi.Npc.SetCurrSpeed(this.SpeedPredefined);
    }

    public override void OnStart()
    {
        this.ProcessList(this._aiCompList);
    }
}

[TaskCategory("NpcAi")]
[TaskIcon("Assets/Library/BehaviourIcons/dialog.png")]
public class ShowNpcDialog : Action
{
    public string NpcCacheVar = "NpcBaseScript";
    [BehaviorDesigner.Runtime.ObjectDrawers.LocalizationEnum]
    public List<Localisator.LocalisationData> DialogDataList = new List<Localisator.LocalisationData>();
    /// <summary>
    /// Passed unchanged to PlayCharDialog on both the task-string path and the localized path.
    /// </summary>
    public int DialogFilter = 0;
    public bool IsFlood = false;
    public bool UseStringFromTask = false;
    private SharedNpcBaseAi _sharedAiComp;
    private List<NpcBaseAi> _aiCompList;
    private string _dialogFromTask = string.Empty;
    public override void OnAwake()
    {
        _sharedAiComp = (SharedNpcBaseAi) base.Owner.GetVariable(this.NpcCacheVar);
        _aiCompList = _sharedAiComp.Value;

    }

    public override void OnStart()
    {
        // Reread on every start, unlike the other tasks here, so a list swapped into the shared
        // variable after awake is used.
        _sharedAiComp = (SharedNpcBaseAi)(Owner.GetVariable(this.NpcCacheVar));
        _aiCompList = _sharedAiComp.Value;
        // When UseStringFromTask is set but DialogTask is absent, _dialogFromTask keeps the value
        // from an earlier start.
        if(UseStringFromTask && Owner.GetVariable("DialogTask") != null)
            this._dialogFromTask = (string)Owner.GetVariable("DialogTask").GetValue();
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
    /// The line index is drawn separately for each NPC, so several NPCs started together can each
    /// get a different line.
    /// </summary>
    private void ProcessNpc(NpcBaseAi npcAi)
    {
        if (this.UseStringFromTask)
        {
            // The task-string path always passes false where the localized path passes IsFlood.
            Assets.Scripts.Controllers.Npc.NpcController.PlayCharDialog(npcAi.Npc, this._dialogFromTask, false, this.DialogFilter);
            return;
        }
        // Random.Range with int bounds excludes the upper bound, so with 3 entries index is 0, 1
        // or 2. With an empty list index is 0 and the check below skips playback.
        var index = Random.Range(0, DialogDataList.Count); 
        if (DialogDataList.Count > index)
        {
            Assets.Scripts.Controllers.Npc.NpcController.PlayCharDialog(npcAi.Npc, Localisator.TranslateWithUrl(DialogDataList[index]), this.IsFlood, this.DialogFilter);
        }
    }
}


[TaskCategory("NpcAi")]
public class SetNpcEffect : Action
{
    public enum ActE
    {
        Add,
        Remove
    }
    public string NpcCacheVar = "NpcBaseScript";
    public Assets.Scripts.Controllers.Npc.StatusEffectData.EffectTidE Effect;
    public ActE State;
    private SharedNpcBaseAi _sharedAiComp;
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

    private void ProcessList(List<NpcBaseAi> aiCompList)
    {
        foreach (NpcBaseAi aiComp in aiCompList)
        {
            this.ProcessNpc(aiComp);
        }
    }

    private void ProcessNpc(NpcBaseAi npcAi)
    {
        // Add goes through AddUnique; any other State value, which with this enum means Remove,
        // goes through RemoveByTid.
        if (State == ActE.Add)
        {
            Assets.Scripts.Controllers.Npc.StatusEffectController.AddUnique(npcAi.Npc, Effect);
        }
        else
        {
            Assets.Scripts.Controllers.Npc.StatusEffectController.RemoveByTid(npcAi.Npc, Effect);
        }
    }
}

[TaskCategory("NpcAi")]
    public class UseItem : Action
    {
        public string NpcCacheVar = "NpcBaseScript";
        /// <summary>
        /// Every NPC in the list uses this same item id through its own inventory on each start.
        /// </summary>
        public Assets.Scripts.Item.ItemTemplate.ItemTidE tid;
        private SharedNpcBaseAi _sharedAiComp;
        private List<NpcBaseAi> _aiCompList;

        public override void OnAwake()
        {
            _sharedAiComp = (SharedNpcBaseAi)Owner.GetVariable(this.NpcCacheVar);
            _aiCompList = _sharedAiComp.Value;
        }

        private void ProcessList(List<NpcBaseAi> aiCompList)
        {
            foreach (NpcBaseAi aiComp in aiCompList)
            {
                this.ProcessNpc(aiComp);
            }
        }

        private void ProcessNpc(NpcBaseAi npcAi)
        {
            npcAi.Npc.GetInventory().UseItem(this.tid);
        }

        public override void OnStart()
        {
            this.ProcessList(this._aiCompList);
        }
    }
