/*
 * Declares an empty component with no fields or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Level
{
	public class Rock : MonoBehaviour
	{
		
	}
}
