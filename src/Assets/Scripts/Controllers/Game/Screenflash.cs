/*
 * Fades a sprite in from transparent to half opacity while cycling its hue: Start zeroes alpha,
 * and each physics step adds 0.01 to alpha until 0.5 and 0.01 to hue, wrapping past 1 back to 0.
 */
using Assets.Scripts.Core.SpriteManager;
using Assets.Scripts.Utilites.Addons;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game {
    public class Screenflash : MonoBehaviour {
        private tk2dSprite _flashSprite;

        private void Start() {
            _flashSprite = gameObject.GetComponent<tk2dSprite>();
            _flashSprite.SetAlpha(0f);
        }

        private void FixedUpdate() {
            if (_flashSprite == null) {
                return;
            }
            var alpha = _flashSprite.color.a;
            if (alpha < 0.5f) {
                alpha += 0.01f;
                _flashSprite.SetAlpha(alpha);
            }
            var hsbTemp = HSBColor.FromColor(_flashSprite.color);
            hsbTemp.h = hsbTemp.h + 0.01f;
            if (hsbTemp.h > 1f) {
                hsbTemp.h = 0f;
            }
            _flashSprite.color = HSBColor.ToColor(hsbTemp);
        }
    }
}
