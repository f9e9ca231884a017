using Assets.Scripts.Core.ParticlesSystem;
using UnityEngine;

namespace Assets.Scripts.Controllers.Npc
{
    /// <summary>
    /// The level's templates of the effect objects that every NPC gets a copy of (emitters, floor
    /// spot, vision ray, water, win star, blood traces). It sits in the level with the templates
    /// set on it, and is reached through Instance once it has woken.
    /// </summary>
    public class NpcCompsFarm : MonoBehaviour
    {
        public static NpcCompsFarm Instance { get; private set; }

        public ZennerelEmitter BloodSpillEmmiter;
        public ZennerelEmitter BloodSmashEmmiter;
        public ZennerelEmitter DogFlareEmmiter;
        public ZennerelEmitter SawSmokeEmmiter;
        public ZennerelEmitter SawFlaresEmmiter;
        public ZennerelEmitter BloodSpotEmmiter;
        public PinoklEmitter BulltetCollisionEmmiter;

        public tk2dBaseSprite NpcSpot;
        public tk2dTiledSprite RayToDeadBody;
        public tk2dSprite SwimmingPoolWater;
        public GameObject WinStar;

        public GameObject BoodtraceVertical;
        public GameObject BoodtraceHorizontal;
        public GameObject BoodtraceOnlyEmm;

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
