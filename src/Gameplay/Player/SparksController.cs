/*
 * Sets the emission rate of every listed particle system each frame. When the showType condition
 * holds, the player's speed is clamped into speedRange, turned into a fraction, and mapped onto
 * rateOverTime. Otherwise the rate is set to 0, which stops new sparks.
 */
using H.Games.BBQCoaster.Scripts.Inputs;
using H.Games.BBQCoaster.Scripts.Maths;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Player
{
    public class SparksController : MonoBehaviour
    {
        private enum ShowTypeEnum
        {
            Always,
            OnGround,
            WhenAccelerating,
            Flying
        }

        [Header("Settings")]
        [SerializeField]
        private ShowTypeEnum showType;
        [SerializeField]
        private FloatRange rateOverTime;
        [SerializeField]
        private FloatRange speedRange;
        [SerializeField]
        private ParticleSystem[] particleSystems;

        [Header("Dependencies")]
        [SerializeField]
        private PlayerController playerController;
        [SerializeField]
        private Rigidbody2D playerBody;
        [SerializeField]
        private InputController inputController;
    
        private void Update ()
        {
            if (CanShow())
            {
                var velocity = speedRange.Clamp(playerBody.velocity.magnitude);
                // The clamped speed's offset from speedRange.Min is divided by speedRange.Width,
                // giving the fraction that Lerp maps onto the rate range.
                var normalized = (velocity-speedRange.Min)/speedRange.Width;
                var rateValue = rateOverTime.Lerp(normalized);
                SetRateOverTime(rateValue);
            }
            else
            {
                SetRateOverTime(0f);
            }
        }

        private bool CanShow()
        {
            switch (showType)
            {
                case ShowTypeEnum.OnGround:
                    return playerController.IsNearGround;
                case ShowTypeEnum.WhenAccelerating:
                    // Sparks show only when the player is on the ground, input is held, and the
                    // body is moving right, all at once.
                    return playerController.IsNearGround && inputController.IsInputOn() && IsMovingRight();
                case ShowTypeEnum.Flying:
                    return playerController.IsFlying;
                // The default branch covers Always, so that mode shows sparks whatever the
                // player's state.
                default:
                    return true;
            }
        }

        private bool IsMovingRight()
        {
            return playerBody.velocity.x > 0;
        }

        private void SetRateOverTime(float value)
        {
            foreach (var particleSystem in particleSystems)
            {
                // The emission module is a struct that acts on its particle system, so setting
                // rateOverTime on this copy changes the live system.
                var emission = particleSystem.emission;
                emission.rateOverTime = value;
            }
        }
    }
}
