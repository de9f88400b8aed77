/*
 * Each LateUpdate, moves a transform toward the target's position plus an offset. LateUpdate runs
 * after the frame's other movement. The goal is clamped to horizontal and vertical ranges, which
 * have no limits by default.
 */
using H.Games.BBQCoaster.Scripts.Maths;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Common
{
	public class Follower : MonoBehaviour
	{
		[Header("Following")]
		[SerializeField] private Transform target;
		[SerializeField] private Vector3 offset;
		[SerializeField] private float minFollowDistance;
		/// <summary>
		/// At 0 the object never moves; at 1 it jumps straight onto the goal.
		/// </summary>
		[SerializeField, Range(0f, 1f)] private float distanceRatio;
		
		[SerializeField] public FloatRange HorizontalConstraints = new() {Min = float.NegativeInfinity, Max = float.PositiveInfinity};
		[SerializeField] public FloatRange VerticalConstraints = new() {Min = float.NegativeInfinity, Max = float.PositiveInfinity};

		private void LateUpdate()
		{
			UpdatePosition();
		}

		private void UpdatePosition()
		{
			var position = CalculateTargetPosition();
			var currentShift = position - transform.position;
			// The object moves only when farther than minFollowDistance from the goal. It then
			// covers distanceRatio of the gap: a gap of 10 with ratio 0.2 moves 2 and leaves 8.
			if (currentShift.magnitude > minFollowDistance)
			{
				transform.position += currentShift * distanceRatio;
			}
		}

		private Vector3 CalculateTargetPosition()
		{
			var position = target.position + offset;
			position.x = HorizontalConstraints.Clamp(position.x);
			position.y = VerticalConstraints.Clamp(position.y);
			
			return position;
		}
	}
}
