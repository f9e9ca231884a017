using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.GameObjectManager
{
    /// <summary>
    /// Helpers for loading, finding and placing the scene's game objects.
    /// </summary>
    public static class GOManager
    {
        /// <summary>
        /// Prefabs already loaded, by resource path.
        /// </summary>
        private static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// Forgets the prefabs loaded for the scene before.
        /// </summary>
        public static void Init()
        {
            Prefabs.Clear();
        }

        /// <summary>
        /// Instantiates the prefab at the Resources path, under parent when one is given (keeping
        /// the prefab's local placement). Returns null when there is no such prefab.
        /// </summary>
        public static GameObject LoadFromResources(string path, GameObject parent = null)
        {
            GameObject prefab;
            if (!Prefabs.TryGetValue(path, out prefab) || prefab == null)
            {
                prefab = Resources.Load<GameObject>(path);
                if (prefab == null)
                {
                    Debug.LogError("Prefab not found in Resources: " + path);
                    return null;
                }
                Prefabs[path] = prefab;
            }

            var go = Object.Instantiate(prefab);
            if (parent != null)
                SetParent(parent, go, false);
            return go;
        }

        /// <summary>
        /// The direct child with that name, active or not; null when there is none.
        /// </summary>
        public static GameObject GetChildByName(GameObject go, string name)
        {
            if (go == null)
                return null;

            foreach (Transform child in go.transform)
            {
                if (child.name == name)
                    return child.gameObject;
            }
            return null;
        }

        /// <summary>
        /// Every object below go, each child followed by its own children; go itself is left out.
        /// </summary>
        public static List<GameObject> GetAllChilds(GameObject go)
        {
            var childs = new List<GameObject>();
            foreach (Transform child in go.transform)
            {
                childs.Add(child.gameObject);
                childs.AddRange(GetAllChilds(child.gameObject));
            }
            return childs;
        }

        /// <summary>
        /// With worldPositionStays the child keeps its place in the world; otherwise its local
        /// position, rotation and scale now count from the parent.
        /// </summary>
        public static void SetParent(GameObject parent, GameObject child, bool worldPositionStays)
        {
            child.transform.SetParent(parent == null ? null : parent.transform, worldPositionStays);
        }

        /// <summary>
        /// Sets the world z (or the local z) and keeps x and y.
        /// </summary>
        public static void SetZ(GameObject go, float z, bool local = false)
        {
            if (local)
            {
                var pos = go.transform.localPosition;
                go.transform.localPosition = new Vector3(pos.x, pos.y, z);
            }
            else
            {
                var pos = go.transform.position;
                go.transform.position = new Vector3(pos.x, pos.y, z);
            }
        }
    }
}
