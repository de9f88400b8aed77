/*
 * Plays a pooled crash effect wherever one of the listed lava objects reports a trolley crash.
 * Each ColorSwitcher under the pooled object gets the score controller, refreshes its color and
 * plays its particle system. The object is then moved to the crash position plus the offset.
 */
using H.Games.BBQCoaster.Scripts.Gameplay;
using H.Games.BBQCoaster.Scripts.Gameplay.Level;
using H.Games.BBQCoaster.Scripts.Gameplay.Player;
using H.Games.BBQCoaster.Scripts.Output.Colors;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Output
{
    public class LavaCrashParticles : MonoBehaviour
    {
        #region Private Variables

        [SerializeField]
        private Vector3 offset;
        
        [SerializeField]
        private GameObject template;

        [SerializeField]
        private ScoreController scoreController;

        [SerializeField]
        private Lava[] lavas;

        #endregion

        #region Callbacks

        private void Start()
        {
        }

        private void OnEnable()
        {
            foreach (Lava lava in lavas)
            {
                lava.OnTrolleyCrashed += ProcessTrolleyCrashed;
            }
        }

        private void OnDisable()
        {
            foreach (Lava lava in lavas)
            {
                if (lava != null)
                {
                    lava.OnTrolleyCrashed -= ProcessTrolleyCrashed;
                }
            }
        }

        #endregion

        #region Processing
        
        private void ProcessTrolleyCrashed(Vector3 position)
        {
            // Takes a pooled instance of the template rather than instantiating a new one per
            // crash.
            var container = CFX_SpawnSystem.GetNextObject(template, true);

            var switchers = container.GetComponentsInChildren<ColorSwitcher>();
            foreach (var switcher in switchers)
            {
                // Each ColorSwitcher is expected to share its object with a ParticleSystem. The
                // color is updated before Play.
                var particleSystem = switcher.GetComponent<ParticleSystem>();

                switcher.ScoreController = scoreController;
                switcher.UpdateColor();
                particleSystem.Play();
            }

            container.transform.position = position + offset;
        }

        #endregion
    }
}
