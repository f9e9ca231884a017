using System;
using UnityEngine;

namespace Assets.Scripts.Core.ParticlesSystem
{
    /// <summary>
    /// A particle emitter for effects such as blood and smoke. A looping emitter emits until
    /// StopEmitter, another stops by itself after Duration seconds; its particles live LifeTime
    /// seconds. OnStopAction runs when emission stops, OnClearParticlesAction when the last particle
    /// is gone.
    /// </summary>
    public class ZennerelEmitter : MonoBehaviour
    {
        public bool Loop;
        public float Duration = 1f;
        public float LifeTime = 1f;

        public Action OnStopAction;
        public Action OnClearParticlesAction;

        private bool _isEmitting;
        private bool _hasParticles;
        private float _emitTime;
        private float _particlesTime;

        public void PlayEmitter()
        {
            gameObject.SetActive(true);
            _isEmitting = true;
            _hasParticles = true;
            _emitTime = 0f;
        }

        /// <summary>
        /// Stops emitting; the particles already out live on until their time is up.
        /// </summary>
        public void StopEmitter()
        {
            if (!_isEmitting)
                return;

            _isEmitting = false;
            _particlesTime = 0f;
            if (OnStopAction != null)
                OnStopAction.Invoke();
        }

        /// <summary>
        /// A flipped emitter is mirrored along x, so it sends its particles to the other side.
        /// </summary>
        public void FlipParams(bool flipped)
        {
            var scale = transform.localScale;
            transform.localScale = new Vector3(Mathf.Abs(scale.x) * (flipped ? -1f : 1f), scale.y, scale.z);
        }

        private void Update()
        {
            if (_isEmitting)
            {
                _emitTime += Time.deltaTime;
                if (!Loop && _emitTime >= Duration)
                    StopEmitter();
                return;
            }

            if (!_hasParticles)
                return;

            _particlesTime += Time.deltaTime;
            if (_particlesTime < LifeTime)
                return;

            _hasParticles = false;
            if (OnClearParticlesAction != null)
                OnClearParticlesAction.Invoke();
        }
    }
}
