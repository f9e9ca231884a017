using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Controllers.UObjects
{
    /// <summary>
    /// An interaction prompt (Stuff/UObjSignContainer): a button sign animation ("UObjSign") and the
    /// text beside it ("Text").
    /// </summary>
    public class UObjectSignController : MonoBehaviour
    {
        private tk2dSpriteAnimator _signAnimation;
        private tk2dTextMesh _signText;

        public void Init(GameObject signContainer)
        {
            _signAnimation = GOManager.GetChildByName(signContainer, "UObjSign").GetComponent<tk2dSpriteAnimator>();
            _signText = GOManager.GetChildByName(signContainer, "Text").GetComponent<tk2dTextMesh>();
        }

        /// <summary>
        /// Shows the sign of the clip named, e.g. a button sign's name.
        /// </summary>
        public void Play(string animation)
        {
            _signAnimation.Play(animation);
        }

        public void SetText(string text)
        {
            _signText.text = text;
            _signText.Commit();
        }
    }
}
