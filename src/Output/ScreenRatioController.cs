/*
 * Watches the attached camera's pixel width each frame and raises OnRatioChanged when it changes,
 * and once at Start. Listeners can then call CalculateOrtographicSize to get a size for the new
 * screen shape.
 */
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.BBQCoaster.Scripts.Output
{
    [RequireComponent(typeof(Camera))]
    public class ScreenRatioController : MonoBehaviour
    {
        public UnityAction OnRatioChanged;

        private Camera mainCamera;
        private int screenWidth;

        private void Awake()
        {
            mainCamera = GetComponent<Camera>();
        }

        private void Start()
        {
            screenWidth = mainCamera.pixelWidth;

            ChangeRatio();
        }

        private void Update()
        {
            // Only width is compared, so a change in height alone raises no event.
            if (screenWidth != mainCamera.pixelWidth)
            {
                screenWidth = mainCamera.pixelWidth;

                ChangeRatio();
            }
        }

        private void ChangeRatio()
        {
            // Perspective cameras get a warning instead of the event.
            if (mainCamera.orthographic)
            {
                OnRatioChanged?.Invoke();
            }
            else
            {
                Debug.LogWarning("Trying to set orthographic size for non orthographic camera.");
            }
        }

        public float CalculateOrtographicSize(float ratio)
        {
            // Scales ratio by height over width: ratio 5 on a 1080×1920 screen gives 5 × 1920 /
            // 1080 ≈ 8.89.
            return ratio * mainCamera.pixelHeight / mainCamera.pixelWidth;
        }
    }
}
