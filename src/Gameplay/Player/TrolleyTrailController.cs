/*
 * Colours a trolley's trail by the player's speed and switches it to death colours when the linked
 * TrolleyController raises OnDestroyed. Start takes the renderer's own colours as the defaults.
 * The StartColor and EndColor setters replace those defaults and apply them at once, and Reset
 * restores them. While running, Update blends only the start colour from the default toward
 * maxSpeedColor. A death clears running, so the death colours stay until Reset clears the trail
 * and resumes tinting.
 */
using H.Games.BBQCoaster.Scripts.Gameplay.Common;
using H.Games.BBQCoaster.Scripts.Maths;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Player
{
    [RequireComponent(typeof(TrailRenderer))]
    public class TrolleyTrailController : MonoBehaviour, IResettable
    {
        #region Fields

        [Header("Settings")]
        [SerializeField] private Color deathStartColor;
        [SerializeField] private Color deathEndColor;
        [SerializeField] private Color maxSpeedColor;
        [SerializeField] private FloatRange speedRange;

        [Header("Dependencies")]
        [SerializeField] private Rigidbody2D playerBody;
        [SerializeField] private TrolleyController trolleyController;

        /// <summary>
        /// Writes to the renderer only when the value differs from the stored default, which also
        /// becomes the colour Reset restores.
        /// </summary>
        public Color StartColor
        {
            set
            {
                if (defaultStartColor != value)
                {
                    defaultStartColor = value;

                    trailRenderer.startColor = value;
                }
            }
        }

        public Color EndColor
        {
            set
            {
                if (defaultEndColor != value)
                {
                    defaultEndColor = value;

                    trailRenderer.endColor = value;
                }
            }
        }

        /// <summary>
        /// Only changes the colours used by the next death; a trail that is already dead keeps its
        /// current colours.
        /// </summary>
        public Color DeadStartColor
        {
            set { deathStartColor = value; }
        }

        public Color DeadEndColor
        {
            set { deathEndColor = value; }
        }

        public Color MaxSpeedColor
        {
            set { maxSpeedColor = value; }
        }

        /// <summary>
        /// Applies the same width to both ends. No default width is stored, so Reset leaves the
        /// width unchanged.
        /// </summary>
        public float TrailWidth
        {
            set
            {
                trailRenderer.startWidth = value;
                trailRenderer.endWidth = value;
            }
        }

        private TrailRenderer trailRenderer;

        private Color defaultStartColor;
        private Color defaultEndColor;

        private bool running;

        #endregion

        #region UnityMethods

        private void Awake()
        {
            trailRenderer = GetComponent<TrailRenderer>();
        }

        private void Start()
        {
            defaultStartColor = trailRenderer.startColor;
            defaultEndColor = trailRenderer.endColor;

            running = true;
        }

        public void Reset()
        {
            trailRenderer.startColor = defaultStartColor;
            trailRenderer.endColor = defaultEndColor;
            // Clears the old trail points so the trail does not streak from the old position to
            // the reset one.
            trailRenderer.Clear();

            running = true;
        }

        private void OnEnable()
        {
            trolleyController.OnDestroyed += ProcessTrolleyDestroyed;
        }

        private void OnDisable()
        {
            if (trolleyController != null)
            {
                trolleyController.OnDestroyed -= ProcessTrolleyDestroyed;
            }
        }

        #endregion

        #region Methods

        private void ProcessTrolleyDestroyed()
        {
            trailRenderer.startColor = deathStartColor;
            trailRenderer.endColor = deathEndColor;

            // Stops Update from overwriting the death start colour with the speed blend.
            running = false;
        }

        private void Update()
        {
            if (running)
            {
                // The speed is passed through speedRange.Clamp before the blend factor is
                // computed.
                float speed = speedRange.Clamp(playerBody.velocity.magnitude);
                // For example, with Min 2, Width 8 and a speed of 6, alpha is (6 − 2) / 8 = 0.5,
                // halfway between the default and the max-speed colour.
                float alpha = (speed - speedRange.Min) / speedRange.Width;
                trailRenderer.startColor = Color.Lerp(defaultStartColor, maxSpeedColor, alpha);
            }
        }

        #endregion
    }
}
