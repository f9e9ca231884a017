/*
 * Component with a Show entry point that takes killed and total counts and a completion callback;
 * the shown bodies do no work.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
    public class BustedMessageController : MonoBehaviour
    {
        private void Init() { }

        public void Show(int KilledCnt = 0, int AllCnt = 0, System.Action OnCompleteAndPressButton = null)
        { }
    }
}
