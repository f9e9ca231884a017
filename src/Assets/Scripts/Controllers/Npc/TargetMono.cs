using Assets.Scripts.Controllers.Game;
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace Assets.Scripts.Controllers.Npc
{
    /// <summary>
    /// A place in the level that NPCs walk to, with the area it lies in and the tree an NPC runs
    /// once there. It is known to TargetController while it is enabled.
    /// </summary>
    public class TargetMono : MonoBehaviour
    {
        public int targetMonoId;
        public ExternalBehavior BehTree;
        /// <summary>
        /// Set when an NPC has arrived and stays here.
        /// </summary>
        public bool Occupied;
        /// <summary>
        /// Locked targets take no new NPC; disabled ones lie in an area closed off altogether.
        /// </summary>
        public bool Locked;
        public bool Disabled;

        private AreaManager.Areas _location = AreaManager.Areas.All;

        /// <summary>
        /// The area zone the target lies in, looked up the first time it is asked for; All when it
        /// lies in none.
        /// </summary>
        public AreaManager.Areas Location
        {
            get
            {
                if (_location == AreaManager.Areas.All)
                {
                    _location = AreaManager.GetObjectArea(transform.position);
                }
                return _location;
            }
        }

        private void OnEnable()
        {
            TargetController.AddTarget(this);
        }

        private void OnDisable()
        {
            TargetController.RemoveTarget(this);
        }
    }
}
