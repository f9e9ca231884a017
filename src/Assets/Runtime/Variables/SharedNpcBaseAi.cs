using System.Collections.Generic;
using BehaviorDesigner.Runtime;

namespace Assets.Runtime.Variables
{
    /// <summary>
    /// A tree variable holding the NPC AIs that a tree's tasks act on (the tree's own NPC, or the
    /// ones it is told to chase or carry).
    /// </summary>
    public class SharedNpcBaseAi : SharedVariable<List<NpcBaseAi>>
    {
    }
}
