/*
 * Each frame, turns the player's sprite to face its direction of motion. IsUpSideDown reports
 * whether a Path collider lies within checkPathDistance straight above the player.
 */
using H.Games.BBQCoaster.Scripts.Utilities;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Player
{
    public class PlayerViewController : MonoBehaviour
    {
        [Header("Dependencies")]
        [SerializeField]
        private Rigidbody2D playerBody;
        [SerializeField]
        private PlayerController playerController;

        private SpriteRenderer spriteRenderer;
        private readonly Vector2 moveDirection = Vector2.right;
    
        [Header("Settings")]
        [SerializeField]
        private float checkPathDistance = 3f;
        [SerializeField]
        private float epsilon = 0.0001f;
        
        private void Update ()
        {
            var velocity = playerBody.velocity;
            // When moving left, the path tangent is used instead of the raw velocity. If that is
            // near zero, it falls back to the raw velocity, then to facing right.
            if (velocity.x < 0)
            {
                velocity = playerController.GetPathDirection();
            }
            if (velocity.magnitude < epsilon)
            {
                velocity = playerBody.velocity;
            }
            if (velocity.magnitude < epsilon)
            {
                velocity = moveDirection;
            }
            // Signed angle measured from the right: a velocity of (1,1) gives 45 and (1,-1) gives
            // -45.
            var angle = Vector2.SignedAngle(moveDirection, velocity);
            transform.rotation = Quaternion.Euler(0f, 0f, angle);
        }

        public bool IsUpSideDown()
        {
            return GetPathAbovePlayer() != null;
        }

        private Collider2D GetPathAbovePlayer()
        {
            var hit = Physics2D.Raycast(transform.position, Vector2.up, checkPathDistance,1<<LayersManager.Path);
            return hit.collider;
        }
    }
}
