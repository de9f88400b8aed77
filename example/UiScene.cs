using System.IO;
using System.Linq;
using CalsaLio.Config;
using CalsaLio.Development.Implementation.ConfigTabs;
using CalsaLio.LetterCollection.API.View.Buttons;
using CalsaLio.Strange;
using UnityEngine;
using UnityEngine.UI;

namespace BBQCoaster.Example
{
    /// <summary>A configs window with its pools and templates, and a letters button.</summary>
    public static class UiScene
    {
        public static (ConfigsWindow window, ConfigButtonsPool buttons, Text lastFetch, LettersButton letters) Build()
        {
            Host.Clear();
            var templates = ((GameObject)null).Child("Templates");
            templates.SetActive(false);
            var buttonTemplate = templates.Child("ConfigButton");
            buttonTemplate.AddComponent<ConfigButton>().Set("label", buttonTemplate.Child("Label").AddComponent<Text>());
            var textTemplate = templates.Child("Text").AddComponent<Text>();

            var root = ((GameObject)null).Child("UI");
            root.SetActive(false);
            var windowGo = root.Child("ConfigsWindow");
            windowGo.SetActive(false);
            var list = windowGo.Child("List");
            var buttons = windowGo.AddComponent<ConfigButtonsPool>().Set("template", buttonTemplate.GetComponent<ConfigButton>())
                .Set("container", list.transform);
            var texts = windowGo.AddComponent<UITextsPool>().Set("template", textTemplate).Set("container", list.transform);
            var lastFetch = windowGo.Child("LastFetch").AddComponent<Text>();
            var window = windowGo.AddComponent<ConfigsWindow>().Set("lastFetchText", lastFetch)
                .Set("buttonsPool", buttons).Set("textsPool", texts);

            var lettersGo = root.Child("LettersButton");
            var letters = lettersGo.AddComponent<LettersButton>()
                .Set("text", lettersGo.Child("Label").AddComponent<Text>())
                .Set("wordTimer", lettersGo.Child("Timer").AddComponent<TimerField>());
            root.SetActive(true);
            return (window, buttons, lastFetch, letters);
        }

        public static void Run(TextWriter output)
        {
            var (window, buttons, lastFetch, letters) = Build();
            window.Show();
            window.PopulateConfigs(new AbstractConfig[] { GameScene.CustomConfigAsset() });
            window.SetLastFetch("2026-12-13 12:00");
            foreach (var button in buttons.GetComponentsInChildren<ConfigButton>())
                output.WriteLine($"config button '{button.GetComponentsInChildren<Text>()[0].text}' texts: " +
                                 string.Join(",", button.Texts.Select(t => t.text.Length)));
            output.WriteLine(lastFetch.text);

            letters.SetText("LETTERS");
            foreach (var collected in new[] { true, false })
            {
                letters.EnableCollectedInfo(collected);
                output.WriteLine($"letters button '{letters.GetComponentsInChildren<Text>(true)[0].text}' " +
                                 $"label shown={letters.GetComponentsInChildren<Text>(true)[0].gameObject.activeSelf} " +
                                 $"timer shown={letters.WordTimer.gameObject.activeSelf}");
            }
        }
    }
}
