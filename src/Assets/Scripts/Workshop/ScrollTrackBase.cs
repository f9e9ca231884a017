using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Workshop
{
    /// <summary>
    /// A track that the level editor lists while it is drawn: its name and the nodes set so far.
    /// </summary>
    public class ScrollTrackBase
    {
        private readonly string _name;
        private readonly List<Vector2> _nodes;

        public string GetName()
        {
            return _name;
        }

        public List<Vector2> GetNodeDataList()
        {
            return _nodes;
        }
    }
}
