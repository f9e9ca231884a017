using System;

namespace Assets.Scripts.Core.TaskManager
{
    /// <summary>
    /// A task that does its work in one go when the executor reaches it.
    /// </summary>
    public class TaskAction
    {
        private readonly Action _action;

        public TaskAction(Action action)
        {
            _action = action;
        }

        public void Run()
        {
            if (_action != null)
                _action();
        }
    }
}
