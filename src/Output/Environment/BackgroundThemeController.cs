/*
 * Cycles the background through themes as the score rises. Themes hold their objects at matching
 * indices. Start hides them all and shows the first theme. Each score update derives a theme
 * index; when it changes, a coroutine swaps objects index by index, but only once an object of the
 * new theme lies far enough from the target on X. This lets swaps happen out of view over several
 * waits.
 */
using System.Collections;
using System.Collections.Generic;
using H.Games.BBQCoaster.Scripts.Gameplay;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Output.Environment
{
    public class BackgroundThemeController : MonoBehaviour
    {
        #region Private Variables

        [Header("Settings")]
        [SerializeField]
        private BackgroundThemeControllerConfig config;

        /// <summary>
        /// Score points per theme. This must be nonzero, since ProcessScoreUpdated divides by it.
        /// </summary>
        [SerializeField]
        private int themeScoreInterval;

        [SerializeField]
        private BackgroundTheme[] themes;
        
        [Header("Dependencies")]
        [SerializeField]
        private Transform target;

        [SerializeField]
        public ScoreController ScoreController;

        [System.NonSerialized]
        private int themeIndex;

        private WaitForSeconds replaceWait;

        #endregion

        #region Callbacks

        private void Awake()
        {
            themeIndex = 0;
            // Created once and reused by every swap pass, so later changes to
            // config.ReplaceInterval have no effect.
            replaceWait = new WaitForSeconds(config.ReplaceInterval);
            ValidateThemeGroups();
        }

        private void ValidateThemeGroups()
        {
            int itemsCount = themes[0].GameObjects.Length;
            for (int i = 1; i < themes.Length; i++)
            {
            }
        }

        private void Start()
        {
            DeactivateAllThemes();
            InitTheme();
        }

        private void DeactivateAllThemes()
        {
            foreach (BackgroundTheme theme in themes)
            {
                SetThemeActivated(theme, false);
            }
        }

        private void SetThemeActivated(BackgroundTheme theme, bool activated)
        {
            foreach (GameObject item in theme.GameObjects)
            {
                item.SetActive(activated);
            }
        }

        private void InitTheme()
        {
            SetThemeActivated(themes[themeIndex], true);
        }

        private void OnEnable()
        {
            ScoreController.OnScoreUpdated += ProcessScoreUpdated;
        }

        private void OnDisable()
        {
            if (ScoreController != null)
            {
                ScoreController.OnScoreUpdated -= ProcessScoreUpdated;
            }
        }

        #endregion
        
        #region Private methods

        private void ProcessScoreUpdated()
        {
            // Score 250, interval 100 and 3 themes give (250/100)%3 = 2. At 300 the result wraps
            // to 0, so the themes repeat in a cycle.
            int newThemeIndex = ((int)ScoreController.Score / themeScoreInterval) % themes.Length;

            if (newThemeIndex != themeIndex)
            {
                // Keeps one swap running at a time. Items left over from an interrupted swap are
                // still cleared, because each replacement disables that index in every theme.
                StopAllCoroutines();
                StartCoroutine(ReplaceTheme(themeIndex, newThemeIndex));
                themeIndex = newThemeIndex;
            }
        }

        private IEnumerator ReplaceTheme(int oldThemeIndex, int newThemeIndex)
        {
            // The old theme's length sets how many indices get swapped, so themes are expected to
            // share one object count.
            BackgroundTheme theme = themes[oldThemeIndex];
            var indicesToSwap = PrepareIndicesToSwap(theme.GameObjects.Length);

            // Runs until each index is replaced. An object that stays near the target keeps the
            // coroutine waiting.
            while (indicesToSwap.Count > 0)
            {
                SwapActiveItems(indicesToSwap, oldThemeIndex, newThemeIndex);
                yield return replaceWait;
            }
        }

        private static List<int> PrepareIndicesToSwap(int numberOfIndices)
        {
            var indicesToSwap = new List<int>(numberOfIndices);
            for (int i = 0; i < numberOfIndices; i++)
            {
                indicesToSwap.Add(i);
            }

            return indicesToSwap;
        }

        private void SwapActiveItems(List<int> indicesToSwap, int oldThemeIndex, int newThemeIndex)
        {
            // Going backwards lets RemoveAt drop entries without skipping the next one.
            for (int i = indicesToSwap.Count - 1; i >= 0; i--)
            {
                int itemIndex = indicesToSwap[i];
                GameObject itemFromNewTheme = themes[newThemeIndex].GameObjects[itemIndex];

                if (CanReplace(itemFromNewTheme))
                {
                    DisableAllCorrespondingElements(itemIndex);
                    itemFromNewTheme.SetActive(true);
                    indicesToSwap.RemoveAt(i);
                }
            }
        }

        private void DisableAllCorrespondingElements(int index)
        {
            foreach (BackgroundTheme theme in themes)
            {
                theme.GameObjects[index].SetActive(false);
            }
        }

        private bool CanReplace(GameObject item)
        {
            // Target x 10, item x 3 and offset 5 give 7 > 5, so the item may be swapped.
            return Mathf.Abs(target.position.x - item.transform.position.x) > config.ReplaceOffset;
        }

        #endregion
    }
}
