using System;

namespace Assets.Scripts
{
    /// <summary>
    /// A countdown stepped by its owner: each ProcessTimer call is one step, and the callback fires
    /// once when the count reaches zero.
    /// </summary>
    public class TimerCustom
    {
        private int _count;
        private int _total;
        private Action _onComplete;
        private Action _onTick;
        private bool _nullAfterComplete;
        private bool _completed;

        public void InitTimer(int count, Action onComplete, bool nullAfterComplete)
        {
            InitTimer(count, onComplete, null, nullAfterComplete);
        }

        /// <summary>
        /// onTick runs on every step, the last one included, before onComplete.
        /// </summary>
        public void InitTimer(int count, Action onComplete, Action onTick, bool nullAfterComplete)
        {
            _count = count;
            _total = count;
            _onComplete = onComplete;
            _onTick = onTick;
            _nullAfterComplete = nullAfterComplete;
            _completed = false;
        }

        /// <summary>
        /// Counts one step down; at zero the callback runs, and later calls do nothing. With
        /// nullAfterComplete the callback is dropped once it has run.
        /// </summary>
        public void ProcessTimer()
        {
            if (_completed)
                return;

            _count--;
            if (_onTick != null)
                _onTick.Invoke();
            if (_count > 0)
                return;

            _completed = true;
            var onComplete = _onComplete;
            if (_nullAfterComplete)
                _onComplete = null;
            if (onComplete != null)
                onComplete.Invoke();
        }

        /// <summary>
        /// The part of the count that has passed, from 0 to 1; 1 once the timer has completed.
        /// </summary>
        public float GetTimerPercent()
        {
            if (_completed || _total <= 0)
                return 1f;
            return (float)(_total - _count) / _total;
        }

        /// <summary>
        /// Drops the completion callback if it is the given one, so the timer runs out without it.
        /// </summary>
        public void RemoveCustomAction(Action action)
        {
            if (_onComplete == action)
                _onComplete = null;
        }
    }
}
