/*
 * Marks a camera focus spot on a 640×360 design screen centred at the origin; the object's
 * position is the view centre, and Zoom sets the view size. Reading ViewRect recomputes the cached
 * edges and corners from the position and size. CorrectLayout then moves the position back inside
 * the screen using those cached edges, so ViewRect must be read first. The edges, corners and
 * out-of-area flag also feed the private gizmo helpers.
 */
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class CutsceneZoomPoint : MonoBehaviour
    {
        private const int ScreenWidth = 640;
        private const int ScreenHeigth = 360;

        public Vector3 Location
        {
            get
            {
                return gameObject.transform.position;
            }
            private set
            {
                // Assigning a Vector2 here converts it to a Vector3 with z set to 0.
                gameObject.transform.position = value;
            }
        }

        /// <summary>
        /// The view's lower-left corner and its size.
        /// </summary>
        public Rect ViewRect
        {
            get
            {
                // Updates the cached edges and corners as a side effect of reading this property.
                CalcViewRect(Location, RectSize);
                return new Rect(_x1, _y1, _x2 - _x1, _y2 - _y1);
            }
        }

        public float Zoom = 1.0f;

        public Vector2 RectSize
        {
            get
            {
                // Zoom 0 yields the full screen, Zoom 2 yields 320×180, and sizes are truncated to
                // whole units, so Zoom 3 yields 213×120.
                return (Zoom == 0)
                    ? new Vector2(ScreenWidth, ScreenHeigth)
                    : new Vector2((int)(ScreenWidth / Zoom), (int)(ScreenHeigth / Zoom));
            }
        }

        public bool ConsideringLines = true;

        private bool _locOutArea;

        /// <summary>
        /// Half the screen width and height, used as the bounds on each side of the origin.
        /// </summary>
        private float x = ScreenWidth / 2.0f;
        private float y = ScreenHeigth / 2.0f;

        private float _x1, _x2, _y1, _y2;

        private Vector3
           _lb,
           _lt,
           _rb,
           _rt;

        private void ChickOutArea()
        {
            // True when any edge lies beyond the bounds on either side.
            _locOutArea = _x1 > x || _x1 < -x || _x2 > x || _x2 < -x
                          || _y1 > y || _y1 < -y || _y2 > y || _y2 < -y;
        }

        public void CorrectLayout()
        {
            // With Zoom ≥ 1.5 the vertical limit is 52 less, counted afresh on each call.
            y = ScreenHeigth / 2.0f;
            if (Zoom >= 1.5)
                y -= 52f;

            // Example: at Zoom 2 with x = 200, the edges are 40 and 360; 360 > 320, so x moves
            // left by 40 to 160. The cached edges are not recomputed afterwards.
            if (_x1 < -x)
                Location = new Vector2(Location.x + (-x - _x1), Location.y);
            if (_x2 > x)
                Location = new Vector2(Location.x - (_x2 - x), Location.y);
            if (_y1 < -y)
                Location = new Vector2(Location.x, Location.y + (-y - _y1));
            if (_y2 > y)
                Location = new Vector2(Location.x, Location.y - (_y2 - y));
        }

        private void CalcViewRect(Vector3 center, Vector2 size)
        {
            _x1 = center.x - size.x / 2;
            _y1 = center.y - size.y / 2;
            _x2 = center.x + size.x / 2;
            _y2 = center.y + size.y / 2;

            // _lb and _lt take the _x2 edge and _rb and _rt the _x1 edge, all at the centre's
            // depth.
            _lb = new Vector3(_x2, _y1, center.z);
            _lt = new Vector3(_x2, _y2, center.z);
            _rb = new Vector3(_x1, _y1, center.z);
            _rt = new Vector3(_x1, _y2, center.z);
        }

        private void DrawRect()
        {
            Gizmos.color = (_locOutArea) ? new Color(1f, 0f, 0f, 1.0f) : new Color(0f, 1f, 1f, 1.0f);
            Gizmos.DrawLine(_lb, _lt);
            Gizmos.DrawLine(_rb, _rt);
            Gizmos.DrawLine(_lt, _rt);
            Gizmos.DrawLine(_lb, _rb);
        }

        private void DrawDiagonals()
        {
            Gizmos.color = (_locOutArea) ? new Color(0.75f, 0.5f, 0.25f, 0.25f) : new Color(1f, 0f, 1f, 0.25f);
            Gizmos.DrawLine(_lb, _rt);
            Gizmos.DrawLine(_rb, _lt);
        }

        private void DrawLines()
        {
            // The lines sit 14.5% of the view height in from the top and bottom; a height of 180
            // gives a 26.1 inset.
            float gap = (_y2 - _y1) * 0.145f;

            // The cached corners themselves are moved, so any later draw uses the inset corners
            // until CalcViewRect runs again.
            _lt.y -= gap;
            _lb.y += gap;
            _rt.y -= gap;
            _rb.y += gap;

            Gizmos.color = (_locOutArea) ? new Color(0.75f, 0.5f, 0.25f, 0.5f) : new Color(0f, 0.75f, 0.75f, 0.5f);
            Gizmos.DrawLine(_lt, _rt);
            Gizmos.DrawLine(_lb, _rb);
        }
    }
}
