using System.Collections.Generic;
using System.Linq;
using CalsaLio.API;
using H.Games.BBQCoaster.Scripts.Extensions;
using H.Games.BBQCoaster.Scripts.Gameplay.Currencies;
using H.Games.BBQCoaster.Scripts.Maths;
using H.Games.BBQCoaster.Scripts.Output;
using H.Games.BBQCoaster.Scripts.Output.Colors;
using H.Games.BBQCoaster.Scripts.Paths;
using UnityEngine;
using Xunit;
using static BBQCoaster.Tests.Helpers;

namespace BBQCoaster.Tests
{
    /// <summary>One test a job of the game, in the example's game scene, driven by the host's events.</summary>
    public class GameJobTests
    {
        private static Vector3 StartOfLead(BBQCoaster.Example.GameScene game) =>
            game.Path.FirstPart.FirstSegment.RealPosition + game.Continue.Get<Vector3>("startOffset") +
            game.Continue.FollowTrolleySpacing1;

        [Fact]
        public void StartPlacesTheTrolleysAtTheTrackStartWithSpringsAtRest()
        {
            var game = Game();
            var lead = StartOfLead(game);
            var spacing1 = game.Continue.FollowTrolleySpacing1;
            var spacing2 = game.Continue.FollowTrolleySpacing2;

            Assert.False(game.GameOverOverlay.activeSelf);
            Assert.Equal(game.TimeScale.CurrentTimeScale, Time.timeScale);
            Near(lead, game.Lead.position);
            Near(lead - spacing1, game.Trolleys[1].position);
            Near(lead - spacing1 - spacing2, game.Trolleys[2].position);
            Assert.All(game.Trolleys.Skip(1), t => Assert.True(t.GetComponent<Joint2D>().enabled));
            Near(spacing1.magnitude, game.Trolleys[1].GetComponent<SpringJoint2D>().distance);
            Near(spacing2.magnitude, game.Trolleys[2].GetComponent<SpringJoint2D>().distance);
        }

        [Fact]
        public void TrackGrowsAheadOfTheLeadAndIsRemovedBehindIt()
        {
            var game = Game();
            game.Frames(120);
            var visible = game.Path.Get<float>("visibleOffset");
            var parts = game.Path.Get<List<Part>>("parts");
            var firstStart = parts[0].Start.x;
            Assert.True(parts.Last().Start.x - game.Lead.position.x >= visible);

            for (var i = 0; i < 2; i++)
            {
                game.Lead.position += new Vector2(150, 0);
                game.Frames(600);
            }

            parts = game.Path.Get<List<Part>>("parts");
            for (var i = 1; i < parts.Count; i++)
                Near(parts[i - 1].End, parts[i].Start);
            Assert.True(parts[0].Start.x > firstStart);
            Assert.True(parts[0].End.x >= game.Lead.position.x - visible);
            Assert.True(parts.Last().Start.x - game.Lead.position.x >= visible);
            Assert.Equal(parts.Sum(p => p.Segments.Length), game.PathSegments().Length);
            // Loops' activators and deactivators go back to their factories with their parts.
            var activators = game.Root.GetComponentsInChildren<ActivatorFactory>()[0];
            var deactivators = game.Root.GetComponentsInChildren<DeactivatorFactory>()[0];
            Assert.Equal(game.Root.GetComponentsInChildren<Activator>(true).Length,
                parts.Sum(p => p.Activators.Length) + activators.Get<List<Activator>>("pool").Count);
            Assert.Equal(game.Root.GetComponentsInChildren<Deactivator>(true).Length,
                parts.Sum(p => p.Deactivators.Length) + deactivators.Get<List<Deactivator>>("pool").Count);
        }

        [Fact]
        public void HoldingOnTheGroundPushesAlongTheTrackAndTheViewFacesTheMotion()
        {
            var game = Game();
            game.Ground();
            game.Hold(true);
            game.Frames(30);

            var velocity = game.Lead.velocity;
            Assert.True(velocity.x > 1);
            var facing = game.View.transform.rotation.eulerAngles.z;
            var expected = Vector2.SignedAngle(Vector2.right, velocity);
            Near(0, ((facing - expected) % 360 + 540) % 360 - 180, 0.01f);

            game.Hold(false);
            game.Frames(30);
            Near(velocity.magnitude, game.Lead.velocity.magnitude, 1f);
        }

