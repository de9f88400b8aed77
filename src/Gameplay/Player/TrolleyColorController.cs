/*
 * Tints the trolley sprite: Start records the sprite's starting color, OnDestroyed from the linked
 * trolley controller switches it to the death color, and Reset restores the recorded color.
 */
using H.Games.BBQCoaster.Scripts.Gameplay.Common;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Player
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class TrolleyColorController : MonoBehaviour, IResettable
    {
        [SerializeField]
        private Color deathColor;
        [SerializeField]
        private TrolleyController trolleyController;

        private Color defaultColor;
        private SpriteRenderer spriteRenderer;

        public Color DefaultColor
        {
            set
            {
                // The renderer is only written when the color changes; the new value then becomes
                // both the shown color and what Reset restores.
                if (this.defaultColor != value)
                {
                    this.defaultColor = value;
                    this.spriteRenderer.color = value;
                }
            }
        }

        public Color DeadColor
        {
            set
            {
                // Only stored; the sprite changes the next time OnDestroyed fires.
                this.deathColor = value;
            }
        }

        void Awake()
        {
            this.spriteRenderer = this.GetComponent<SpriteRenderer>();
        }

        void Start()
        {
            // Start runs after Awake, so the renderer is already fetched.
            this.defaultColor = this.spriteRenderer.color;
        }

        public void Reset()
        {
            this.spriteRenderer.color = this.defaultColor;
        }

        void OnEnable()
        {
            this.trolleyController.OnDestroyed += this.ProcessTrolleyDestroyed;
        }

        void OnDisable()
        {
            // Unity's null check also treats a destroyed controller as null, which can happen
            // during teardown.
            if (this.trolleyController != null)
            {
                this.trolleyController.OnDestroyed -= this.ProcessTrolleyDestroyed;
            }
        }

        private void ProcessTrolleyDestroyed()
        {
            this.spriteRenderer.color = this.deathColor;
        }
    }
}
