/*
 * Marks this trolley as dead once player health drops to its number, then lets it fall and drop
 * out of play. Awake caches the Rigidbody2D and the two waits, and Start records the layer and
 * angular drag that Reset restores. A health update at or below the threshold calls Destroy.
 * Destroy raises angular drag, clears Running, starts two coroutines (a delayed layer switch and a
 * height check that deactivates the object) and then raises OnDestroyed.
 */
using H.Games.BBQCoaster.Scripts.Gameplay.Common;
using H.Games.BBQCoaster.Scripts.Utilities;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Player
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class TrolleyController : MonoBehaviour, IResettable
    {
        #region Fields

        /// <summary>
        /// Raised at the end of Destroy, after the dead state is set; TrolleyTrailController
        /// subscribes to it to switch to death colours.
        /// </summary>
        public UnityAction OnDestroyed;

        [Header("Settings")]
        [SerializeField] protected int number;
        [SerializeField] private float fallDelay;
        [SerializeField] private float inactivatorInterval;
        [SerializeField] private float minActiveY;
        [SerializeField] private float deadAngularDrag;

        [Header("Dependencies")]
        [SerializeField] protected PlayerHealthController healthController;

        protected Rigidbody2D rigidBody;

        private int defaultLayer;
        private float defaultAngularDrag;
        /// <summary>
        /// Built once in Init from fallDelay and inactivatorInterval, so changing those fields
        /// later has no effect until Init runs again.
        /// </summary>
        private WaitForSeconds fallDelayEnumerator;
        private WaitForSeconds inactivatorEnumerator;

        protected bool Running;

        #endregion

        #region UnityMethods

        private void Awake()
        {
            Init();
        }

        /// <summary>
        /// Subclasses that override this must call the base version, or rigidBody and the cached
        /// waits stay null.
        /// </summary>
        protected virtual void Init()
        {
            rigidBody = GetComponent<Rigidbody2D>();
            fallDelayEnumerator = new WaitForSeconds(fallDelay);
            inactivatorEnumerator = new WaitForSeconds(inactivatorInterval);
        }

        private void Start()
        {
            Running = true;

            // These defaults are captured in Start rather than Awake, so Reset depends on Start
            // having run first.
            defaultLayer = gameObject.layer;
            defaultAngularDrag = rigidBody.angularDrag;
        }

        public virtual void Reset()
        {
            // Cancels a pending layer switch or height check left over from a previous death, so
            // neither fires after the trolley is back in play.
            StopAllCoroutines();

            Running = true;

            gameObject.layer = defaultLayer;

            rigidBody.velocity = Vector2.zero;
            rigidBody.angularVelocity = 0f;
            rigidBody.angularDrag = defaultAngularDrag; 
            // Wakes the body so it responds straight away, even if physics had put it to sleep
            // while dead.
            rigidBody.WakeUp();
        }

        private void OnEnable()
        {
            healthController.OnPlayerHealthUpdated += ProcessPlayerHealthUpdated;
        }

        private void OnDisable()
        {
            // Unity's overloaded null check covers a controller that has already been destroyed
            // during teardown.
            if (healthController != null)
            {
                healthController.OnPlayerHealthUpdated -= ProcessPlayerHealthUpdated;
            }
        }

        #endregion

        #region Methods

        private void ProcessPlayerHealthUpdated(float health)
        {
            // Treats health equal to the number as dead: with number 2, a health of 2 gives 0 <
            // Epsilon and calls Destroy, while 2.5 does not.
            if (health - number < Mathf.Epsilon)
            {
                Destroy();
            }
        }

        protected virtual void Destroy()
        {
            rigidBody.angularDrag = deadAngularDrag;
            Running = false;

            // Both coroutines run side by side: one changes the layer after fallDelay, the other
            // polls the height.
            StartCoroutine(SwitchLayer());
            StartCoroutine(UpdateActive());

            if (OnDestroyed != null)
            {
                OnDestroyed();
            }
        }

        private IEnumerator SwitchLayer()
        {
            yield return fallDelayEnumerator;
            // The trolley keeps its normal layer, and so its collisions, for fallDelay seconds
            // before moving to the destroyed layer.
            gameObject.layer = LayersManager.Destroyed;
        }

        private IEnumerator UpdateActive()
        {
            while (true)
            {
                // Checked every inactivatorInterval seconds; the loop ends only when the object
                // falls below minActiveY.
                if (transform.position.y < minActiveY)
                {
                    gameObject.SetActive(false);
                    yield break;
                }

                yield return inactivatorEnumerator;
            }
        }

        #endregion
    }
}