        [Fact]
        public void ACrashLandingDamagesAndBreaksOffTrolleysAtTheirNumbers()
        {
            var game = Game();
            var jumped = 0;
            game.Player.OnJumped += () => jumped++;
            var velocity = Fly(game, 30);
            Assert.Equal(1, jumped);
            Assert.True(game.Player.IsFlying);
            var crash = 0f;
            game.Landing.OnCrashed += damage => crash = damage;
            game.Frames(10);

            var normal = velocity.normalized.GetRotated(70).GetRotated(90);
            game.Land(normal.x, normal.y);

            Assert.True(crash > 0);
            Assert.True(game.Health.Health < game.Health.MaxHealth && game.Health.Health > 0);
            Assert.False(game.Player.IsFlying);
            Color Paint(int trolley) => game.Trolleys[trolley].GetComponentsInChildren<SpriteRenderer>()[0].color;
            Assert.Equal(Color.black, Paint(2));
            Assert.Equal(game.Health.Health <= 1, Paint(1) == Color.black);
            Assert.NotEqual(Color.black, Paint(0));
        }

        [Fact]
        public void FlightPointsAreBankedOnLandingAndDoubledOnAPerfectOne()
        {
            var game = Game();
            var shown = 0;
            var perfects = new List<int>();
            game.FlightScore.OnScoreUpdated += score => shown = score > 0 ? score : shown;
            game.FlightScore.OnPerfectScored += (score, times) => perfects.Add(times);
            var velocity = Fly(game, 30);
            game.Lead.position += new Vector2(0, 20);
            game.Frames(60);
            Assert.True(shown > 0);
            Assert.Equal(0, game.Score.Score);

            var normal = velocity.normalized.GetRotated(90);
            game.Land(normal.x, normal.y);
            var first = shown;
            // A new flight that starts while the perfect points still count up keeps its own points.
            game.Frames(5);
            game.Ground();
            game.Air();
            game.Frames(60);

            Assert.Equal(new[] { 2 }, perfects);
            Assert.InRange(game.Score.Score, 2 * first - 1, 2 * first + 1);
            Assert.Equal(game.Score.Score, HApi.Gameplay.CurrentScore);
            Assert.True(shown >= first);
            var banked = game.Score.Score;
            normal = velocity.normalized.GetRotated(16).GetRotated(90);
            game.Land(normal.x, normal.y);
            Assert.Equal(banked + shown, game.Score.Score);
        }

        [Fact]
        public void CoinGroupsArePlacedOnPartsAndCollectedIntoTheWallet()
        {
            var game = Game();
            game.Frames(60);
            var shown = game.Coins.GetComponentsInChildren<SoftCurrencyController>().Where(c => c.enabled).ToArray();
            var parts = game.Path.Get<List<Part>>("parts");
            var preset = game.Parts.hills[0].Get<H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Currency.Currency.SoftCurrencyConfig>("softCurrency").Presets[0].Positions;
            Assert.NotEmpty(shown);
            Assert.All(shown, coin => Assert.Contains(parts, part =>
                preset.Any(p => ((part.Start + part.End) / 2 + p - coin.transform.position).magnitude < 1e-3f)));

            Assert.True(game.CollectCoin());

            Assert.Equal(1, HApi.Economy.SoftCurrency);
            Assert.Equal(shown.Length - 1, shown.Count(c => c.enabled));
            Assert.Contains("CollectSoftCurrency", game.NewSounds());
        }

        [Fact]
        public void PassingThroughAnObstacleCentreScoresItsBonusOnceAndBurnsIt()
        {
            var game = Game();
            game.Frames(60);
            var obstacle = game.Path.GetObstaclesList()[0];
            var center = obstacle.Get<Vector3>("obstacleCenter");

            game.Lead.position = center;
            game.Frames(5);

            var bonus = obstacle.GetObstacleBonusScore();
            Assert.Equal(bonus, game.Score.Score);
            Assert.True(obstacle.IsObstacleUsed());
            Assert.All(obstacle.Segments, s => Assert.False(s.gameObject.activeSelf));
            var burning = game.BurningObstacles.GetComponentsInChildren<ParticleSystem>();
            Assert.Single(burning);
            Assert.True(burning[0].isPlaying);
            Near(center, burning[0].transform.position);
            Assert.Equal("+" + bonus, game.PerfectText.text);
            Assert.Contains("ObstacleBonus", game.NewSounds());
        }

