using System;
using Assets.Scripts.Core.GameObjectManager;
using Holoville.HOTween;
using UnityEngine;

namespace Assets.Scripts.Controllers.Npc
{
    /// <summary>
    /// A points pop-up over a character, made from the "Gui/PlayerPoints" prefab: it shows
    /// "+points text", rises and is destroyed.
    /// </summary>
    public class PlayerPoints : MonoBehaviour
    {
        public enum PointsTypeE
        {
            regular,
            combo
        }

        private const float SHOW_TIME = 1.5f;
        private const float RISE_HEIGHT = 20f;

        /// <summary>
        /// onHidden runs just before the pop-up is destroyed.
        /// </summary>
        public void Show(int points, string text, PointsTypeE type, Action onHidden)
        {
            var textMesh = GOManager.GetChildByName(gameObject, "Text").GetComponent<tk2dTextMesh>();
            textMesh.text = string.IsNullOrEmpty(text) ? "+" + points : "+" + points + " " + text;
            // Combo points stand out from the points of single kills.
            textMesh.color = type == PointsTypeE.combo ? Color.yellow : Color.white;
            textMesh.Commit();

            HOTween.To(transform, SHOW_TIME, new TweenParms()
                .Prop("localPosition", new Vector3(0f, RISE_HEIGHT, 0f), true)
                .Ease(EaseType.Linear)
                .OnComplete(() =>
                {
                    onHidden();
                    Destroy(gameObject);
                }));
        }
    }
}
