/*
 * Every updateInterval seconds, moves this object along x in whole steps of 2·widthRatio·width
 * until the target is within widthRatio·width of it. Y and z stay the same. Subclasses can
 * override UpdatePosition(Vector3) to change how the new position is applied.
 */
using System.Collections;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Common
{
	public class HorizontalFollower : MonoBehaviour
	{
		[SerializeField] private Transform target;
		[SerializeField] private float width;
		[SerializeField] private float widthRatio = 1.5f;
		[SerializeField] private float updateInterval = 0.25f;

		private void Start()
		{
			StartCoroutine(UpdatePositionCoroutine());
		}

		private IEnumerator UpdatePositionCoroutine()
		{
			while (true)
			{
				UpdatePosition();
				yield return new WaitForSeconds(updateInterval);
			}
		}

		private void UpdatePosition()
		{
			var adjusted = false;
			var xPosition = transform.position.x;
			// This loops rather than taking one step, so a distant target is reached in a single
			// pass. With width 10 and ratio 1.5, a target 70 ahead needs two steps of 30.
			while (target.position.x - xPosition < -widthRatio * width)
			{
				xPosition -= 2 * widthRatio * width;
				adjusted = true;
			}

			while (target.position.x - xPosition > widthRatio * width)
			{
				xPosition += 2 * widthRatio * width;
				adjusted = true;
			}

			if (adjusted)
			{
				UpdatePosition(new Vector3(xPosition, transform.position.y, transform.position.z));
			}
		}

		protected virtual void UpdatePosition(Vector3 position)
		{
			transform.position = position;
		}
	}
}
