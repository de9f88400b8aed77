// Stand-in for the game platform's API, kept in memory: the host registers configs, raises pause
// and continue, and reads the score, the loss and the wallet back.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace CalsaLio.API
{
    public static class HApi
    {
        /// <summary>Forgets every config, listener, score, item and coin.</summary>
        public static void Clear()
        {
            Utils.Configs.Clear();
            Gameplay.OnGamePause = null;
            Gameplay.OnGameContinue = null;
            Gameplay.CurrentScore = Gameplay.BestScore = 0;
            Gameplay.Lost = false;
            Economy.SoftCurrency = 0;
            Economy.ActiveItems.Clear();
        }

        public static class Utils
        {
            public static readonly Dictionary<Type, object> Configs = new Dictionary<Type, object>();

            public static void RegisterConfig<T>(T config) => Configs[typeof(T)] = config;

            public static T GetConfig<T>() where T : class => Configs.TryGetValue(typeof(T), out var c) ? (T)c : null;
        }

        public static class Gameplay
        {
            public static UnityAction<bool> OnGamePause;
            public static UnityAction OnGameContinue;

            public static int CurrentScore { get; set; }
            public static int BestScore { get; set; }
            /// <summary>Set once the game reports a loss.</summary>
            public static bool Lost { get; set; }

            public static void SetCurrentScore(int score) => CurrentScore = score;

            public static int GetBestScore() => BestScore;

            /// <summary>Ends the run and keeps the best score.</summary>
            public static void LoseGame()
            {
                Lost = true;
                BestScore = Math.Max(BestScore, CurrentScore);
            }
        }

        public static class Economy
        {
            public static readonly Dictionary<string, string> ActiveItems = new Dictionary<string, string>();

            public static int SoftCurrency { get; set; }

            public static void AddSoftCurrency(int amount) => SoftCurrency += amount;

            public static string GetActiveCustomizationItemID(string category) =>
                ActiveItems.TryGetValue(category, out var id) ? id : null;
        }
    }
}
