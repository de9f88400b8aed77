/*
 * Button view that shows either a text label or a word timer, never both, and exposes the timer so
 * callers can drive it.
 */
using CalsaLio.Strange;
using CalsaLio.Utils.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CalsaLio.LetterCollection.API.View.Buttons {
    public class LettersButton : HButton {
        [SerializeField] private Text text;
        [SerializeField] private TimerField wordTimer;

        public TimerField WordTimer {
            get { return wordTimer; }
        }

        public void SetText(string txt) {
            text.text = txt;
        }

        /// <summary>
        /// True shows the text and hides the timer; false does the reverse.
        /// </summary>
        public void EnableCollectedInfo(bool isEnabled) {
            text.gameObject.SetActive(isEnabled);
            wordTimer.gameObject.SetActive(!isEnabled);
        }
    }
}
