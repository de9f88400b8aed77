using System;
using System.Globalization;
using System.IO;

namespace BBQCoaster.Example
{
    /// <summary>
    /// The start: does the host's part. The game scene reads the host's events from standard input;
    /// `tweens` and `ui` run the other scenes.
    /// </summary>
    public static class Program
    {
        /// <summary>Exits with 1 when a script threw, which the engine only logs.</summary>
        public static void Main(string[] args)
        {
            var exceptions = 0;
            UnityEngine.Application.logMessageReceived += (message, stack, type) =>
                exceptions += type == UnityEngine.LogType.Exception ? 1 : 0;
            var scene = args.Length > 0 ? args[0] : "game";
            switch (scene)
            {
                case "tweens":
                    TweenScene.Run(Console.Out);
                    break;
                case "ui":
                    UiScene.Run(Console.Out);
                    break;
                default:
                    Ride(GameScene.Build(), Console.In, Console.Out);
                    break;
            }
            Environment.ExitCode = exceptions > 0 ? 1 : 0;
        }

        /// <summary>One host event a line; blank lines and lines starting with # are skipped.</summary>
        public static void Ride(GameScene game, TextReader input, TextWriter output)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                    continue;
                if (!Handle(game, words, output))
                    Console.Error.WriteLine($"error: unknown event '{line.Trim()}'");
            }
            output.WriteLine(game.Status());
        }

        private static bool Handle(GameScene game, string[] words, TextWriter output)
        {
            float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
            switch (words[0])
            {
                case "frames" when words.Length == 2 && int.TryParse(words[1], out var count):
                    game.Frames(count);
                    return true;
                case "hold":
                case "release":
                    game.Hold(words[0] == "hold");
                    return true;
                case "ground":
                    game.Ground();
                    return true;
                case "air":
                    game.Air();
                    return true;
                case "land" when words.Length == 3:
                    game.Land(Number(1), Number(2));
                    return true;
                case "lava":
                    game.HitLava();
                    return true;
                case "coin":
                    if (!game.CollectCoin())
                        Console.Error.WriteLine("error: no coin is shown");
                    return true;
                case "always":
                    game.ClickAlwaysContinue();
                    return true;
                case "pause":
                case "resume":
                    game.PlatformPause(words[0] == "pause");
                    return true;
                case "continue":
                    game.PlatformContinue();
                    return true;
                case "status":
                    output.WriteLine(game.Status());
                    return true;
                default:
                    return false;
            }
        }
    }
}
