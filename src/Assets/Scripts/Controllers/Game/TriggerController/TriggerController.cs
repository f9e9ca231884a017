using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.FrameManager;

namespace Assets.Scripts.Controllers.Game.TriggerController
{
    /// <summary>
    /// Level triggers: a listener waits for game events of one type (and value), counts them, and
    /// when the count it needs is reached runs its TriggerActions action, after its delay.
    /// </summary>
    public class TriggerController
    {
        private class TriggerListener
        {
            public string Name;
            public string Type;
            public string Value;
            public int NeedCount;
            public int Count;
            public TriggerActions.TrigerActionType OnCompleteAction;
            public int Delay;
            public bool Fired;
        }

        private static readonly TriggerController _instance = new TriggerController();

        private readonly List<TriggerListener> _listeners = new List<TriggerListener>();
        private readonly List<TimerCustom> _delayedActions = new List<TimerCustom>();

        public static TriggerController Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Called by the level start: the listeners and the pending actions of the level before are
        /// dropped, so a level played again sets its triggers going anew.
        /// </summary>
        public void Init()
        {
            _listeners.Clear();
            _delayedActions.Clear();
        }

        /// <summary>
        /// A listener equal to one already made (same name, type and value) is not added again, so a
        /// listener fires once however often it is created.
        /// delay is in fixed frames; 0 runs the action as soon as the count is reached.
        /// </summary>
        public void CreateTriggerListener(string name, string triggerType, string triggerValue, int needCount,
            TriggerActions.TrigerActionType onCompleteAction, int delay)
        {
            triggerValue = triggerValue ?? string.Empty;
            if (_listeners.Any(e => e.Name == name && e.Type == triggerType && e.Value == triggerValue))
            {
                return;
            }

            _listeners.Add(new TriggerListener
            {
                Name = name,
                Type = triggerType,
                Value = triggerValue,
                NeedCount = needCount,
                OnCompleteAction = onCompleteAction,
                Delay = delay
            });
        }

        /// <summary>
        /// Counts processValue for every listener of the type whose value matches (a listener with
        /// no value takes any). A listener that reaches its count fires, once. Returns whether any
        /// listener matched.
        /// </summary>
        public bool ProcessTriggerListener(string triggerType, string triggerValue = "", int processValue = 1)
        {
            var matched = Match(triggerType, triggerValue);
            foreach (var listener in matched.Where(e => !e.Fired))
            {
                listener.Count += processValue;
                if (listener.Count >= listener.NeedCount)
                {
                    listener.Fired = true;
                    Fire(listener);
                }
            }

            return matched.Count > 0;
        }

        /// <summary>
        /// Starts the count of the matching listeners over; a listener that has fired can fire again.
        /// </summary>
        public void ResetTriggerListener(string triggerType, string triggerValue)
        {
            Match(triggerType, triggerValue).ForEach(e =>
            {
                e.Count = 0;
                e.Fired = false;
            });
        }

        private List<TriggerListener> Match(string triggerType, string triggerValue)
        {
            triggerValue = triggerValue ?? string.Empty;
            return _listeners.Where(e => e.Type == triggerType && (e.Value.Length == 0 || e.Value == triggerValue)).ToList();
        }

        private void Fire(TriggerListener listener)
        {
            var action = TriggerActions.GetActionByType(listener.OnCompleteAction);
            if (listener.Delay <= 0)
            {
                action();
                return;
            }

            var timer = new TimerCustom();
            timer.InitTimer(listener.Delay, () =>
            {
                _delayedActions.Remove(timer);
                action();
            }, true);
            _delayedActions.Add(timer);
            FrameCreator.AddFixed(ProcessDelayedActions);
        }

        private void ProcessDelayedActions()
        {
            foreach (var timer in _delayedActions.ToList())
            {
                timer.ProcessTimer();
            }

            if (_delayedActions.Count == 0)
            {
                FrameCreator.RemoveFixed(ProcessDelayedActions);
            }
        }
    }
}