        [Fact]
        public void TheLavaKillsAndTheLossIsToldAfterTheOverlaysDelay()
        {
            var game = Game();
            game.HitLava();

            Assert.Equal(0, game.Health.Health);
            Assert.True(game.GameOverOverlay.activeSelf);
            game.Frames(30);
            Assert.False(HApi.Gameplay.Lost);
            game.Frames(40);
            Assert.True(HApi.Gameplay.Lost);
            Assert.False(game.GameOverOverlay.activeSelf);
        }

        [Fact]
        public void ThePlatformsContinueRebuildsTheTrackAndPlacesTheTrolleysAgain()
        {
            var game = Game();
            Fly(game, 60);
            game.Score.IncreaseScore(400);
            game.HitLava();
            game.Frames(70);
            Vector3 deathPlace = game.Lead.position;

            game.PlatformContinue();
            game.Frames(10);

            var parts = game.Path.Get<List<Part>>("parts");
            Assert.Equal(game.Health.MaxHealth, game.Health.Health);
            Near(parts[1].Start, parts[0].End);
            Assert.InRange(deathPlace.x, parts[1].Start.x, parts[1].End.x);
            Near(StartOfLead(game), game.Lead.position);
            Assert.All(game.Trolleys, t => Assert.True(t.gameObject.activeSelf));
            Assert.Equal((long)(400 * game.CustomConfig.TimeScaleContinueRatio), game.TimeScale.Get<long>("baseScore"));
            Assert.Equal(game.TimeScale.CurrentTimeScale, Time.timeScale);
            Assert.All(game.Coins.GetComponentsInChildren<SoftCurrencyController>().Where(c => c.enabled),
                c => Assert.True(c.transform.position.x >= deathPlace.x));
        }

        [Fact]
        public void ThePlatformsPauseFreezesTimeUntilItResumes()
        {
            var game = Game();
            game.Ground();
            game.Hold(true);
            game.Frames(30);

            game.PlatformPause(true);
            var place = game.Lead.position;
            game.Frames(30);
            Assert.Equal(0, Time.timeScale);
            Near(place, game.Lead.position);

            game.PlatformPause(false);
            game.Frames(5);
            Assert.Equal(game.TimeScale.CurrentTimeScale, Time.timeScale);
            Assert.True(game.Lead.position.x > place.x);
        }

        [Fact]
        public void TheTimeScaleGrowsWithTheScoreAlongTheConfigsCurve()
        {
            var game = Game();
            game.Score.IncreaseScore(1000);

            Assert.True(Time.timeScale > 1);
            Assert.Equal(game.CustomConfig.TimeScale.GetValue(1000), Time.timeScale);
        }

        [Fact]
        public void TheEngineIsPitchedBySpeedAndTheFlightIsHeard()
        {
            var game = Game();
            game.NewSounds();
            Fly(game, 90);
            var engine = game.Audio.played.Where(p => p.clip.name == "TrolleyEngine").Select(p => p.pitch).ToArray();
            Assert.True(engine.Length >= 2);
            Assert.True(engine.Last() > engine.First());

            game.Frames(40);
            Assert.Contains("Flying", game.NewSounds());
        }

        [Fact]
        public void TheWarningSignShowsDangerOnceNoTrackLiesAheadForItsMinimumTime()
        {
            var game = Game();
            var animator = game.Warning.GetComponent<Animator>();
            game.Lead.position = new Vector2(-100, 0.5f);

            game.Frames(20);
            Assert.False(animator.GetBool("inDanger"));
            game.Frames(20);
            Assert.True(animator.GetBool("inDanger"));
            Assert.Contains("WarningSign", game.NewSounds());
        }

        [Fact]
        public void TheCameraZoomsOutWithSpeedAndItsTargetLeads()
        {
            var game = Game();
            var ratio = game.VirtualCamera.GetComponent<H.Games.BBQCoaster.Scripts.Cameras.CameraDistanceController>()
                .Get<ScreenRatioController>("ratioController");
            var smallest = ratio.CalculateOrtographicSize(5);
            Near(smallest, game.VirtualCamera.m_Lens.OrthographicSize);

            game.Ground();
            game.Hold(true);
            game.Frames(60);

            Assert.True(game.VirtualCamera.m_Lens.OrthographicSize > smallest);
            Assert.True(game.FakeTarget.transform.position.x > game.Lead.position.x + 2);
        }

