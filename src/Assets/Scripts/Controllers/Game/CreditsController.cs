/*
 * Runs the end credits. Start finds the Background and Text children and scrolls the text 1400
 * units up over 55 seconds at constant speed with HOTween. When the scroll ends, the text hides
 * and the background is set to half alpha and faded out. After the fade, the level is quit to the
 * main menu's title screen.
 */
using App.Loaders;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;

namespace Assets.Scripts.Controllers.Game
{
    public class CreditsController : MonoBehaviour
    {
        private GameObject _text;
        private GameObject _background;
        private Vector3 _startPos;

        private void Start()
        {
            _background = GOManager.GetChildByName(gameObject, "Background");
            _text = GOManager.GetChildByName(_background, "Text");
            StartCredits();
        }

        void StartCredits()
        {
            Show();
            // The true flag makes HOTween treat the target as relative, so the text moves 1400 up
            // from wherever it starts.
            HOTween.To(_text.transform, 55, new TweenParms().Prop("localPosition", new Vector3(0, 1400, 0), true).Ease(EaseType.Linear)
                .OnComplete(CompleteTween));
        }

        void CompleteTween()
        {
            Hide();
        }

        private void Show()
        {
            _background.SetActive(true);
            _text.SetActive(true);
        }

        private void Hide()
        {
            FadeOut(_background);
            _text.SetActive(false);
        }

        private void FadeOut(GameObject _go)
        {
            Alpha alpha = new Alpha(_go);
            alpha.SetAlpha(0.5);
            alpha.OnFadeOut = () =>
            {
                _go.SetActive(false);
                GameController.Instance.QuitLevel(AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu, "MainMenu");
            };
            alpha.FadeOut(0, 20, 0);
        }
    }
}
