using UnityEngine;

namespace Assets.Scripts.Core.ParticlesSystem
{
    /// <summary>
    /// A one-shot burst, such as the sparks of a bullet hitting something: each shot makes its own
    /// copy, and PlayEmitter shows it for LifeTime seconds, after which the copy is destroyed.
    /// </summary>
    public class PinoklEmitter : MonoBehaviour
    {
        public float LifeTime = 0.3f;

        private bool _isPlaying;
        private float _age;

        public void PlayEmitter()
        {
            gameObject.SetActive(true);
            _isPlaying = true;
            _age = 0f;
        }

        private void Update()
        {
            if (!_isPlaying)
                return;

            _age += Time.deltaTime;
            if (_age >= LifeTime)
            {
                _isPlaying = false;
                Destroy(gameObject);
            }
        }
    }
}
