using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Controllers.Objects
{
    /// <summary>
    /// Set on an object whose depth is not read from its pivot: a tall object sorts by the line it
    /// stands on, BaseLineY units from its pivot.
    /// </summary>
    public class ObjectLayout : MonoBehaviour
    {
        public float BaseLineY;

        /// <summary>
        /// Sets the world z of go from the world y of this layout's base line, as GOManager sorts
        /// every other object.
        /// </summary>
        public void FixZIndex(GameObject go)
        {
            GOManager.SetZ(go, (go.transform.position.y + BaseLineY) * GOManager.Z_PER_Y, false);
        }
    }
}
