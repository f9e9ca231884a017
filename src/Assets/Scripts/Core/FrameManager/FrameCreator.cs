using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.FrameManager
{
    /// <summary>
    /// Runs the callbacks that the game registers for the engine's FixedUpdate, Update and
    /// LateUpdate, from one object that lives for the whole game. A callback can add or remove
    /// callbacks while they run; a removed one does not run again, even later in the same frame.
    /// </summary>
    public class FrameCreator : MonoBehaviour
    {
        private class Callback
        {
            public Action Action;
            /// <summary>
            /// Fixed frames between calls for FixedUpdate, seconds for Update; 0 calls every frame.
            /// </summary>
            public float Interval;
            public bool Pausable;
            public float Elapsed;
        }

        private static readonly List<Callback> FixedList = new List<Callback>();
        private static readonly List<Callback> NormalList = new List<Callback>();
        private static readonly List<Callback> LateList = new List<Callback>();
        private static FrameCreator _instance;

        /// <summary>
        /// Called by each scene's loader: the callbacks of the scene before are dropped, and the
        /// runner object is made once and kept across scenes.
        /// </summary>
        public static void Init()
        {
            FixedList.Clear();
            NormalList.Clear();
            LateList.Clear();

            if (_instance != null)
                return;

            var go = new GameObject("FrameCreator");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<FrameCreator>();
        }

        /// <summary>
        /// Runs the action every interval fixed frames (0 or 1: every fixed frame).
        /// </summary>
        public static void AddFixed(Action action, int interval = 0)
        {
            Add(FixedList, action, interval, false);
        }

        public static void RemoveFixed(Action action)
        {
            Remove(FixedList, action);
        }

        /// <summary>
        /// Runs the action every interval seconds (0: every frame). A pausable action is skipped
        /// while the game is paused (time scale 0).
        /// </summary>
        public static void AddNormal(Action action, float interval = 0f, bool pausable = true)
        {
            Add(NormalList, action, interval, pausable);
        }

        public static void RemoveNormal(Action action)
        {
            Remove(NormalList, action);
        }

        public static void AddLateUpdate(Action action)
        {
            Add(LateList, action, 0f, false);
        }

        public static void RemoveLateUpdate(Action action)
        {
            Remove(LateList, action);
        }

        /// <summary>
        /// An action already registered in the list is not added twice.
        /// </summary>
        private static void Add(List<Callback> list, Action action, float interval, bool pausable)
        {
            if (action == null || list.Exists(c => c.Action == action))
                return;

            list.Add(new Callback { Action = action, Interval = interval, Pausable = pausable });
        }

        private static void Remove(List<Callback> list, Action action)
        {
            list.RemoveAll(c => c.Action == action);
        }

        private static void Run(List<Callback> list, float step)
        {
            foreach (var callback in list.ToArray())
            {
                if (!list.Contains(callback))
                    continue;
                if (callback.Pausable && Time.timeScale == 0f)
                    continue;

                callback.Elapsed += step;
                if (callback.Elapsed < callback.Interval)
                    continue;

                callback.Elapsed = 0f;
                callback.Action.Invoke();
            }
        }

        private void FixedUpdate()
        {
            Run(FixedList, 1f);
        }

        private void Update()
        {
            Run(NormalList, Time.deltaTime);
        }

        private void LateUpdate()
        {
            Run(LateList, 0f);
        }
    }
}
