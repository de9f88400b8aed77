/*
 * Tracks the player body's contact with the path. Trigger colliders tagged Path are counted to
 * give IsNearGround, and leaving the last of them raises OnJumped. The next solid collision with a
 * Path raises OnLanded once, with the angle between the path tangent and the velocity saved after
 * the previous physics step. Touching lava kills the player through the health controller. After
 * death, a coroutine waits until the body is still and then deactivates it and its following
 * elements. GetPathDirection uses raycasts to give other controllers the path tangent under or
 * over the player.
 */
using System.Collections;
using System.Collections.Generic;
using H.Games.BBQCoaster.Scripts.Extensions;
using H.Games.BBQCoaster.Scripts.Maths;
using H.Games.BBQCoaster.Scripts.Utilities;
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Player
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class PlayerController : MonoBehaviour
    {
        public UnityAction OnJumped;
        public UnityAction<float, float> OnLanded;

        /// <summary>
        /// A quarter turn clockwise takes a surface normal to its tangent. A flat ground normal of
        /// (0,1) becomes (1,0), pointing right.
        /// </summary>
        private const float PathDirectionRotation = -90f;

        [Header("Settings")]
        [SerializeField]
        private float groundDistance;
        [SerializeField]
        private float deadBodyRemovalDelay = 0.5f;
        
        [Header("Dependencies")]
        [SerializeField]
        private PlayerHealthController healthController;
        [SerializeField]
        private FollowTrolleyController[] followingElements;

        private Collider2D playerCollider;
        private Rigidbody2D rigidBody;
        private Vector2 prevVelocity;
        private List<Collider2D> pathColliders;

        private readonly WaitForSeconds waitForBodyRemoval;
        /// <summary>
        /// A single instance is reused by every iteration of LateFixeddUpdate.
        /// </summary>
        private readonly WaitForFixedUpdate waitForFixedUpdate = new WaitForFixedUpdate();

        private bool landed;
        
        public bool IsNearGround => pathColliders.Count > 0;
        public bool IsFlying { get; private set; }

        public PlayerController()
        {
            waitForBodyRemoval = new WaitForSeconds(deadBodyRemovalDelay);
        }
        
        private void Awake()
        {
            pathColliders = new List<Collider2D>(2);
            rigidBody = GetComponent<Rigidbody2D>();
        }

        /// <summary>
        /// Resumes after each physics step, so when a collision callback runs, prevVelocity still
        /// holds the velocity from before the impact.
        /// </summary>
        private IEnumerator LateFixeddUpdate()
        {
            while (true)
            {
                yield return waitForFixedUpdate;
                prevVelocity = rigidBody.velocity;
            }
        }

        private void OnEnable()
        {
            StartCoroutine(LateFixeddUpdate());
            healthController.OnPlayerDied += ProcessPlayerDied;
        }

        private void OnDisable()
        {
            if (healthController.OnPlayerDied != null)
            {
                healthController.OnPlayerDied -= ProcessPlayerDied;
            }
            // This also stops a running RemoveDeadBody, while OnEnable restarts only the velocity
            // tracking.
            StopAllCoroutines();
        }

        private void ProcessPlayerDied()
        {
            StartCoroutine(RemoveDeadBody());
        }

        /// <summary>
        /// Checks once per delay and keeps polling until both conditions hold, then deactivates
        /// everything and stops.
        /// </summary>
        private IEnumerator RemoveDeadBody()
        {
            while (true)
            {
                yield return waitForBodyRemoval;
                if (IsDeadBodyStatic() && healthController.IsDead())
                {
                    RemoveAllBodyElements();
                    break;
                }
            }
        }

        private void RemoveAllBodyElements()
        {
            gameObject.SetActive(false);
            foreach (var element in followingElements)
            {
                element.gameObject.SetActive(false);
            }
        }
        
        private bool IsDeadBodyStatic()
        {
            // This is an exact comparison, so a body that still drifts at all keeps the coroutine
            // polling.
            return rigidBody.velocity.magnitude.Equals(0f);
        }

        private void OnCollisionEnter2D(Collision2D other)
        {
            if (other.gameObject.CompareTag(TagsManager.Lava))
            {
                Destroy();
                return;
            }
            
            // The landed flag lets only the first Path collision after leaving ground report a
            // landing. OnTriggerExit2D clears it.
            if (other.gameObject.CompareTag(TagsManager.Path) && !landed && other.contacts.Length > 0)
            {
                landed = true;
                // The contact normal is turned into the path tangent, and Vector2.Angle gives an
                // unsigned result from 0 to 180. On flat ground with a prevVelocity of (1,-1), the
                // angle is 45.
                var pathDirection = other.contacts[0].normal.GetRotated(PathDirectionRotation);
                var angle = Vector2.Angle(pathDirection, prevVelocity);
                if (OnLanded != null)
                {
                    OnLanded(angle, prevVelocity.magnitude);
                }
            }
        }
        
        private void OnTriggerEnter2D(Collider2D other)
        {
            // The Contains check stops duplicates, so Count equals the number of distinct path
            // triggers overlapped.
            if (other.gameObject.CompareTag(TagsManager.Path) && !pathColliders.Contains(other))
            {
                pathColliders.Add(other);
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (other.gameObject.CompareTag(TagsManager.Path))
            {
                if (pathColliders.Contains(other))
                {
                    pathColliders.Remove(other);
                }
                // Fires only when the exit leaves no path trigger overlapped. Touching two
                // triggers and leaving one does not count as a jump.
                if (!IsNearGround)
                {
                    landed = false;
                    if (OnJumped != null)
                    {
                        OnJumped();
                    }
                }
            }
        }

        private void Destroy()
        {
            healthController.Kill();
        }
        
        /// <summary>
        /// Casts toward the side below the direction of travel first. If that finds nothing within
        /// groundDistance, it casts toward the opposite side, which helps when the player is upside
        /// down in a loop. It returns zero when neither cast hits.
        /// </summary>
        public Vector2 GetPathDirection()
        {
            var outDirection = GetPathDirection(GetPlayerDownVector());
            if (outDirection.magnitude > MathUtils.Epsilon)
            {
                return outDirection;
            }
            return GetPathDirection(GetPlayerUpVector());
        }

        private Vector2 GetPathDirection(Vector2 checkDirection)
        {
            var pathNormal = GetPathNormal(checkDirection);
            if (pathNormal != Vector2.zero)
            {
                // Explicit rotation by -90°: cos is 0 and sin is -1, so (x, y) becomes (y, -x).
                // The normal (0,1) gives (1,0).
                var cos = Mathf.Cos(Mathf.Deg2Rad * PathDirectionRotation);
                var sin = Mathf.Sin(Mathf.Deg2Rad * PathDirectionRotation);
                float newX = pathNormal.x * cos - sin * pathNormal.y;
                float newY = sin * pathNormal.x + cos * pathNormal.y;
                pathNormal.x = newX;
                pathNormal.y = newY;
                return pathNormal;
            }
            return Vector2.zero;
        }

        private Vector2 GetPathNormal(Vector2 vector)
        {
            // Only colliders on the Path layer, and only within groundDistance, count as hits.
            var hit = Physics2D.Raycast(transform.position, vector, groundDistance, 1 << LayersManager.Path);
            if (hit.collider != null)
            {
                return hit.normal;
            }
            return Vector2.zero;
        }

        /// <summary>
        /// Perpendicular to the velocity, with the quarter turn flipped by the sign of x so
        /// rightward and leftward travel pick the same side. When horizontal speed is near zero, it
        /// uses world down.
        /// </summary>
        private Vector2 GetPlayerDownVector()
        {
            var velocity = rigidBody.velocity;
            if (velocity.x > Mathf.Epsilon)
            {
                return velocity.GetRotated(PathDirectionRotation).normalized;
            }

            if (velocity.x < -Mathf.Epsilon)
            {
                return velocity.GetRotated(90).normalized;
            }

            return Vector2.down;
        }

        private Vector2 GetPlayerUpVector()
        {
            var velocity = rigidBody.velocity; 
            if (velocity.x > Mathf.Epsilon)
            {
                return velocity.GetRotated(90).normalized;
            }

            if (velocity.x < -Mathf.Epsilon)
            {
                return velocity.GetRotated(PathDirectionRotation).normalized;
            }
            return Vector2.up;
        }

        /// <summary>
        /// IsFlying is set only through this method and read by SparksController's Flying mode.
        /// </summary>
        public void SetFlying(bool isFlying)
        {
            IsFlying = isFlying;
        }
    }
}
