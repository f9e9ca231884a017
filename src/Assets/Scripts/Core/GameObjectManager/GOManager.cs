using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.GameObjectManager
{
    /// <summary>
    /// Helpers for loading, finding and placing the scene's game objects.
    /// </summary>
    public class GOManager
    {
        /// <summary>
        /// The side of a sprite that points forward when it is turned to face something.
        /// </summary>
        public enum FacingDirection
        {
            UP,
            DOWN,
            LEFT,
            RIGHT
        }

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
        /// The prefab at the Resources path, not instantiated; null when there is none.
        /// </summary>
        public static GameObject Load(string path)
        {
            return Resources.Load<GameObject>(path);
        }

        public static GameObject Instantiate(GameObject original)
        {
            return original == null ? null : Object.Instantiate(original);
        }

        public static void Destroy(GameObject go)
        {
            if (go != null)
                Object.Destroy(go);
        }

        public static void SetActive(GameObject go, bool active)
        {
            if (go != null)
                go.SetActive(active);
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
        public static void SetParent(GameObject parent, GameObject child, bool worldPositionStays = true)
        {
            child.transform.SetParent(parent == null ? null : parent.transform, worldPositionStays);
        }

        /// <summary>
        /// Sets the local (or the world) x and keeps the rest.
        /// </summary>
        public static void SetX(GameObject go, float x, bool local = true)
        {
            var pos = local ? go.transform.localPosition : go.transform.position;
            SetPosition(go, new Vector3(x, pos.y, pos.z), local);
        }

        public static void SetY(GameObject go, float y, bool local = true)
        {
            var pos = local ? go.transform.localPosition : go.transform.position;
            SetPosition(go, new Vector3(pos.x, y, pos.z), local);
        }

        public static void SetZ(GameObject go, float z, bool local = true)
        {
            var pos = local ? go.transform.localPosition : go.transform.position;
            SetPosition(go, new Vector3(pos.x, pos.y, z), local);
        }

        private static void SetPosition(GameObject go, Vector3 pos, bool local)
        {
            if (local)
                go.transform.localPosition = pos;
            else
                go.transform.position = pos;
        }

        /// <summary>
        /// The depth for a top-down view: the lower on screen, the nearer the camera.
        /// </summary>
        public static float FixZIndex(Transform transform)
        {
            return transform.position.y * Z_PER_Y;
        }

        public const float Z_PER_Y = 0.01f;

        /// <summary>
        /// The rotation about z that turns the side named by facing from 'from' towards 'to'.
        /// </summary>
        public static Quaternion FaceObject(Vector2 from, Vector2 to, FacingDirection facing)
        {
            var angle = Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
            switch (facing)
            {
                case FacingDirection.UP:
                    angle -= 90f;
                    break;
                case FacingDirection.DOWN:
                    angle += 90f;
                    break;
                case FacingDirection.LEFT:
                    angle -= 180f;
                    break;
            }
            return Quaternion.Euler(0f, 0f, angle);
        }
    }
}
