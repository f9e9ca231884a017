using UnityEngine;

namespace Assets.Scripts.Core.RayCaster
{
    /// <summary>
    /// Line-of-sight rays between two points, drawn in RaycastColor where the engine draws debug
    /// lines.
    /// </summary>
    public static class RaycastHelper
    {
        public static Color RaycastColor = Color.yellow;

        /// <summary>
        /// The first collider of the layers in layerMask on the segment from 'from' to 'to'; an
        /// empty hit (no transform) when nothing is on it.
        /// </summary>
        public static RaycastHit RaycastPing(Vector3 from, Vector3 to, int layerMask = Physics.DefaultRaycastLayers)
        {
            RaycastHit hit;
            var direction = to - from;
            UnityEngine.Debug.DrawLine(from, to, RaycastColor);
            if (!Physics.Raycast(from, direction.normalized, out hit, direction.magnitude, layerMask))
                return default(RaycastHit);
            return hit;
        }

        /// <summary>
        /// True when the first collider on the segment is target's or one below it: nothing of
        /// those layers stands between the two points.
        /// </summary>
        public static bool RaycastPingOneObject(Vector3 from, Vector3 to, Transform target, int layerMask = Physics.DefaultRaycastLayers)
        {
            var hit = RaycastPing(from, to, layerMask);
            return hit.transform != null && target != null && (hit.transform == target || hit.transform.IsChildOf(target));
        }
    }
}
