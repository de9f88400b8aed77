using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Output.Colors
{
    /// <summary>
    /// Colours its sprite after the score, following it every frame once a score controller is
    /// handed over.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteColorSwitcher : ColorSwitcher
    {
        private void Update()
        {
            // SegmentPool hands the controller over only after Instantiate.
            if (ScoreController != null)
            {
                UpdateColor();
            }
        }

        protected override void ApplyColor(Color color)
        {
            GetComponent<SpriteRenderer>().color = color;
        }
    }
}
