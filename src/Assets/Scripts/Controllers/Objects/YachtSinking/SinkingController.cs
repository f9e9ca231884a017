using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Controllers.Objects.YachtSinking
{
    /// <summary>
    /// The sinking yacht of its level: the component sits on the yacht, whose children "First" and
    /// "Second" are the two parts that go under, one stage each.
    /// </summary>
    public class SinkingController : MonoBehaviour
    {
        public enum YachtStage
        {
            First,
            Second,
            Both,
        }

        public static SinkingController Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        public void ShowStage(YachtStage stage)
        {
            if (stage != YachtStage.Second)
                GOManager.SetActive(GOManager.GetChildByName(gameObject, "First"), true);
            if (stage != YachtStage.First)
                GOManager.SetActive(GOManager.GetChildByName(gameObject, "Second"), true);
        }
    }
}
