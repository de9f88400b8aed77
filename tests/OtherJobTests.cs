using System.Linq;
using BBQCoaster.Example;
using CalsaLio.Config;
using CalsaLio.Development.Implementation.ConfigTabs;
using DeviseDisplay;
using H.Games.BBQCoaster.Scripts.Configs;
using H.Games.BBQCoaster.Scripts.Extensions;
using H.Games.BBQCoaster.Scripts.Gameplay.Player;
using H.Games.BBQCoaster.Scripts.Output.Colors;
using H.Games.BBQCoaster.Scripts.Utilities;
using RoboRyanTron.Unite2017.Variables;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static BBQCoaster.Tests.Helpers;

namespace BBQCoaster.Tests
{
    public class OtherJobTests
    {
        [Fact]
        public void TheConfigsWindowListsEachConfigWithItsJsonAndTheLastFetch()
        {
            var (window, buttons, lastFetch, _) = UiScene.Build();
            var config = Wiring.Asset<BBQCoasterCustomConfig>("Custom").Set("NumOfContinueTrolleys", 2);
            window.Show();
            window.PopulateConfigs(new AbstractConfig[] { config, config });
            window.PopulateConfigs(new AbstractConfig[] { config });
            window.SetLastFetch("noon");

            var button = Assert.Single(buttons.GetComponentsInChildren<ConfigButton>());
            Assert.Equal(config.ConfigID, button.GetComponentsInChildren<Text>()[0].text);
            Assert.Equal(JsonUtility.ToJson(config, true), string.Concat(button.Texts.Select(t => t.text)));
            Assert.Contains("\"NumOfContinueTrolleys\": 2", button.Texts[0].text);
            Assert.Equal("Last fetch: noon", lastFetch.text);
        }

        [Fact]
        public void TheLettersButtonShowsItsLabelOrItsTimerNeverBoth()
        {
            var (_, _, _, letters) = UiScene.Build();
            var label = letters.GetComponentsInChildren<Text>()[0];
            letters.SetText("ABC");

            letters.EnableCollectedInfo(false);
            Assert.Equal(("ABC", false, true), (label.text, label.gameObject.activeSelf, letters.WordTimer.gameObject.activeSelf));
            letters.EnableCollectedInfo(true);
            Assert.Equal((true, false), (label.gameObject.activeSelf, letters.WordTimer.gameObject.activeSelf));
        }

        [Fact]
        public void TweensMoveRotateAndScaleOverTimeWithRelativeEndsAndYoyoLoops()
        {
            var (cubeA, cubeB, sequenced) = TweenScene.Build();
            var a = cubeA.position;
            var b = cubeB.position;
            var s = sequenced.position;

            Frames(61);
            Near(a + new Vector3(-2, 2), cubeA.position, 0.1f);
            Near(b + new Vector3(-2, 2), cubeB.position, 0.1f);
            Near(2, sequenced.position.y, 0.1f);
            Near(135, sequenced.rotation.eulerAngles.y, 2f);
            Frames(60);
            Near(a, cubeA.position, 0.1f);
            Near(0.2f, sequenced.localScale.y, 0.05f);
            Near(s.x + 4, sequenced.position.x, 0.1f);
            Frames(60);
            Near(a + new Vector3(-2, 2), cubeA.position, 0.1f);
            Near(s.x + 2, sequenced.position.x, 0.1f);
            Near(1, sequenced.localScale.y, 0.05f);
            Frames(330);
            Near(s, sequenced.position, 0.01f);
            Near(0, sequenced.rotation.eulerAngles.y, 0.01f);
        }

        [Fact]
        public void AStringVariableHoldsItsText()
        {
            var variable = ScriptableObject.CreateInstance<StringVariable>();
            Assert.Equal("", variable.Value);
            variable.Value = "text";
            Assert.Equal("text", variable.Value);
        }

