using UnityEngine;

namespace Assets.Scripts.Core.GameObjectManager
{
    /// <summary>
    /// GOManager's helpers called on the object itself. Positions are world ones unless local is
    /// asked for.
    /// </summary>
    public static class GameObjectExtensions
    {
        public static GameObject GetChildByName(this GameObject go, string name)
        {
            return GOManager.GetChildByName(go, name);
        }

        public static void SetPosition(this GameObject go, Vector3 position)
        {
            go.transform.position = position;
        }

        public static void SetY(this GameObject go, float y, bool local = false)
        {
            GOManager.SetY(go, y, local);
        }

        public static void SetZ(this GameObject go, float z, bool local = false)
        {
            GOManager.SetZ(go, z, local);
        }

        /// <summary>
        /// Hides every direct child; the object itself stays as it is.
        /// </summary>
        public static void DeactivateAllChilds(this GameObject go)
        {
            foreach (Transform child in go.transform)
            {
                child.gameObject.SetActive(false);
            }
        }
    }
}
