/*
 * Drives a police-light style flash on two pairs of sprites. Init finds the Blue and Red children
 * of this object, each with Up and Down sprites, and sets blue opaque and red transparent. Play
 * then loops a HOTween sequence that swaps the alpha of the two colours back and forth. Stop kills
 * that loop and hides all four sprites. Init must run before Play, and Play before Stop, because
 * the sprites and the sequence are only assigned there.
 */
using App.Loaders;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.SpriteManager;
using Assets.Scripts.Core.TaskManager;
using Assets.Scripts.Weapons;
using Holoville.HOTween;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{

    public class BustedLightsController : MonoBehaviour
    {
        private GameObject _clip;
        private tk2dSprite _blueT;
        private tk2dSprite _blueB;
        private tk2dSprite _redB;
        private tk2dSprite _redT;
        private Sequence sequence;
        private float _duration = 1f;
        private float _delay = .5f;
        /// <summary>
        /// Each max/min pair has the same RGB and differs only in alpha, so the tweens fade a
        /// sprite in or out without changing its hue.
        /// </summary>
        private Color maxR = new Color(1f, 0f, 0f, 1f);
        private Color maxB = new Color(0f, 0f, 1f, 1f);
        private Color minR = new Color(1f, 0f, 0f, 0f);
        private Color minB = new Color(0f, 0f, 1f, 0f);
        public void Init()
        {
            _clip = gameObject;
            GameObject blue = GOManager.GetChildByName(_clip, "Blue");
            _blueT = GOManager.GetChildByName(blue, "Up").GetComponent<tk2dSprite>();
            _blueB = GOManager.GetChildByName(blue, "Down").GetComponent<tk2dSprite>();

            GameObject red = GOManager.GetChildByName(_clip, "Red");
            _redT = GOManager.GetChildByName(red, "Up").GetComponent<tk2dSprite>();
            _redB = GOManager.GetChildByName(red, "Down").GetComponent<tk2dSprite>();

            _blueT.color = maxB;
            _blueB.color = maxB;
            _redB.color = minR;
            _redT.color = minR;
        }
        public void Play()
        {
            // A loop count of -1 makes HOTween repeat the sequence without end. Restart jumps back
            // to the start state each cycle, and no jump shows because the second half returns
            // every sprite to its Init colour.
            sequence = new Sequence(new SequenceParms().Loops(-1, LoopType.Restart));
            sequence.Insert(0, HOTween.To(_blueT, _duration, new TweenParms().Prop("color", minB)));
            sequence.Insert(0, HOTween.To(_blueB, _duration, new TweenParms().Prop("color", minB)));
            sequence.Insert(0, HOTween.To(_redT, _duration, new TweenParms().Prop("color", maxR)));
            sequence.Insert(0, HOTween.To(_redB, _duration, new TweenParms().Prop("color", maxR)));
            // With a 1s duration and 0.5s delay, the return tweens start 0.5s after the first ones
            // end and the loop lasts 2.5s.
            sequence.Insert(_duration + _delay, HOTween.To(_blueT, _duration, new TweenParms().Prop("color", maxB)));
            sequence.Insert(_duration + _delay, HOTween.To(_blueB, _duration, new TweenParms().Prop("color", maxB)));
            sequence.Insert(_duration + _delay, HOTween.To(_redT, _duration, new TweenParms().Prop("color", minR)));
            sequence.Insert(_duration + _delay, HOTween.To(_redB, _duration, new TweenParms().Prop("color", minR)));
            sequence.Play();
        }
        public void Stop()
        {
            // Killing stops the loop wherever it is, so deactivating the objects is what hides the
            // lights; nothing here reactivates them.
            sequence.Kill();
            _blueT.gameObject.SetActive(false);
            _blueB.gameObject.SetActive(false);
            _redB.gameObject.SetActive(false);
            _redT.gameObject.SetActive(false);
        }
    }
}
