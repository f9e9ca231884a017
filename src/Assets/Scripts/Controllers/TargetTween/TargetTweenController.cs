using Assets.Scripts.Core.GameObjectManager;
using Holoville.HOTween;
using UnityEngine;

namespace Assets.Scripts.Controllers.TargetTween
{
    /// <summary>
    /// Moves a level object, its Target (a place that NPCs walk to or stand at), to one of the
    /// points of its tween: the component's children named after the TargetTweenTypeE values. A
    /// tween started again while one runs starts over from where the target is.
    /// </summary>
    public class TargetTweenController : MonoBehaviour
    {
        public enum TargetTweenTypeE
        {
            Start,
            Finish,
        }

        public static TargetTweenController Instance { get; private set; }

        public GameObject Target;

        /// <summary>
        /// Seconds a tween takes.
        /// </summary>
        public float Duration = 1f;

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        public void StartTweenByType(TargetTweenTypeE type)
        {
            var point = GOManager.GetChildByName(gameObject, type.ToString());
            if (Target == null || point == null)
            {
                Debug.Log("TargetTweenController: no target or no point " + type);
                return;
            }

            HOTween.Kill(Target.transform);
            HOTween.To(Target.transform, Duration,
                new TweenParms().Prop("position", point.transform.position).Ease(EaseType.EaseInOutSine));
        }
    }
}
