/*
 * Each physics step, moves this object along x by the target body's x velocity times moveFactor.
 * If the target runs more than widthRatio·width ahead or behind, the object jumps by
 * 2·widthRatio·width so the target comes back inside that band.
 */
using H.Games.BBQCoaster.Scripts.Core;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Common
{
	public class HorizontalBodyFollower : MonoBehaviour
	{
		[SerializeField] private float moveFactor;
		[SerializeField] private float width;
		[SerializeField] private float widthRatio = 1.5f;
		[SerializeField] private Rigidbody2D target;
		[SerializeField] private ContinueController continueController;

		private void OnEnable()
		{
			continueController.ForceUpdates += ForceUpdate;
		}

		private void OnDisable()
		{
			if (continueController != null)
			{
				continueController.ForceUpdates -= ForceUpdate;
			}
		}

		private void ForceUpdate()
		{
			var shift = Vector3.zero;
			// A tiny nonzero shift lets ForceUpdates run the wrap check even when the body is not
			// moving.
			shift.x += 0.00001f;
			AdaptPosition(shift);
		}

		private void FixedUpdate()
		{
			var shift = Vector3.right * target.velocity.x * moveFactor * Time.fixedDeltaTime;
			if (shift == Vector3.zero)
			{
				return;
			}

			AdaptPosition(shift);
		}

		private void AdaptPosition(Vector3 shift)
		{
			if (target.position.x + shift.x - transform.position.x > widthRatio * width)
			{
				// With width 10, ratio 1.5 and a very small shift, a target 16 ahead triggers a
				// jump of 30, which leaves the target about 14 behind.
				transform.position += Vector3.right * width * widthRatio * 2 + shift;
			}
			else if (target.position.x + shift.x - transform.position.x < -widthRatio * width)
			{
				transform.position -= Vector3.right * width * widthRatio * 2 - shift;
			}
			else
			{
				transform.position += shift;
			}
		}
	}
}
