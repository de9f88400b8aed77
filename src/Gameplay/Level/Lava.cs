/*
 * When an object tagged as the lead trolley collides with this collider, raises OnTrolleyCrashed
 * with that object's position. Other collisions are ignored.
 */
using H.Games.BBQCoaster.Scripts.Utilities;
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Level
{
	[RequireComponent(typeof(Collider2D))]
	public class Lava : MonoBehaviour
	{
		public UnityAction<Vector3> OnTrolleyCrashed;
		
		private void OnCollisionEnter2D(Collision2D other)
		{
			if (other.gameObject.CompareTag(TagsManager.LeadTrolley))
			{
				OnTrolleyCrashed?.Invoke(other.transform.position);
			}
		}
	}
}
