using System.Linq;
using BBQCoaster.Example;
using CalsaLio.API;
using CalsaLio.Config;
using H.Games.BBQCoaster.Scripts.Configs;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Groups;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Segments;
using H.Games.BBQCoaster.Scripts.Core;
using H.Games.BBQCoaster.Scripts.Gameplay.Sound;
using H.Games.BBQCoaster.Scripts.Maths;
using H.Games.BBQCoaster.Scripts.Output.Environment;
using UnityEngine;
using Xunit;
using static BBQCoaster.Tests.Helpers;

namespace BBQCoaster.Tests
{
    public class ConfigTests
    {
        /// <summary>
        /// A config with a single string field, used only to control how long the JSON handed to
        /// the configs window is.
        /// </summary>
        public class TextConfig : AbstractConfig
        {
            public string Text;
        }

        [Fact]
        public void ApplyJsonOverwritesOnlyTheKeysItHas()
        {
            var corner = Wiring.Asset<CornerConfig>("Corner");
            corner.Length = Wiring.Range(1, 2);
            corner.Height = Wiring.Range(3, 4);
            var group = Wiring.Asset<GroupConfig>("Group").Set("interval", 2).Set("maxCount", 3);

            // An empty and a null string must both leave every field as it was set.
            corner.ApplyJson("");
            corner.ApplyJson(null);
            Assert.Equal((1f, 2f, 3f, 4f), (corner.Length.Min, corner.Length.Max, corner.Height.Min, corner.Height.Max));

            // Only Height.Max is present, so Height.Min keeps 3 and Length keeps 1 to 2, while the
            // unknown key and its array are ignored.
            corner.ApplyJson("{\"Height\": {\"Max\": 9.5}, \"Unknown\": [1, 2]}");
            // Keys match the serialized field names (interval), while the asserts read the
            // Interval and MaxCount properties; maxCount is absent, so it stays 3.
            group.ApplyJson("{\"interval\": 7}");

            Assert.Equal((1f, 2f, 3f, 9.5f), (corner.Length.Min, corner.Length.Max, corner.Height.Min, corner.Height.Max));
            Assert.Equal((7, 3), (group.Interval, group.MaxCount));
        }

        [Fact]
        public void EveryConfigRollsItsDataWithinItsRanges()
        {
            var game = GameScene.Build();
            var parts = game.Parts;
            // Twenty rounds, because each GetRandom is random and a single roll could fall inside
            // a range by chance.
            for (var i = 0; i < 20; i++)
            {
                var hill = parts.hills[0].GetRandom();
                var slopes = parts.hills[0].Get<SlopeConfig[]>("slopes");
                Assert.Equal(slopes.Length, hill.Slopes.Length);
                for (var s = 0; s < slopes.Length; s++)
                {
                    // Each rolled slope must fall inside the height and length ranges of the slope
                    // config at the same index.
                    Assert.InRange(hill.Slopes[s].Height, slopes[s].Get<FloatRange>("height").Min, slopes[s].Get<FloatRange>("height").Max);
                    Assert.InRange(hill.Slopes[s].Length, slopes[s].Get<FloatRange>("length").Min, slopes[s].Get<FloatRange>("length").Max);
                }
                var loop = parts.loops[0].GetRandom();
                Assert.InRange(loop.Radius, parts.loops[0].Get<FloatRange>("radius").Min, parts.loops[0].Get<FloatRange>("radius").Max);
                Assert.Same(parts.loops[0].Get<Material>("reversedMaterial"), loop.ReversedMaterial);
                var ramp = parts.jumpingRamps[0].GetRandom();
                var left = parts.jumpingRamps[0].Get<CornerConfig>("leftRamp");
                Assert.InRange(ramp.LeftRamp.Height, left.Height.Min, left.Height.Max);
                Assert.InRange(ramp.Distance, parts.jumpingRamps[0].Get<FloatRange>("distance").Min, parts.jumpingRamps[0].Get<FloatRange>("distance").Max);
                // The predicate accepts anything, so this only asserts that the roll produced at
                // least one currency position.
                Assert.Contains(ramp.CurrencyData.Positions, p => true);
                var obstacleConfig = ramp.ObstacleSpawnDatas[0].obstacleConfig;
                var obstacle = obstacleConfig.GetRandom();
                var scaling = obstacleConfig.Get<FloatRange>("scalingFactor");
                Assert.InRange(obstacle.ScalingFactor, scaling.Min, scaling.Max);
                // HorizontalMargin is read as a static member rather than from the rolled
                // obstacle, and it must equal the asset's horizontalMargin value.
                Assert.Equal(obstacleConfig.Get<float>("horizontalMargin"), H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Obstacles.ObstacleConfig.HorizontalMargin);
                Assert.Equal(-1, obstacle.LeftSpriteOrderInLayer);
            }

            var line = Wiring.Asset<LineConfig>("Line").Set("length", Wiring.Range(2, 3)).GetRandom();
            var slope = new H.Games.BBQCoaster.Scripts.Paths.Config.Parts.SlopeConfig
                { SlopeLength = Wiring.Range(4, 5), SlopeHeight = Wiring.Range(-1, 0), Stiffness = Wiring.Range(0, 1) }.GetRandom();
            // Height 1 to 1 and Stiffness 0 to 0 have Min equal to Max, so their rolls are exact
            // and are checked with Equal, while the other ranges use InRange.
            var corner = new H.Games.BBQCoaster.Scripts.Paths.Config.Segments.CornerConfig
                { Length = Wiring.Range(6, 7), Height = Wiring.Range(1, 1), Stiffness = Wiring.Range(0, 0) }.GetRandom();
            Assert.InRange(line.Length, 2, 3);
            Assert.InRange(slope.Length, 4, 5);
            Assert.InRange(slope.Height, -1, 0);
            Assert.Equal((1f, 0f), (corner.Height, corner.Stiffness));
            Assert.InRange(corner.Length, 6, 7);
        }

