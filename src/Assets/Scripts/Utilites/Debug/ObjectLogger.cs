using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Utilites.Debug
{
    /// <summary>
    /// The last entries of an object's own log, newest last, kept on the object for a look in the
    /// inspector.
    /// </summary>
    public class ObjectLogger : MonoBehaviour
    {
        public const int MaxEntries = 50;

        public List<string> Entries;

        /// <summary>
        /// Adds the entry with the frame it was made in; the oldest goes once there are MaxEntries.
        /// </summary>
        public void AddLog(string log)
        {
            if (Entries == null)
                Entries = new List<string>();
            Entries.Add(Time.frameCount + ": " + log);
            if (Entries.Count > MaxEntries)
                Entries.RemoveAt(0);
        }
    }
}