        [Fact]
        public void TheScaleFactorIsTheDevicesDensity()
        {
            Screen.dpi = 480;
            Assert.Equal(3f, DeviceDisplay.ScaleFactor);
            Screen.dpi = 320;
        }

        [Fact]
        public void VectorsRotateCounterClockwiseLeavingTheCallersCopy()
        {
            var v = new Vector2(2, 0);
            Near(new Vector2(0, 2), v.GetRotated(90));
            Near(new Vector2(-2, 0), v.GetRotatedCopy(180));
            Assert.Equal(new Vector2(2, 0), v);
        }

        [Fact]
        public void LayersAndTagsNameTheProjectsOwn()
        {
            Assert.Equal(LayerMask.NameToLayer("Path"), LayersManager.Path);
            Assert.True(LayersManager.Path >= 8 && LayersManager.Destroyed >= 8 && LayersManager.Path != LayersManager.Destroyed);
            Assert.Equal(new[] { "Lava", "Path", "LeadTrolley", "FollowingTrolley" },
                new[] { TagsManager.Lava, TagsManager.Path, TagsManager.LeadTrolley, TagsManager.FollowingTrolley });
        }

        private class Single : RollercoasterSingleton<Single>
        {
        }

        [Fact]
        public void TheSingletonFindsItsOnlyInstanceInTheScene()
        {
            Host.Clear();
            Assert.Null(Single.GetInstance());
            var one = new GameObject("One").AddComponent<Single>();
            Assert.Same(one, Single.GetInstance());
            var two = new GameObject("Two").AddComponent<Single>();
            Assert.Same(one, Single.GetInstance());
            Host.Clear();
            var three = new GameObject("Three").AddComponent<Single>();
            new GameObject("Four").AddComponent<Single>();
            Assert.Same(three, Single.GetInstance());
        }

        [Fact]
        public void SparksTrackSpeedWhileAcceleratingAndTrackSegmentsTakeTheScoresColour()
        {
            var game = Helpers.Game();
            var sparks = game.Lead.GetComponentsInChildren<ParticleSystem>()[0];
            game.Ground();
            game.Hold(true);
            game.Frames(20);
            var slow = sparks.rateOverTime;
            game.Frames(20);
            Assert.True(sparks.rateOverTime > slow && slow > 0);
            game.Hold(false);
            game.Frames(1);
            Assert.Equal(0, sparks.rateOverTime);

            var tint = game.Segments.GetComponentsInChildren<SpriteColorSwitcher>()[0];
            var colors = tint.Get<Color[]>("colors");
            Assert.Equal(colors[0], tint.GetComponent<SpriteRenderer>().color);
            game.Score.IncreaseScore(tint.Get<int>("scoreInterval"));
            game.Frames(1);
            Assert.Equal(colors[1], tint.GetComponent<SpriteRenderer>().color);
        }

        [Fact]
        public void TheShakerShakesWithinItsStrengthThenRests()
        {
            var game = Helpers.Game();
            var strength = game.Shaker.Get<float>("strength");

            game.Shaker.Shake();
            var offset = game.Shaker.transform.localPosition;
            Assert.True(offset != Vector3.zero);
            Assert.InRange(offset.x, -strength / 2, strength / 2);
            game.Frames(60);
            Assert.Equal(Vector3.zero, game.Shaker.transform.localPosition);
        }

        [Fact]
        public void RepeatingHillsJumpAheadOfTheLeadOnContinue()
        {
            var game = Helpers.Game();
            var hills = game.BodyFollower.transform;
            var width = game.BodyFollower.Get<float>("width") * game.BodyFollower.Get<float>("widthRatio");
            game.Lead.velocity = new Vector2(10, 0);
            game.Frames(30);
            Assert.True(hills.position.x > 0);
            game.Lead.velocity = Vector2.zero;
            game.Lead.position = new Vector2(hills.position.x + 3 * width, 0);

            game.Continue.ForceUpdates();

            Assert.InRange(hills.position.x, game.Lead.position.x - 2 * width, game.Lead.position.x);
        }
    }
}
