using System.Collections.Generic;
using Assets.Scripts.Core.FrameManager;

namespace Assets.Scripts.Core.TaskManager
{
    /// <summary>
    /// An owner's queue of tasks, run one after another: an instant task runs as soon as the tasks
    /// before it are done, a pause holds the queue for a number of fixed frames. The owners stop
    /// their chains with Clean and let the executor go with Destruct when they are destroyed
    /// themselves.
    /// </summary>
    public class TaskExecutor
    {
        private class Step
        {
            public TaskAction Task;
            public int Frames;
        }

        private readonly Queue<Step> _tasks = new Queue<Step>();
        private int _wait;

        public void AddInstantTask(TaskAction task)
        {
            _tasks.Enqueue(new Step { Task = task });
            Process();
        }

        public void Pause(int frames)
        {
            _tasks.Enqueue(new Step { Frames = frames });
            Process();
        }

        /// <summary>
        /// Drops every task not yet run and ends the pause under way.
        /// </summary>
        public void Clean()
        {
            _tasks.Clear();
            _wait = 0;
            FrameCreator.RemoveFixed(Tick);
        }

        public void Destruct()
        {
            Clean();
        }

        private void Process()
        {
            while (_wait <= 0 && _tasks.Count > 0)
            {
                var step = _tasks.Dequeue();
                if (step.Task != null)
                    step.Task.Run();
                _wait = step.Frames;
            }
            if (_wait > 0)
                FrameCreator.AddFixed(Tick);
            else
                FrameCreator.RemoveFixed(Tick);
        }

        private void Tick()
        {
            _wait--;
            Process();
        }
    }
}
