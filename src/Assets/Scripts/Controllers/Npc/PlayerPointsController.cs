using System.Collections.Generic;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Controllers.Npc
{
    /// <summary>
    /// The points a character earns, shown over its head; pop-ups shown at the same time line up
    /// one above the other.
    /// </summary>
    public class PlayerPointsController
    {
        private const float FIRST_LINE_HEIGHT = 55f;
        private const float LINE_HEIGHT = 10f;

        private GameObject _parent;
        private readonly List<PlayerPoints> _line = new List<PlayerPoints>();

        /// <summary>
        /// The pop-ups are placed under parent, the character's face, and move with it.
        /// </summary>
        public void Init(GameObject parent)
        {
            _parent = parent;
        }

        public void AddPointsToLine(int points, string text, PlayerPoints.PointsTypeE type)
        {
            _line.RemoveAll(e => e == null);
            var clip = GOManager.LoadFromResources("Gui/PlayerPoints", _parent);
            if (clip == null)
            {
                return;
            }

            clip.transform.localPosition = new Vector3(0f, FIRST_LINE_HEIGHT + _line.Count * LINE_HEIGHT, -5f);
            var popUp = clip.GetComponent<PlayerPoints>();
            _line.Add(popUp);
            popUp.Show(points, text, type, () => _line.Remove(popUp));
        }
    }
}
