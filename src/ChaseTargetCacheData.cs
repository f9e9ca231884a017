using System;

/// <summary>
/// What an NPC chasing or seizing another keeps about its quarry between behaviour tasks.
/// </summary>
[Serializable]
public class ChaseTargetCacheData
{
    /// <summary>
    /// The npcId of the NPC being chased.
    /// </summary>
    public int TargetNpc;
}
