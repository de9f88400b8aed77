/*
 * Zooms a Cinemachine orthographic camera out as a tracked 2D body moves faster along x. The
 * body's x velocity is clamped to a configured range and turned into a ratio. That ratio picks a
 * lens size inside a range that ScreenRatioController recomputes whenever the screen ratio
 * changes, and the lens eases toward that size each physics step. OrtographicSizeRatio reports the
 * current zoom back as a ratio for other components such as FakeTarget.
 */
using Cinemachine;
using H.Games.BBQCoaster.Scripts.Maths;
using H.Games.BBQCoaster.Scripts.Output;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Cameras
{
	[RequireComponent(typeof(CinemachineVirtualCamera))]
	public class CameraDistanceController : MonoBehaviour
	{
		#region Fields
		[Header("Settings")]
		[SerializeField] private FloatRange cameraSizeRatio;
		[SerializeField] private float tweenSpeed = 2;
		[SerializeField] private FloatRange targetVelocityXRange;
		[Header("Dependencies")]
		[SerializeField] private Rigidbody2D targetBody;
		[SerializeField] private ScreenRatioController ratioController;

		private CinemachineVirtualCamera virtualCamera;
		private FloatRange cameraSize;
		#endregion

		#region Properties
		public float OrtographicSizeRatio
		{
			// Gives where the current lens size sits inside cameraSize; cameraSize only holds real
			// limits after Start or the first OnRatioChanged has called ProcessRatioChanged.
			get { return (virtualCamera.m_Lens.OrthographicSize - cameraSize.Min) / cameraSize.Width; }
		}
		#endregion

		#region Methods
		private void Awake()
		{
			cameraSize = new FloatRange();
			virtualCamera = GetComponent<CinemachineVirtualCamera>();
		}

		private void Start()
		{
			ProcessRatioChanged();
			// The lens starts at the size for the low end of the velocity range, so it does not
			// ease in from the value set in the scene.
			virtualCamera.m_Lens.OrthographicSize = cameraSize.Min;
		}

		private void OnEnable()
		{
			ratioController.OnRatioChanged += ProcessRatioChanged;
		}

		private void OnDisable()
		{
			if (ratioController != null)
				ratioController.OnRatioChanged -= ProcessRatioChanged;
		}

		/// <summary>
		/// Called once in Start and again on every OnRatioChanged, so the zoom limits follow
		/// changes to the screen shape.
		/// </summary>
		private void ProcessRatioChanged()
		{
			cameraSize.Min = ratioController.CalculateOrtographicSize(cameraSizeRatio.Min);
			cameraSize.Max = ratioController.CalculateOrtographicSize(cameraSizeRatio.Max);
		}

		private void FixedUpdate()
		{
			UpdateCameraDistance();
		}

		private void UpdateCameraDistance()
		{
			float inRangeVelocityX = targetVelocityXRange.Clamp(targetBody.velocity.x);

			float evaluatedRatio = (inRangeVelocityX - targetVelocityXRange.Min) / targetVelocityXRange.Width;
			float targetOrthographicSize = cameraSize.Lerp(evaluatedRatio);

			// Inside FixedUpdate, Time.deltaTime reports the fixed step, so with 0.02 and
			// tweenSpeed 2 each step closes 4% of the remaining gap to the target size.
			virtualCamera.m_Lens.OrthographicSize =
				Mathf.Lerp(virtualCamera.m_Lens.OrthographicSize, targetOrthographicSize,
					Time.deltaTime * tweenSpeed);
		}
		#endregion
	}
}
