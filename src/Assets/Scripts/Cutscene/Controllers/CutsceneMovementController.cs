using Holoville.HOTween;
using UnityEngine;

namespace Assets.Scripts.Cutscene.Controllers
{
    /// <summary>
    /// Moves named objects of the cutscene between their place and a named node with HOTween, and
    /// reports through IsMoved when the last requested move has finished.
    /// </summary>
    public class CutsceneMovementController
    {
        /// <summary>
        /// ToNode moves the object from where it stands to the node; FromNode puts it on the node
        /// and moves it back to where it stood.
        /// </summary>
        public enum ObjectMoveDirection
        {
            ToNode,
            FromNode
        }

        public static bool IsMoved;

        private static GameObject _cut;

        public static void Init(GameObject cut)
        {
            IsMoved = false;
            _cut = cut;
        }

        /// <summary>
        /// Both names are looked up anywhere under the cutscene. Duration and delay are in seconds;
        /// the object keeps its own z. An unknown name is logged and completes at once.
        /// </summary>
        public static void MoveObject(string moveObj, string nodeName, ObjectMoveDirection dir, float duration,
            float delay, EaseType ease, int loops, LoopType loopType)
        {
            IsMoved = false;

            var obj = FindInCut(_cut.transform, moveObj);
            var node = FindInCut(_cut.transform, nodeName);
            if (obj == null || node == null)
            {
                Debug.Log("<color=red>Move object or node not found: </color>" + moveObj + " -> " + nodeName);
                ObjectMoved();
                return;
            }

            // A new move replaces one still running on the same object.
            HOTween.Kill(obj);

            var nodePos = new Vector3(node.position.x, node.position.y, obj.position.z);
            var target = nodePos;
            if (dir == ObjectMoveDirection.FromNode)
            {
                target = obj.position;
                obj.position = nodePos;
            }

            HOTween.To(obj, duration, new TweenParms()
                .Prop("position", target)
                .Ease(ease)
                .Delay(delay)
                .Loops(loops, loopType)
                .OnComplete(ObjectMoved));
        }

        private static Transform FindInCut(Transform parent, string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            foreach (Transform chi in parent)
            {
                if (chi.name == name)
                    return chi;

                var found = FindInCut(chi, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static void ObjectMoved()
        {
            IsMoved = true;
        }

        public static void Destruct()
        {
            IsMoved = false;
            _cut = null;
        }
    }
}
