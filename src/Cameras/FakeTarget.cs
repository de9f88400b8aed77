/*
 * Moves this object to a point offset from the tracked body, pushing it further along
 * offsetDirection as the camera zoom ratio from CameraDistanceController rises. Its height is the
 * midpoint between the body and a fixed path height.
 */
using H.Games.BBQCoaster.Scripts.Maths;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Cameras
{
	public class FakeTarget : MonoBehaviour
	{
		#region Fields
		[Header("Settings")]
		[SerializeField] private Vector3 offsetDirection;
		[SerializeField] private FloatRange offsetLength;
		[SerializeField] private float basePathY;
		[Header("Dependencies")]
		[SerializeField] private Rigidbody2D targetBody;
		[SerializeField] private CameraDistanceController cameraDistanceController;
		#endregion

		#region Methods
		private void Start()
		{
			transform.position = targetBody.transform.position + offsetDirection * offsetLength.Min;
		}

		private void FixedUpdate()
		{
			UpdatePosition();
		}

		private void UpdatePosition()
		{
			Vector3 startPosition = targetBody.transform.position;
			// Averaging with basePathY halves vertical swings: a body at y 4 with basePathY 0
			// gives y 2.
			startPosition.y = (targetBody.transform.position.y + basePathY) / 2f;

			float ratio = cameraDistanceController.OrtographicSizeRatio;

			transform.position = startPosition + offsetDirection * offsetLength.Lerp(ratio);
		}
		#endregion
	}
}
