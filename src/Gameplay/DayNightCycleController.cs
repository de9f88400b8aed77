/*
 * A config asset, plus a controller that, when enabled, moves a sun and a moon around opposite
 * sides of a circle. The circle is centred on the target's x at height zero. Each body eases
 * toward its spot every physics step.
 */
using UnityEngine;


namespace H.Games.BBQCoaster.Scripts.Gameplay
{
	[CreateAssetMenu(menuName = "Dorrania/Config/Gameplay/DayNightCycleConfig")]
	public class DayNightCycleConfig : ScriptableObject
	{
		public bool enabled;
		public float rotationSpeed;
		public float radius;
		public float initialAngle;
		public float smoothSpeed;
	}

	public class DayNightCycleController : MonoBehaviour
	{
		[SerializeField] private DayNightCycleConfig config;
		[SerializeField] private GameObject target;
		[SerializeField] private GameObject sun;
		[SerializeField] private GameObject moon;

		private float angle;

		private void Start()
		{
			angle = config.initialAngle;
		}

		private void FixedUpdate()
		{
			if (!config.enabled)
			{
				return;
			}
			
			// The angle is in radians because it goes straight into Cos and Sin. Inside
			// FixedUpdate, Time.deltaTime gives the fixed step.
			angle += config.rotationSpeed * Time.deltaTime;

			Vector2 targetPosition2D = target.transform.position;
			targetPosition2D.y = 0.0f;

			var offset = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * config.radius;
			// Each step closes smoothSpeed·deltaTime of the gap, so the body trails its goal
			// rather than jumping to it.
			var sunPosition = Vector2.Lerp(sun.transform.position, targetPosition2D + offset, config.smoothSpeed * Time.deltaTime);

			// Adding PI puts the moon opposite the sun: at angle 0 the sun is at +radius on x and
			// the moon at -radius.
			var moonOffset = new Vector2(Mathf.Cos(angle + Mathf.PI), Mathf.Sin(angle + Mathf.PI)) * config.radius;
			var moonPosition = Vector2.Lerp(moon.transform.position, targetPosition2D + moonOffset, config.smoothSpeed * Time.deltaTime);

			// Assigning a Vector2 to position sets z to 0.
			sun.transform.position = sunPosition;
			moon.transform.position = moonPosition;
		}
	}
}
