/*
 * Shows each config as a button that holds the config's pretty-printed JSON, split across pooled
 * Text objects, and shows a last-fetch label. PopulateConfigs first returns all buttons and texts
 * to their pools. It then gives each config a pooled button, along with its ID and the text chunks
 * made by CreateTexts.
 */
using CalsaLio.Config;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CalsaLio.Development.Implementation.ConfigTabs
{
    public class ConfigsWindow : MonoBehaviour
    {
        /// <summary>
        /// Soft chunk size: a long chunk is cut at the first newline at or after this index, so a
        /// chunk can run past it.
        /// </summary>
        private const int MAX_TEXT_LENGHT = 10000;

        [SerializeField]
        private Text lastFetchText;
        [SerializeField]
        private ConfigButtonsPool buttonsPool;
        [SerializeField]
        private UITextsPool textsPool;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void PopulateConfigs(IEnumerable<AbstractConfig> configs)
        {
            RemoveOldData();
            foreach(AbstractConfig config in configs)
            {
                var newButton = buttonsPool.GetInstance();
                List<Text> texts = CreateTexts(config);
                newButton.Init(config.ConfigID, texts);
            }
        }

        public void SetLastFetch(string time)
        {
            lastFetchText.text = "Last fetch: " + time;
        }

        private List<Text> CreateTexts(AbstractConfig config)
        {
            List<Text> texts = new List<Text>();
            string data = JsonUtility.ToJson(config, true);
            while(data.Length > 0)
            {
                string textData;
                if(data.Length >= MAX_TEXT_LENGHT)
                {
                    // Example: 25,000 chars with a newline at 10,040 give a 10,040-char chunk, and
                    // that newline starts the next chunk.
                    int separatorIndex = data.IndexOf("\n", MAX_TEXT_LENGHT);
                    if(separatorIndex == -1)
                    {
                        // With no newline past the limit, the chunk is cut at exactly 10,000
                        // chars.
                        separatorIndex = MAX_TEXT_LENGHT;
                    }
                    textData = data.Substring(0, separatorIndex);
                }
                else
                {
                    textData = data;
                }
                data = data.Remove(0, textData.Length);
                Text text = textsPool.GetInstance();
                text.text = textData;
                texts.Add(text);
            }
            return texts;
        }

        private void RemoveOldData()
        {
            buttonsPool.ReturnAllInstances();
            textsPool.ReturnAllInstances();
        }
    }
}
