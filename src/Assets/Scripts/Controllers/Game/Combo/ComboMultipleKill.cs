/*
 * Mass-kill combo: after the base setup it sets the window to 2000, shrinking by 20 per kill, and
 * scores 50 points per kill in the streak.
 */
namespace Assets.Scripts.Controllers.Game.Combo
{
    public class ComboMultipleKill : ComboBase
    {
        private const int TIMER_DURATION = 2000;
        private const int TIMER_DURATION_MOD = 20;
        private const int POINTS = 50;

        public override void Init(ComboTypeE type, string subtype = "")
        {
            base.Init(type, subtype);
            _timerDuration = _timerDurationConst = TIMER_DURATION;
            _timerMod = TIMER_DURATION_MOD;
            _points = POINTS;
        }
    }
}
