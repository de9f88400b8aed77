using H.Games.BBQCoaster.Scripts.Gameplay.Player;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Inputs
{
	/// <summary>
	/// Pushes the player once a frame while the screen is touched or the mouse button is held.
	/// </summary>
	public class InputController : MonoBehaviour
	{
		[Header("Dependencies")]
		[SerializeField] private PlayerMovementController playerMovementController;

		public bool IsInputOn()
		{
			return Input.touchCount > 0 || Input.GetMouseButton(0);
		}

		private void Update()
		{
			// ApplyForce scales by Time.deltaTime, so it is called exactly once a frame.
			if (IsInputOn())
			{
				playerMovementController.ApplyForce();
			}
		}
	}
}