        [Fact]
        public void TheGamestateReadsSkinAndBestScoreFromThePlatformAndTheSaveListsTheSkin()
        {
            Host.Clear();
            HApi.Clear();
            // The platform values are set before the controller is made, so the test does not
            // depend on when the controller reads them.
            HApi.Economy.ActiveItems[RollercoasterSaveData.Skins] = "Golden";
            HApi.Gameplay.BestScore = 77;
            var state = Make<GamestateController>();
            var save = ScriptableObject.CreateInstance<RollercoasterSaveData>();
            save.Skin = state.Skin;

            Assert.Equal(("Golden", 77), (state.Skin, state.BestScore));
            // The save lists the chosen skin as a one-item array under the Skins key.
            Assert.Equal(new[] { "Golden" }, save.GetSelectedVanityItems()[RollercoasterSaveData.Skins]);
        }

        /// <summary>
        /// Maps the order names to the numbers stored in the enum fields (Ordered 0, Random 1;
        /// Ascending 0, Descending 1, Random 2), and gives clip i the name i so that tests can read
        /// the sequence back.
        /// </summary>
        private static SoundData Sound(string order, string pitchOrder, int clips, params float[] pitches) =>
            new SoundData().Set("playOrder", order == "Random" ? 1 : 0).Set("pitchOrder", pitchOrder == "Ascending" ? 0 : pitchOrder == "Descending" ? 1 : 2)
                .Set("clips", Enumerable.Range(0, clips).Select(i => new AudioClip { name = i.ToString() }).ToArray())
                .Set("pitches", pitches);

        [Fact]
        public void SoundsHandOutClipsAndPitchesInTheirOrders()
        {
            var ordered = Sound("Ordered", "Ascending", 3, 1, 2);
            // Ordered clips wrap around: with three clips, the fourth call gives clip 0 again, and
            // the ascending pitches 1, 2 wrap the same way.
            Assert.Equal("0,1,2,0", string.Join(",", Enumerable.Range(0, 4).Select(_ => ordered.GetNextClip().name)));
            Assert.Equal(new[] { 1f, 2f, 1f }, Enumerable.Range(0, 3).Select(_ => ordered.GetNextPitch()));

            var descending = Sound("Ordered", "Descending", 0, 1, 2, 3);
            // With no clips the result is null, not an exception; descending pitches run 3, 2, 1
            // and then wrap to 3, and ResetPitch restarts them at 3.
            Assert.Null(descending.GetNextClip());
            Assert.Equal(new[] { 3f, 2f, 1f, 3f }, Enumerable.Range(0, 4).Select(_ => descending.GetNextPitch()));
            descending.ResetPitch();
            Assert.Equal(3f, descending.GetNextPitch());

            var random = Sound("Random", "Random", 3, 1, 2, 3);
            var clips = Enumerable.Range(0, 50).Select(_ => random.GetNextClip().name).ToArray();
            var pitches = Enumerable.Range(0, 50).Select(_ => random.GetNextPitch()).ToArray();
            // Random order must never repeat the previous pick in any of the 49 consecutive pairs,
            // yet all three clips must appear within 50 picks.
            Assert.All(clips.Zip(clips.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));
            Assert.All(pitches.Zip(pitches.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));
            Assert.Equal(3, clips.Distinct().Count());
            // With an empty pitch list, the pitch is 1.
            Assert.Equal(1f, Sound("Ordered", "Random", 1).GetNextPitch());
        }

