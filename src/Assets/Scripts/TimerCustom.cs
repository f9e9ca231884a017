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
        private Action _onComplete;
        private bool _nullAfterComplete;
        private bool _completed;

        public void InitTimer(int count, Action onComplete, bool nullAfterComplete)
        {
            _count = count;
            _onComplete = onComplete;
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
            if (_count > 0)
                return;

            _completed = true;
            var onComplete = _onComplete;
            if (_nullAfterComplete)
                _onComplete = null;
            if (onComplete != null)
                onComplete.Invoke();
        }
    }
}
