/*
 * Drives a warning animation from the player's position on the track. Each frame it finds the
 * segment under the player plus an offset and counts it as danger when there is no segment there
 * or when either end of the segment is at or below the lava height. A change in that result only
 * takes effect after it has held for minDuration seconds.
 */
using UnityEngine;
using UnityEngine.Events;
using H.Games.BBQCoaster.Scripts.Paths;

namespace H.Games.BBQCoaster.Scripts.Output
{
    [RequireComponent(typeof(Animator))]
    public class WarningSign : MonoBehaviour
    {
        [Header("Settings")]
        [SerializeField]
        private float lavaHeight;

        [SerializeField]
        private Vector3 offset;

        [SerializeField]
        private float minDuration;

        [Header("Dependencies")]
        [SerializeField]
        private Transform player;

        [SerializeField]
        private PathController pathController;

        [HideInInspector]
        public UnityAction OnWarningSignActivated;

        #region InDanger

        private Animator animator;

        private bool inDanger = false;
        private bool InDanger
        {
            get { return inDanger; }
            // Acts only on a real change: it updates the animator's "inDanger" bool and raises
            // OnWarningSignActivated only when entering danger, not when leaving it.
            set
            {
                if (inDanger != value)
                {
                    inDanger = value;

                    animator.SetBool("inDanger", value);

                    if (value)
                        OnWarningSignActivated.Invoke();
                }
            }
        }

        #endregion

        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        private float time = 0;

        private void Update()
        {
            // The timer grows only while the fresh result differs from the current state and
            // resets as soon as they agree. With minDuration 0.5 and frames of 0.25 s, the state
            // switches on the second mismatching frame, and a single-frame flicker never switches
            // it.
            bool newInDanger = IsInDanger();

            if (InDanger != newInDanger)
            {
                time += Time.deltaTime;

                if (time >= minDuration)
                    InDanger = newInDanger;
            }
            else
            {
                time = 0;
            }
        }

        private bool IsInDanger()
        {
            Segment segment = pathController.GetSegment(player.transform.position + offset);

            // A null segment means no track under the sampled point, which counts as danger.
            return segment == null || IsUnderLava(segment);
        }

        private bool IsUnderLava(Segment segment)
        {
            return segment.GetStartY() <= lavaHeight || segment.GetEndY() <= lavaHeight;
        }
    }
}
