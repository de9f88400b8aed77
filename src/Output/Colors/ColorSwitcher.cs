using H.Games.BBQCoaster.Scripts.Gameplay;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Output.Colors
{
    /// <summary>
    /// Colours the particle system beside it after the score.
    /// </summary>
    public class ColorSwitcher : MonoBehaviour
    {
        [SerializeField] private Color[] colors;

        /// <summary>
        /// Must be non-zero, since the score is divided by it.
        /// </summary>
        [SerializeField] private int scoreInterval;

        public ScoreController ScoreController { get; set; }

        /// <summary>
        /// One colour per interval of score, wrapping round, as BackgroundThemeController picks its
        /// themes: interval 100 with 3 colours gives score 250 -> 2 and score 320 -> 0.
        /// </summary>
        public void UpdateColor()
        {
            int index = ((int)ScoreController.Score / scoreInterval) % colors.Length;
            ApplyColor(colors[index]);
        }

        protected virtual void ApplyColor(Color color)
        {
            GetComponent<ParticleSystem>().startColor = color;
        }
    }
}
