/*
 * Jitters this object's local X and Y randomly once per interval for a set duration, then puts it
 * back at the local origin. Each Shake call starts another coroutine.
 */
using System.Collections;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Output
{
    public class ItemShaker : MonoBehaviour
    {
        #region Private Variables

        [SerializeField]
        private float duration;

        [SerializeField]
        private float interval;

        [SerializeField]
        private float strength;

        private WaitForSeconds shakeEnumerator;

        private Vector3 shakeVector;

        #endregion
        
        #region Callbacks

        private void Awake()
        {
            shakeEnumerator = new WaitForSeconds(interval);
        }

        #endregion
        
        #region Public methods

        public void Shake()
        {
            StartCoroutine(ShakeCoroutine());
        }

        #endregion
        
        #region Private methods

        private IEnumerator ShakeCoroutine()
        {
            // Counts steps rather than real time: duration 0.5 with interval 0.1 gives 5
            // positions. The interval must be positive for the loop to end.
            for (float time = 0; time < duration; time += interval)
            {
                transform.localPosition = GetShakeVector();

                yield return shakeEnumerator;
            }

            transform.localPosition = Vector3.zero;
        }

        private Vector3 GetShakeVector()
        {
            // Random.value lies in [0,1], so each axis falls in [-strength/2, strength/2];
            // strength 2 gives -1 to 1. Z is never set and stays 0.
            shakeVector.x = Random.value * strength - strength / 2;
            shakeVector.y = Random.value * strength - strength / 2;
            return shakeVector;
        }

        #endregion
    }
}
