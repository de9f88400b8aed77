/*
 * Turns PlayerController's jump and landing events into landing results. A jump records the real
 * time. A landing counts as perfect when the flight lasted longer than minPerfectFlightDuration
 * and the angle is below maxPerfectLandingAngle; only OnPerfectLanded is raised in that case. Any
 * other landing takes damage from two config curves multiplied together, applies it to health, and
 * raises OnCrashed, followed by OnSimpleLanded.
 */
using H.Games.BBQCoaster.Scripts.Configs;
using H.Games.BBQCoaster.Scripts.Maths;
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Player
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class PlayerLandingController: MonoBehaviour
    {
        public UnityAction OnSimpleLanded;
        public UnityAction OnPerfectLanded;
        public UnityAction<float> OnCrashed;
    
        [Header("Perfect Landing Settings")]
        [SerializeField]
        private float maxPerfectLandingAngle;
        [SerializeField]
        private float minPerfectFlightDuration;

        [Header("Dependencies")]
        [SerializeField]
        private PlayerController playerController;
        [SerializeField]
        private PlayerHealthController playerHealthController;

        /// <summary>
        /// Both curves are filled in Start, and only when the custom config is found.
        /// </summary>
        private ExtendedFloatRange crashAngleToDamage;
        private ExtendedFloatRange crashVelocityToDamage;
    
        private float jumpTime;

        private void Start()
        {
            var config = CalsaLio.API.HApi.Utils.GetConfig<BBQCoasterCustomConfig>();
            if (config != null)
            {
                crashAngleToDamage = config.CrashAngleToDamage;
                crashVelocityToDamage = config.CrashVelocityToDamage;
            }
            else
            {
                Debug.LogError($"Custom config not found.");
            }
        }

        private void OnEnable()
        {
            playerController.OnJumped += ProcessJumped;
            playerController.OnLanded += ProcessLanded;
        }

        private void OnDisable()
        {
            if (playerController != null)
            {
                playerController.OnJumped -= ProcessJumped;
                playerController.OnLanded -= ProcessLanded;
            }
        }

        private void ProcessJumped()
        {
            // realtimeSinceStartup ignores Time.timeScale, so flight time is measured in real
            // seconds.
            jumpTime = Time.realtimeSinceStartup;
        }
    
        private void ProcessLanded(float angle, float velocity)
        {
            // A perfect landing skips damage entirely, however fast the player was going.
            if (IsPerfectLanding(angle))
            {
                if (OnPerfectLanded != null)
                {
                    OnPerfectLanded();
                }
            }
            else
            {
                // If either curve gives 0, there is no damage. Values of 0.5 and 4 give 2.
                var damage = GetDamage(angle, velocity);
                if (damage > Mathf.Epsilon)
                {
                    playerHealthController.Damage(damage);
                    if (OnCrashed != null)
                    {
                        OnCrashed(damage);
                    }   
                }
                // Fires on every landing that is not perfect, whether or not it caused damage.
                if (OnSimpleLanded != null)
                {
                    OnSimpleLanded();
                }
            }
        }
    
        private bool IsPerfectLanding(float angle)
        {
            // jumpTime starts at 0, so a landing with no recorded jump measures its flight time
            // from startup.
            return Time.realtimeSinceStartup - jumpTime > minPerfectFlightDuration && angle < maxPerfectLandingAngle;
        }
    
        private float GetDamage(float angle, float velocity)
        {
            var angleDamage = crashAngleToDamage.GetValue(angle);
            var velocityDamage = crashVelocityToDamage.GetValue(velocity);
            return angleDamage * velocityDamage;
        }
    }
}
