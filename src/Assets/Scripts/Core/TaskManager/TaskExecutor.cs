using System;
using System.Collections.Generic;

namespace Assets.Scripts.Core.TaskManager
{
    /// <summary>
    /// An owner's queue of tasks, run one after another. The owners stop their chains with Clean
    /// and let the executor go with Destruct when they are destroyed themselves.
    /// </summary>
    public class TaskExecutor
    {
        private readonly Queue<Action> _tasks = new Queue<Action>();

        /// <summary>
        /// Drops every task not yet run.
        /// </summary>
        public void Clean()
        {
            _tasks.Clear();
        }

        public void Destruct()
        {
            Clean();
        }
    }
}
