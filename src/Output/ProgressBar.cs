/*
 * Shows a progress value by setting the fill amount of the Image on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace H.Games.BBQCoaster.Scripts.Output
{
    [RequireComponent(typeof(Image))]
    public class ProgressBar : MonoBehaviour
    {
        private Image image;

        private void Awake()
        {
            image = GetComponent<Image>();
        }

        private void Start() { }

        public void SetProgress(float progress)
        {
            // Values outside 0..1 are clamped, so 1.3 shows a full bar and -0.2 an empty one.
            image.fillAmount = Mathf.Clamp(progress, 0, 1);
        }
    }
}