        [Fact]
        public void SceneryFollowsTheLead()
        {
            var game = Game();
            var sun = game.Sun.transform.position;
            var shadow = game.Root.GetComponentsInChildren<H.Games.BBQCoaster.Scripts.Gameplay.Common.RigidFollower>()[0];
            var mountains = game.Root.GetComponentsInChildren<H.Games.BBQCoaster.Scripts.Gameplay.Common.HorizontalFollower>()[0];
            var clouds = game.Follower.transform.position;

            game.Lead.position += new Vector2(100, 0);
            game.Frames(30);

            Near(game.Lead.position, shadow.GetComponent<Rigidbody2D>().position);
            Assert.InRange(mountains.transform.position.x, game.Lead.position.x - 45, game.Lead.position.x + 45);
            Assert.True(game.Follower.transform.position.x > clouds.x);
            Assert.True(game.Sun.transform.position.x > sun.x);
            var view = game.Trolleys[1].GetComponentsInChildren<H.Games.BBQCoaster.Scripts.Gameplay.Player.RotationFollower>()[0];
            var heading = game.Lead.transform.position - view.transform.position;
            Near(Mathf.Atan2(heading.y, heading.x) * Mathf.Rad2Deg, view.transform.rotation.eulerAngles.z, 0.01f);
        }

        [Fact]
        public void BackgroundThemesAreSwappedByScoreWhileOutOfSight()
        {
            var game = Game();
            Assert.All(game.ThemeItems[0].GameObjects, item => Assert.True(item.activeSelf));
            Assert.All(game.ThemeItems[1].GameObjects, item => Assert.False(item.activeSelf));
            var near = game.ThemeItems[1].GameObjects[1];
            game.Lead.position = new Vector2(near.transform.position.x, 0);

            game.Score.IncreaseScore(game.Themes.Get<int>("themeScoreInterval"));
            game.Frames(1);

            Assert.True(game.ThemeItems[1].GameObjects[0].activeSelf);
            Assert.False(game.ThemeItems[0].GameObjects[0].activeSelf);
            Assert.False(near.activeSelf);
            Assert.True(game.ThemeItems[0].GameObjects[1].activeSelf);

            game.Lead.position = new Vector2(-100, 0);
            game.Frames(40);
            Assert.True(near.activeSelf);
        }

        [Fact]
        public void CrashEffectsAndTheHealthBarFollowACrash()
        {
            var game = Game();
            var velocity = Fly(game, 30);
            game.Frames(10);
            var normal = velocity.normalized.GetRotated(70).GetRotated(90);
            game.Land(normal.x, normal.y);

            Near(game.Health.Health / game.Health.MaxHealth, game.HealthBar.GetComponent<UnityEngine.UI.Image>().fillAmount);
            var flash = game.Root.GetComponentsInChildren<H.Games.BBQCoaster.Scripts.Gameplay.Common.Showable>()
                .First(s => s.name == "CrashFlash");
            Assert.Contains("Show", flash.GetComponent<Animator>().triggers);
            var particles = Object.FindObjectsOfType<ParticleSystem>().Where(p => p.transform.parent?.name == "CrashParticles(Clone)");
            Near(game.Lead.transform.position, Assert.Single(particles).transform.position);
        }

        [Fact]
        public void PerfectLandingEffectsShowAtTheLead()
        {
            var game = Game();
            var velocity = Fly(game, 30);
            game.Lead.position += new Vector2(0, 20);
            game.Frames(60);
            var normal = velocity.normalized.GetRotated(90);
            var landing = game.Lead.transform.position;
            game.Land(normal.x, normal.y);
            game.Frames(30);

            var showables = game.Root.GetComponentsInChildren<H.Games.BBQCoaster.Scripts.Gameplay.Common.Showable>();
            var circle = showables.First(s => s.name == "Circle");
            Assert.Contains("Show", circle.GetComponent<Animator>().triggers);
            Near(landing, circle.transform.parent.position);
            Assert.Contains("Show", showables.First(s => s.name == "Flash").GetComponent<Animator>().triggers);
            Assert.Contains("PerfectLanding", game.NewSounds());
        }
    }
}
