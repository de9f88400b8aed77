/*
 * Component that disables itself when a trigger collider tagged as the lead trolley enters; Show
 * re-enables it so it can react again.
 */
using H.Games.BBQCoaster.Scripts.Utilities;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Paths.Obstacle
{
    public class ObstacleController : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (enabled && other.CompareTag(TagsManager.LeadTrolley) && other.isTrigger)
            {
                Hide();
            }
        }

        public void Hide()
        {
            enabled = false;
        }

        public void Show()
        {
            enabled = true;
        }
    }
}
