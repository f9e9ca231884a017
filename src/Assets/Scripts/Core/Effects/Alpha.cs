using System;
using Assets.Scripts.Core.FrameManager;
using UnityEngine;

namespace Assets.Scripts.Core.Effects
{
    /// <summary>
    /// Sets and fades the alpha of an object's tk2d sprites and text meshes, its children's
    /// included. A fade is stepped on the fixed frames by FrameCreator.
    /// </summary>
    public class Alpha
    {
        /// <summary>
        /// Runs when a fade has reached its target, whichever way it went; read at that moment, so
        /// it may be set after FadeOut is called.
        /// </summary>
        public Action OnFadeOut;

        private GameObject _go;
        private float _from;
        private float _target;
        private int _frames;
        private int _delay;
        private int _step;

        public Alpha(GameObject go)
        {
            _go = go;
        }

        public void SetAlpha(double alpha)
        {
            SetAlpha((float)alpha);
        }

        public void SetAlpha(float alpha)
        {
            if (_go == null)
                return;

            foreach (var sprite in _go.GetComponentsInChildren<tk2dBaseSprite>(true))
            {
                var color = sprite.color;
                color.a = alpha;
                sprite.color = color;
            }
            foreach (var text in _go.GetComponentsInChildren<tk2dTextMesh>(true))
            {
                var color = text.color;
                color.a = alpha;
                text.color = color;
                text.Commit();
            }
        }

        /// <summary>
        /// The alpha of the first sprite or text mesh found; 1 when there is none.
        /// </summary>
        private float GetAlpha()
        {
            var sprites = _go.GetComponentsInChildren<tk2dBaseSprite>(true);
            if (sprites.Length > 0)
                return sprites[0].color.a;
            var texts = _go.GetComponentsInChildren<tk2dTextMesh>(true);
            return texts.Length > 0 ? texts[0].color.a : 1f;
        }

        /// <summary>
        /// Waits delay fixed frames, then moves the alpha from where it stands now to target in equal
        /// steps over frames fixed frames and runs OnFadeOut. It never completes within this call.
        /// A fade that ends at alpha 0 leaves the object visible again, at the alpha it started
        /// from, before OnFadeOut runs: the callers hide the object there and show it again later.
        /// A new FadeOut replaces the one under way. By default the fade takes 50 fixed frames, 1 s
        /// at 0.02 s, and starts at once.
        /// </summary>
        public void FadeOut(float target, int frames = 50, int delay = 0)
        {
            _from = _go != null ? GetAlpha() : target;
            _target = target;
            _frames = frames;
            _delay = delay;
            _step = 0;
            FrameCreator.AddFixed(ProcessFade);
        }

        private void ProcessFade()
        {
            if (_delay > 0)
            {
                _delay--;
                return;
            }

            _step++;
            var done = _step >= _frames;
            // The object may be gone by now; the fade still runs out and reports.
            if (_go != null)
                SetAlpha(!done ? Mathf.Lerp(_from, _target, (float)_step / _frames) : _target > 0f ? _target : _from);
            if (!done)
                return;

            FrameCreator.RemoveFixed(ProcessFade);
            if (OnFadeOut != null)
                OnFadeOut.Invoke();
        }

        /// <summary>
        /// Stops any fade and lets go of the object and the callback.
        /// </summary>
        public void Destruct()
        {
            FrameCreator.RemoveFixed(ProcessFade);
            OnFadeOut = null;
            _go = null;
        }
    }
}
