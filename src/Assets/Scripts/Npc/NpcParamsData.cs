using UnityEngine;

namespace Assets.Scripts.Npc
{
    /// <summary>
    /// One character's movement and perception parameters. Speeds are path-following speeds (a
    /// walk of 1.0 plays the walk clip at 11 fps); a character moved by a character controller
    /// reads them in units per second instead.
    /// </summary>
    public class NpcParamsData
    {
        public enum SpeedE
        {
            No,
            Walk,
            Run,
            SuperFastRun
        }

        private const float WALK_SPEED = 1f;
        private const float RUN_SPEED = 2f;
        private const float SUPER_FAST_RUN_SPEED = 3.5f;

        /// <summary>
        /// A controlled walk of 20 units a second steps about 0.3 units a frame, which plays the
        /// walk clip within the 5 to 10 fps that CharLogic allows.
        /// </summary>
        private const float CHAR_CONTROLLER_SPEED_SCALE = 20f;

        /// <summary>
        /// Each level of chase difficulty adds a tenth to the run speed.
        /// </summary>
        private const float CHASE_DIFFICULTY_RUN_BONUS = 0.1f;

        private const float SPOT_BODIES_RADIUS = 100f;
        private const float SPOT_KILLER_RADIUS = 50f;
        private const float MAX_SPRINT_CHARGE = 100f;

        /// <summary>
        /// Set for a character moved by a character controller (a player) rather than by path
        /// following.
        /// </summary>
        public bool IsCharController;

        private bool _affectedOnCounter;
        private float _speedMultiplier = 1f;
        private int _chaseDifficulty;
        private float _sprintCharge = MAX_SPRINT_CHARGE;
        private int _danceWatchCnt;
        private Vector2 _lastForce = Vector2.right;

        /// <summary>
        /// The speed of that kind, scaled by the multiplier of the running effects; No stands still.
        /// </summary>
        public float GetSpeedByTid(SpeedE speedType)
        {
            float speed;
            switch (speedType)
            {
                case SpeedE.Walk:
                    speed = WALK_SPEED;
                    break;
                case SpeedE.Run:
                    speed = RUN_SPEED * (1f + CHASE_DIFFICULTY_RUN_BONUS * _chaseDifficulty);
                    break;
                case SpeedE.SuperFastRun:
                    speed = SUPER_FAST_RUN_SPEED;
                    break;
                default:
                    return 0f;
            }

            if (IsCharController)
            {
                speed *= CHAR_CONTROLLER_SPEED_SCALE;
            }

            return speed * _speedMultiplier;
        }

        /// <summary>
        /// The path-following walk, which a character returns to after a stop.
        /// </summary>
        public float GetNormalSpeed()
        {
            return WALK_SPEED * _speedMultiplier;
        }

        public void SetSpeedMultiplier(float multiplier)
        {
            _speedMultiplier = multiplier;
        }

        /// <summary>
        /// Set on police by NpcController; each level makes them run faster.
        /// </summary>
        public void SetChaseDifficulty(int level)
        {
            _chaseDifficulty = level;
        }

        /// <summary>
        /// True while the character counts on the level's NPC counter.
        /// </summary>
        public bool GetAffectedOnCounter()
        {
            return _affectedOnCounter;
        }

        public void SetAffectedOnCounter(bool state)
        {
            _affectedOnCounter = state;
        }

        public float GetSpotBodiesRadius()
        {
            return SPOT_BODIES_RADIUS;
        }

        /// <summary>
        /// The reach around a body within which its killer is looked for.
        /// </summary>
        public float GetSpotKillerRadius()
        {
            return SPOT_KILLER_RADIUS;
        }

        /// <summary>
        /// Sprint stamina in percent of the sprint bar: full at the start.
        /// </summary>
        public float GetSprintCharge()
        {
            return _sprintCharge;
        }

        public void SetSprintCharge(float charge)
        {
            _sprintCharge = Mathf.Clamp(charge, 0f, MAX_SPRINT_CHARGE);
        }

        /// <summary>
        /// The direction of the last move: where a standing player faces.
        /// </summary>
        public void SetLastForce(Vector2 force)
        {
            _lastForce = force;
        }

        public int GetDanceWatchCnt()
        {
            return _danceWatchCnt;
        }

        /// <summary>
        /// Counts how many times the character was drawn to watch a dance.
        /// </summary>
        public static void IncreaseDanceWatchCnt(NpcBase npc)
        {
            npc.ParamsData._danceWatchCnt++;
        }
    }
}
