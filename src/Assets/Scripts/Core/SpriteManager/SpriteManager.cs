using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.SpriteManager
{
    /// <summary>
    /// Shows sprites by collection and sprite name. Collections are the tk2d collection-data
    /// prefabs under Resources/SpriteCollections, named after the collection.
    /// </summary>
    public static class SpriteManager
    {
        private const string COLLECTIONS_PATH = "SpriteCollections/";

        private static readonly Dictionary<string, tk2dSpriteCollectionData> Collections =
            new Dictionary<string, tk2dSpriteCollectionData>();

        /// <summary>
        /// Shows spriteName of the collection on the sprite; with no such collection the sprite
        /// stays as it was.
        /// </summary>
        public static void SetSprite(tk2dBaseSprite sprite, string collection, string spriteName)
        {
            var data = GetCollection(collection);
            if (data == null)
            {
                Debug.LogError("Sprite collection not found: " + collection);
                return;
            }

            sprite.SetSprite(data, spriteName);
        }

        private static tk2dSpriteCollectionData GetCollection(string name)
        {
            tk2dSpriteCollectionData data;
            if (Collections.TryGetValue(name, out data) && data != null)
                return data;

            var prefab = Resources.Load<GameObject>(COLLECTIONS_PATH + name);
            data = prefab != null ? prefab.GetComponent<tk2dSpriteCollectionData>() : null;
            if (data != null)
                Collections[name] = data;
            return data;
        }
    }
}
