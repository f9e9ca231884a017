/*
 * Behavior-tree actions that adjust NPCs read from a shared list: moving the sign position, moving
 * the raycast center, or setting facing. The shift tasks change the local NPC and then pass the
 * same change, with the NPC id and a label, through its NpcSlaveController. The flip task writes a
 * Z rotation or points the NPC at a target. Each task reads the list from Cache on every start and
 * skips null entries.
 */
using System.Collections.Generic;
using Assets.Runtime.Variables;
using Assets.Scripts.Npc;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

public class ShiftNpcSign : Action
{
    public SharedVariable Cache;
    public SharedVector3 CenterShift;
    public bool ShiftToDefault;
    private List<NpcBaseAi> _aiCompList;

    public override void OnStart()
    {
        // Cache must hold a List<NpcBaseAi>; the explicit cast throws InvalidCastException for a
        // value of any other type.
        this._aiCompList = (List<NpcBaseAi>)this.Cache.GetValue();

        if (this._aiCompList == null)
            return;

        foreach (NpcBaseAi aiComp in this._aiCompList)
        {
            if (aiComp != null && aiComp.Npc != null)
            {
                this.ProcessNpc(aiComp.Npc);
            }
        }
    }

    private void ProcessNpc(NpcBase npc)
    {
        if (this.ShiftToDefault)
        {
            // ShiftToDefault wins over CenterShift; when it is false and CenterShift is null,
            // nothing happens for that NPC.
            npc.ResetSignPosition();
            // The reset is relayed with the label "ResetSignPosition" and Vector3.one as the
            // vector.
            npc.NpcSlaveController.SendShiftObjectCenter(npc.npcId, "ResetSignPosition", Vector3.one);
        }
        else if(this.CenterShift != null)
        {
            npc.ShiftSignPosition(this.CenterShift.Value);
            npc.NpcSlaveController.SendShiftObjectCenter(npc.npcId, "ShiftNpcSignCenter", this.CenterShift.Value); 
        }
    }
}

public class ShiftNpcCenter : Action
{
    public SharedVariable Cache;
    public SharedVector3 CenterShift;
    public bool ShiftToDefault;
    private List<NpcBaseAi> _aiCompList;

    public override void OnStart()
    {
        this._aiCompList = (List<NpcBaseAi>)this.Cache.GetValue();

        if (this._aiCompList == null)
            return;
        
        foreach (NpcBaseAi aiComp in this._aiCompList)
        {
            if (aiComp != null && aiComp.Npc != null)
            {
                this.ProcessNpc(aiComp.Npc);
            }
        }
    }

    private void ProcessNpc(NpcBase npc)
    {
        if (this.ShiftToDefault)
        {
            // Default here means a zero shift, and both paths send the same "ShiftNpcCenter"
            // label, differing only in the vector.
            npc.ShiftRayCastCenter(Vector3.zero);
            npc.NpcSlaveController.SendShiftObjectCenter(npc.npcId, "ShiftNpcCenter", Vector3.zero);
        }
        else if(this.CenterShift != null)
        {
              npc.ShiftRayCastCenter(this.CenterShift.Value);
            npc.NpcSlaveController.SendShiftObjectCenter(npc.npcId, "ShiftNpcCenter", this.CenterShift.Value); 
        }
    }
}

public class SetNpcFlip : Action
{
    public SharedVariable Cache;
    /// <summary>
    /// TargettoFlip is read only for ToTarget, and it must hold a List&lt;NpcBaseAi&gt; then.
    /// </summary>
    public SharedVariable TargettoFlip;
    public FlipTypeE FlipDirection = FlipTypeE.Random;
    public enum FlipTypeE
    {
        Left,
        Right,
        Random,
        ToTarget
    }

    private List<NpcBaseAi> _aiCompList;

    public override void OnStart()
    {

        this._aiCompList = (List<NpcBaseAi>)this.Cache.GetValue();
        if (this._aiCompList == null)
            return;

        foreach (NpcBaseAi npcAi in this._aiCompList)
        {
            if (npcAi == null)
                continue;

            if (FlipDirection == FlipTypeE.Left)
            {
                // Left is a 180-degree Z rotation and Right is zero; any earlier X or Y rotation
                // is overwritten with 0.
                npcAi.transform.eulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
            }
            else if (FlipDirection == FlipTypeE.Right)
            {
                npcAi.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
            }
            else if (FlipDirection == FlipTypeE.ToTarget)
            {
                // ToTarget faces the first NPC in the target list. An empty or null target list, or
                // a null first entry, leaves facing unchanged.
                var targetList = (List<NpcBaseAi>)this.TargettoFlip.GetValue();
                if (targetList != null && targetList.Count > 0 && targetList[0] != null && targetList[0].Npc != null)
                {
                    npcAi.PointToTarget(targetList[0].Npc);
                }
            }
            else if (FlipDirection == FlipTypeE.Random)
            {
                // Random.Range with int bounds excludes 3, so dir is 1 or 2: 1 faces Left (180)
                // and 2 faces Right (0).
                var dir = UnityEngine.Random.Range(1, 3);
                if (dir == 1)
                {
                    npcAi.transform.eulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
                }
                else
                {
                    npcAi.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
                }
            }
            
        }
    }
}
