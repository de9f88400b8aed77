/*
 * Each physics step, copies the target body's position and velocity onto this object's own
 * Rigidbody2D, which Awake caches. The two bodies therefore move together.
 */
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Common
{
	[RequireComponent(typeof(Rigidbody2D))]
	public class RigidFollower : MonoBehaviour
	{
		[Header("Following")]
		[SerializeField] private Rigidbody2D targetBody;
		
		private Rigidbody2D rigidBody;
		
		private void Awake()
		{
			rigidBody = GetComponent<Rigidbody2D>();
		}

		private void FixedUpdate()
		{
			rigidBody.position = targetBody.position;
			rigidBody.velocity = targetBody.velocity;
		}
	}
}
