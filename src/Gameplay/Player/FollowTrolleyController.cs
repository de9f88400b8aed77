/*
 * A trolley component that, while Running, pulls its own velocity toward a target body on each
 * physics step. It also damages the player when it finds itself ahead of the target along the
 * target's direction of travel. Reset turns the joint back on and Destroy turns it off, and
 * following only happens while the joint is on.
 */
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Player
{
    [RequireComponent(typeof(Joint2D))]
    public class FollowTrolleyController : TrolleyController
    {
        [SerializeField]
        private Rigidbody2D targetBody;

        [Header("Follow settings")]
        [SerializeField][Range(0f, 1f)]
        private float targetBodyVelocityRatio;
        [SerializeField]
        private float positionAmplitudeTolerance;
        [SerializeField]
        private float minValidationVelocity;

        private Joint2D joint;
        private float rigidBodyVelocityRatio;

        protected override void Init()
        {
            base.Init();
            
            joint = GetComponent<Joint2D>();
            // The two weights always sum to 1: a targetBodyVelocityRatio of 0.3 keeps 0.7 of the
            // current velocity.
            rigidBodyVelocityRatio = 1f - targetBodyVelocityRatio;
        }

        public override void Reset()
        {
            base.Reset();
            joint.enabled = true;
        }

        protected void FixedUpdate ()
        {
            if(Running)
            {
                FollowTarget();
                ValidatePosition();
            }
        }

        private void FollowTarget()
        {
            if(joint.enabled)
            {
                // The direction toward the target is scaled to the slower of the two speeds, then
                // blended with the current velocity. With speeds 5 and 4 and a ratio of 0.3, the
                // new velocity is 0.3 of a length-4 vector toward the target plus 0.7 of the old
                // velocity.
                var followVector = targetBody.position-rigidBody.position;
                followVector = followVector.normalized*GetFollowMagnitude();
                rigidBody.velocity = followVector*targetBodyVelocityRatio + rigidBody.velocity*rigidBodyVelocityRatio;
            }
        }

        private float GetFollowMagnitude()
        {
            return Mathf.Min(rigidBody.velocity.magnitude, targetBody.velocity.magnitude);
        }

        private void ValidatePosition()
        {
            var positionDistanceVector = rigidBody.position-targetBody.position;
            // This difference is small when the offset from the target to this body points the
            // same way as the target's motion, which means this trolley is ahead of it.
            var velocityDifferenceVector = targetBody.velocity.normalized-positionDistanceVector.normalized;
            if(velocityDifferenceVector.magnitude < positionAmplitudeTolerance)
            {
                if (targetBody.velocity.x > minValidationVelocity)
                {
                    // Damage is chosen so that Health minus damage equals number - 1. With Health
                    // 3 and number 2 the damage is 2, and it is applied only when it exceeds 1.
                    var damage = healthController.Health - number + 1;
                    if(damage > 1+Mathf.Epsilon)
                    {
                        healthController.Damage(damage);
                    }
                }
            }
        }

        protected override void Destroy()
        {
            base.Destroy();
            joint.enabled = false;
        }
    }
}