        [Fact]
        public void TheSoundPlayerPlaysATypesNextClipOrNothing()
        {
            Host.Clear();
            var source = new GameObject("Audio").AddComponent<AudioSource>();
            var player = Make<SoundPlayer>(("audioSource", source), ("sounds", new[]
            {
                Sound("Ordered", "Descending", 2, 0.5f, 1.5f).Set("type", SoundData.SoundTypeEnum.Flying).Set("volume", 0.3f),
                Sound("Ordered", "Ascending", 0, 1f).Set("type", SoundData.SoundTypeEnum.LavaCrash)
            }));

            player.PlaySound(SoundData.SoundTypeEnum.Flying);
            player.PlayPitchedSound(SoundData.SoundTypeEnum.Flying, 2f);
            player.PlaySound(SoundData.SoundTypeEnum.LavaCrash);
            // PlayerDeath has no SoundData and LavaCrash has no clips, so neither call adds
            // anything to the played list.
            player.PlaySound(SoundData.SoundTypeEnum.PlayerDeath);

            // Flying's clips go 0 then 1 at volume 0.3; the first play takes the descending pitch
            // 1.5, and the second takes 2 from PlayPitchedSound.
            Assert.Equal(new[] { ("0", 0.3f, 1.5f), ("1", 0.3f, 2f) },
                source.played.Select(p => (p.clip.name, p.volume, p.pitch)));
        }

        [Fact]
        public void MinMaxRangesKeepMinAtOrBelowMax()
        {
            var range = new H.Games.BBQCoaster.Scripts.Utilities.MinMax.MinMaxInt();
            range.Max = 5;
            // Min set above Max is clamped to Max (8 becomes 5), and the later Max below Min is
            // clamped to Min (2 becomes 5), so the range collapses to 5 to 5 and GetRandom must
            // return 5.
            range.Min = 8;
            Assert.Equal(5, range.Min);
            range.Max = 2;
            Assert.Equal(5, range.Max);
            Assert.True(range.IsInRange(5) && !range.IsLower(5) && !range.IsHigher(5));
            Assert.True(range.IsLower(4) && range.IsHigher(6));
            Assert.Equal(5, range.GetRandom());

            var floats = new H.Games.BBQCoaster.Scripts.Utilities.MinMax.MinMaxFloat();
            floats.Max = 2;
            // Max is set first so that Min = 1 is never above the current Max and is not clamped.
            floats.Min = 1;
            Assert.All(Enumerable.Range(0, 20), _ => Assert.InRange(floats.GetRandom(), 1, 2));
        }

        [Fact]
        public void ThemeGroupsGiveOneOfTheirValuesOrMinusOneWhenEmpty()
        {
            var config = ScriptableObject.CreateInstance<BackgroundThemeControllerConfig>();
            config.AllowedIndices = new[] { new IntGroup { Values = new int[0] }, new IntGroup { Values = new[] { 4, 7 } } };

            // Group 0 has no values and gives -1; group 1 must always give 4 or 7.
            Assert.Equal(-1, config.GetRandom(0));
            Assert.All(Enumerable.Range(0, 20), _ => Assert.Contains(config.GetRandom(1), new[] { 4, 7 }));
        }

        [Fact]
        public void TheConfigsWindowCutsJsonIntoChunksAtTheFirstLineBreakPastTheLimitOrAtTheLimit()
        {
            var (window, buttons, _, _) = UiScene.Build();
            var longLine = Wiring.Asset<TextConfig>("Long");
            longLine.Text = new string('a', 25000);
            var exact = Wiring.Asset<TextConfig>("Exact");
            exact.Text = "";
            // Unescaped b characters add exactly their count, so the pretty JSON comes out at
            // 10001 characters whatever the empty-text JSON's length L is, since it is L plus
            // (10001 − L).
            exact.Text = new string('b', 10001 - JsonUtility.ToJson(exact, true).Length);

            window.Show();
            window.PopulateConfigs(new AbstractConfig[] { longLine, exact });

            var texts = buttons.GetComponentsInChildren<CalsaLio.Development.Implementation.ConfigTabs.ConfigButton>()
                .Select(b => b.Texts.Select(t => t.text).ToArray()).ToArray();
            var json = JsonUtility.ToJson(longLine, true);
            // The 25000-character line has no break before the 10000 limit, so the first chunk
            // runs on to the line break before the closing brace, at index length − 2, leaving a
            // 2-character chunk of that break and the brace.
            Assert.Equal(new[] { json.Length - 2, 2 }, texts[0].Select(t => t.Length));
            Assert.Equal(json, string.Concat(texts[0]));
            // Here the last break sits at index 9999, before the limit, and none comes after it,
            // so the cut falls at the limit itself: 10000 characters, then the closing brace.
            Assert.Equal(new[] { 10000, 1 }, texts[1].Select(t => t.Length));
            Assert.Equal(JsonUtility.ToJson(exact, true), string.Concat(texts[1]));
        }
    }
}
