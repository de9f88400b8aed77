/*
 * ApplyForce is called from outside to push the player. Near the ground, it pushes along the path
 * tangent with a force that grows with health. In the air and not upside down, it bends the
 * velocity toward flyDownDirection without changing speed. On every physics step, speed is capped
 * at maxMoveVelocity and any leftward motion is braked.
 */
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Player
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class PlayerMovementController: MonoBehaviour
    {
        public UnityAction OnGroundForceApplied;
        public UnityAction OnFlyDownForceApplied;

        [Header("Settings")]
        [SerializeField]
        private float maxMoveVelocity;
        [SerializeField]
        private float baseMoveForce;
        [SerializeField]
        private float additionalMoveForce;
        [SerializeField]
        private float flyDownForce;
        [SerializeField]
        private float slowingFactorForBackwardMovement;
        [SerializeField]
        private Vector2 flyDownDirection = Vector2.right + Vector2.down;
        
        [Header("Dependencies")]
        [SerializeField]
        private PlayerController playerController;
        [SerializeField]
        private PlayerViewController playerViewController;
        [SerializeField]
        private PlayerHealthController playerHealthController;
    
        private Rigidbody2D rigidBody;
    
        private void Awake()
        {
            rigidBody = GetComponent<Rigidbody2D>();
        }

        private void Start()
        {
            // Normalized once, so flyDownForce alone sets the strength. The default (1,-1) becomes
            // about (0.707, -0.707).
            flyDownDirection = flyDownDirection.normalized;
        }

        public void ApplyForce()
        {
            if (playerController.IsNearGround)
            {
                // GetPathDirection returns zero when neither raycast hits, so in that case no
                // force is added, but the event still fires.
                ApplyForce(playerController.GetPathDirection(), GetMoveForce());
                if(OnGroundForceApplied != null)
                {
                    OnGroundForceApplied();
                }
            }
            else if(!playerViewController.IsUpSideDown())
            {
                var velocity = rigidBody.velocity.magnitude;
                // Changes the velocity at once, as the force would over one physics step, so the
                // speed below can be restored.
                rigidBody.velocity += flyDownDirection * flyDownForce * Time.deltaTime * Time.fixedDeltaTime / rigidBody.mass;
                // Only the direction changes: the speed is set back to the magnitude it had
                // before.
                rigidBody.velocity = rigidBody.velocity.normalized*velocity;
                if(OnFlyDownForceApplied != null)
                {
                    OnFlyDownForceApplied();
                }
            }
        }

        private void ApplyForce(Vector2 direction, float force)
        {
            // The force is scaled by Time.deltaTime. When called from FixedUpdate, Unity returns
            // fixedDeltaTime for that value.
            rigidBody.AddForce(direction * force * Time.deltaTime);
        }

        private float GetMoveForce()
        {
            // With a base of 10, an additional force of 2 and health 3, the force is 14. At health
            // 1 only the base force remains.
            return baseMoveForce + additionalMoveForce * (playerHealthController.Health - 1);
        }
    
        private void FixedUpdate()
        {
            ClampVelocity();
        }

        private void ClampVelocity()
        {
            if (rigidBody.velocity.magnitude > maxMoveVelocity)
            {
                // The direction is kept and only the length is capped. With a maximum of 8, a
                // velocity of (6,8), speed 10, becomes (4.8,6.4).
                rigidBody.velocity = rigidBody.velocity.normalized * maxMoveVelocity;
            }

            PreventBackwardMovement();
        }

        private void PreventBackwardMovement()
        {
            // Pushes against the current velocity with a force proportional to speed, but only
            // while x is negative.
            if (rigidBody.velocity.x < 0)
            {
                ApplyForce(-rigidBody.velocity.normalized, slowingFactorForBackwardMovement * rigidBody.velocity.magnitude);
            }
        }
    }
}
