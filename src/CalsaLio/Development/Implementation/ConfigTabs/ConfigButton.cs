using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CalsaLio.Development.Implementation.ConfigTabs
{
    /// <summary>
    /// One config's button, labelled with its id and holding the texts of its json.
    /// </summary>
    public class ConfigButton : MonoBehaviour
    {
        [SerializeField]
        private Text label;

        private List<Text> texts = new List<Text>();

        public IReadOnlyList<Text> Texts => texts;

        public void Init(string configId, List<Text> texts)
        {
            label.text = configId;
            this.texts = texts;
        }
    }
}
