/*
 * Checks player rules through scenes built by Helpers. Each test hooks counters onto controller
 * events, advances frames or calls the landing handlers directly, then asserts on health, score,
 * event counts, animator state and pooled objects. Lambdas that keep only positive scores hold the
 * last nonzero value, so a later zero update does not overwrite it.
 */
using System.Linq;
using BBQCoaster.Example;
using CalsaLio.API;
using H.Games.BBQCoaster.Scripts.Gameplay.Player;
using UnityEngine;
using Xunit;
using static BBQCoaster.Tests.Helpers;

namespace BBQCoaster.Tests
{
    public class PlayerRulesTests
    {
        /// <summary>
        /// The expected values define the rounding, not a plain subtraction. With max 5 and step 1,
        /// damage 2.5 leaves 3, a further 1 still leaves 3, and 2.2 more leaves 1. Then 1.5 reaches
        /// 0 and raises the death event exactly once.
        /// </summary>
        [Fact]
        public void DamageIsRoundedDownToWholeStepsAndDeathIsReportedOnce()
        {
            Host.Clear();
            var health = Make<PlayerHealthController>(("maxHealth", 5f), ("healthStep", 1f));
            var died = 0;
            health.OnPlayerDied += () => died++;

            health.Damage(2.5f);
            Assert.Equal(3, health.Health);
            health.Damage(1f);
            Assert.Equal(3, health.Health);
            health.Damage(2.2f);
            Assert.Equal(1, health.Health);
            Assert.Equal(0, died);

            health.Damage(1.5f);
            Assert.Equal(0, health.Health);
            Assert.Equal(1, died);
            Assert.True(health.IsDead());
            // Neither Kill nor further damage after death may raise OnPlayerDied again.
            health.Kill();
            health.Damage(5f);
            Assert.Equal(1, died);

            // Reset re-arms the death event. Of the two kills only the first counts, taking the
            // shared total to 2.
            health.Reset();
            health.Kill();
            health.Kill();
            Assert.Equal(2, died);

            // Death by damage that leaves part of a step: a later crash or kill reports nothing.
            var stepped = Make<PlayerHealthController>(("maxHealth", 5f), ("healthStep", 2f));
            stepped.OnPlayerDied += () => died++;
            // With step 2, damage 4.5 from a maximum of 5 leaves 1.
            stepped.Damage(4.5f);
            Assert.Equal(1, stepped.Health);
            stepped.Damage(3f);
            stepped.Kill();
            // The shared counter moving from 2 to 3 means Damage(3) counted as the death and the
            // following Kill added none. Health still reads 1 afterwards.
            Assert.Equal(3, died);
            Assert.Equal(1, stepped.Health);
        }

        /// <summary>
        /// Time in the air and the landing values decide the kind. After 60 frames, angle 5 at
        /// speed 10 is perfect. After only 10 frames the same values are simple, and the crash
        /// value stays 0.
        /// </summary>
        [Fact]
        public void LandingsArePerfectSimpleOrCrashes()
        {
            var game = Helpers.Game();
            var perfect = 0;
            var simple = 0;
            var crash = 0f;
            game.Landing.OnPerfectLanded += () => perfect++;
            game.Landing.OnSimpleLanded += () => simple++;
            game.Landing.OnCrashed += damage => crash = damage;

            game.Player.OnJumped();
            game.Frames(60);
            game.Player.OnLanded(5, 10);
            Assert.Equal((1, 0), (perfect, simple));

            game.Player.OnJumped();
            game.Frames(10);
            game.Player.OnLanded(5, 10);
            Assert.Equal((1, 1, 0f), (perfect, simple, crash));

            game.Player.OnJumped();
            game.Frames(60);
            // Angle 80 at speed 15 is a crash that still raises OnSimpleLanded, hence the (1, 2)
            // counts. Its damage is the product of the two config curves read at that angle and
            // speed, and it lowers health.
            game.Player.OnLanded(80, 15);
            Assert.Equal((1, 2), (perfect, simple));
            Near(game.CustomConfig.CrashAngleToDamage.GetValue(80) * game.CustomConfig.CrashVelocityToDamage.GetValue(15), crash);
            Assert.True(game.Health.Health < game.Health.MaxHealth);
        }

        /// <summary>
        /// Puts the lead into a scoring flight: Helpers.Fly with 30, then a lift of 20 units and 60
        /// frames before the caller triggers a landing.
        /// </summary>
        private static void Fly(GameScene game)
        {
            Helpers.Fly(game, 30);
            game.Lead.position += new Vector2(0, 20);
            game.Frames(60);
        }

        [Fact]
        public void ASimpleLandingBanksTheFlightAsItIsAndDeathCancelsIt()
        {
            var game = Helpers.Game();
            var shown = 0;
            // Here the tracked value is the flight score. After a simple landing the total must
            // equal the last positive value exactly.
            game.FlightScore.OnScoreUpdated += score => shown = score > 0 ? score : shown;
            Fly(game);
            game.Player.OnLanded(30, 1);
            Assert.Equal(shown, game.Score.Score);

            var canceled = 0;
            game.FlightScore.OnScoreCanceled += () => canceled++;
            // Air, Ground, Air starts a fresh flight. Hitting lava during it must cancel that
            // flight's score once, and the later landing must bank nothing, leaving the total at
            // banked.
            game.Air();
            game.Ground();
            game.Air();
            game.Frames(60);
            var banked = game.Score.Score;
            game.HitLava();
            game.Frames(60);
            game.Player.OnLanded(30, 1);

            Assert.Equal(1, canceled);
            Assert.Equal(banked, game.Score.Score);
        }

        [Fact]
        public void LoopPointsAreBankedOnceTheLeadIsUprightAgain()
        {
            var game = Helpers.Game();
            var scored = 0;
            game.LoopedScore.OnSimpleScored += score => scored = score;
            var pending = 0;
            game.LoopedScore.OnScoreUpdated += score => pending = score > 0 ? score : pending;
            // Starting at (1, -1) and moving right at 5 takes the lead through a loop. After 30
            // frames the view is upside down and points are pending but not yet banked.
            game.Lead.position = new Vector2(1, -1);
            game.Lead.velocity = new Vector2(5, 0);

            game.Frames(30);
            Assert.True(game.View.IsUpSideDown());
            Assert.True(pending > 0);
            Assert.Equal(0, game.Score.Score);

            // Lifting the lead 20 units turns it upright. Within 2 frames the pending value is
            // scored, added to the total, and the LoopScored sound plays.
            game.Lead.position += new Vector2(0, 20);
            game.Frames(2);
            Assert.Equal(pending, scored);
            Assert.Equal(pending, game.Score.Score);
            Assert.Contains("LoopScored", game.NewSounds());
        }

        [Fact]
        public void TheBestScoreAlertIsRaisedOnceAndNotOnAFirstRun()
        {
            var game = GameScene.Build();
            // The best score is set to 50 before any frame runs. Reaching 50 raises nothing, 51
            // raises the alert, and 61 does not raise it again.
            HApi.Gameplay.BestScore = 50;
            game.Frames(10);
            var alerts = 0;
            game.Score.OnHighScoreReached += () => alerts++;

            game.Score.IncreaseScore(50);
            Assert.Equal(0, alerts);
            game.Score.IncreaseScore(1);
            game.Score.IncreaseScore(10);
            Assert.Equal(1, alerts);
            // The Show trigger reaches the highscore animator only after frames pass, so 40 are
            // run before checking.
            game.Frames(40);
            Assert.Contains("Show", game.HighscoreAnimator.triggers);

            // A scene from Helpers.Game raises no alert even at 100, keeping the shared count at
            // 1.
            var first = Helpers.Game();
            first.Score.OnHighScoreReached += () => alerts++;
            first.Score.IncreaseScore(100);
            Assert.Equal(1, alerts);
        }

        [Fact]
        public void AFollowerThatPassesTheLeadDamagesThePlayer()
        {
            var game = Helpers.Game();
            var follower = game.Trolleys[1];

            // At speed 0.3, a follower placed 1 unit ahead of the lead causes no damage in one
            // frame. At speed 10 the same placement costs health without killing.
            game.Lead.velocity = new Vector2(0.3f, 0);
            follower.position = game.Lead.position + new Vector2(1, 0);
            game.Frames(1);
            Assert.Equal(game.Health.MaxHealth, game.Health.Health);

            game.Lead.velocity = new Vector2(10, 0);
            follower.position = game.Lead.position + new Vector2(1, 0);
            game.Frames(1);
            Assert.True(game.Health.Health < game.Health.MaxHealth);
            Assert.True(game.Health.Health > 0);
        }

        [Fact]
        public void FollowersSteerTowardTheBodyAhead()
        {
            var game = Helpers.Game();
            var follower = game.Trolleys[1];
            // After one frame, a follower moving straight up at 5 behind a lead moving right at 10
            // gains forward speed and loses upward speed.
            game.Lead.velocity = new Vector2(10, 0);
            follower.velocity = new Vector2(0, 5);

            game.Frames(1);

            Assert.True(follower.velocity.x > 0);
            Assert.True(follower.velocity.y < 5);
        }

        [Fact]
        public void InTheAirHoldingDivesAndSpeedIsClampedAndBackwardMotionSlowed()
        {
            var game = Helpers.Game();
            var dives = 0;
            game.Movement.OnFlyDownForceApplied += () => dives++;
            game.Lead.velocity = new Vector2(10, 0);
            // Holding in the air applies the dive force and turns the velocity downward, while its
            // magnitude stays near 10.
            game.Hold(true);
            game.Frames(5);
            Assert.True(dives > 0);
            Assert.True(game.Lead.velocity.y < 0);
            Near(10, game.Lead.velocity.magnitude);
            game.Hold(false);
            game.Frames(1);

            // A speed of 100 is cut to maxMoveVelocity within a single frame.
            game.Lead.velocity = new Vector2(100, 0);
            game.Frames(1);
            Near(game.Movement.Get<float>("maxMoveVelocity"), game.Lead.velocity.magnitude);

            // Backward motion at 10 is slowed within two frames but not reversed.
            game.Lead.velocity = new Vector2(-10, 0);
            game.Frames(2);
            Assert.InRange(game.Lead.velocity.x, -9.99f, 0);
        }

        [Fact]
        public void TheWarningWaitsForDangerToLastItsMinimumTimeInARow()
        {
            var game = Helpers.Game();
            var animator = game.Warning.GetComponent<Animator>();
            var track = game.Lead.position;

            // Position (-100, 0.5) counts as danger. One frame back on the track breaks the
            // streak, so the next 20 frames are not enough. 40 frames in a row set inDanger, and
            // 40 frames back on the track clear it.
            game.Lead.position = new Vector2(-100, 0.5f);
            game.Frames(20);
            game.Lead.position = track;
            game.Frames(1);
            game.Lead.position = new Vector2(-100, 0.5f);
            game.Frames(20);
            Assert.False(animator.GetBool("inDanger"));

            game.Frames(20);
            Assert.True(animator.GetBool("inDanger"));
            game.Lead.position = track;
            game.Frames(40);
            Assert.False(animator.GetBool("inDanger"));
        }

        [Fact]
        public void AlwaysContinueToggledByItsClickSkipsTheLoss()
        {
            var game = Helpers.Game();
            game.ClickAlwaysContinue();
            Assert.True(game.Customizing.AlwaysContinue);

            // With AlwaysContinue on, lava plus 70 frames neither loses the game nor shows the
            // overlay, and health is back at maximum. A second click turns the option off.
            game.HitLava();
            game.Frames(70);

            Assert.False(HApi.Gameplay.Lost);
            Assert.False(game.GameOverOverlay.activeSelf);
            Assert.Equal(game.Health.MaxHealth, game.Health.Health);
            game.ClickAlwaysContinue();
            Assert.False(game.Customizing.AlwaysContinue);
        }

        [Fact]
        public void TheDeadBodyIsRemovedOnceStillAndTheLavaSplashIsColouredByScore()
        {
            var game = Helpers.Game();
            game.Score.IncreaseScore(250);
            game.Lead.velocity = new Vector2(5, 0);
            game.HitLava();
            // The body is kept while it moves at 5, even 40 frames after hitting lava. Once its
            // velocity is zero, every trolley is deactivated within 40 frames.
            game.Frames(40);
            Assert.True(game.Lead.gameObject.activeSelf);

            game.Lead.velocity = Vector2.zero;
            game.Frames(40);
            Assert.All(game.Trolleys, t => Assert.False(t.gameObject.activeSelf));

            // The splash is the only ColorSwitcher with a ParticleSystem. At a score of 250 its
            // start colour is the second entry of its colors array.
            var splash = Object.FindObjectsOfType<H.Games.BBQCoaster.Scripts.Output.Colors.ColorSwitcher>()
                .Single(c => c.GetComponent<ParticleSystem>() != null);
            var particles = splash.GetComponent<ParticleSystem>();
            Assert.True(particles.isPlaying);
            Assert.Equal(splash.Get<Color[]>("colors")[1], particles.startColor);
        }

        [Fact]
        public void CoinsComeFromARingAndThoseBehindAreHidden()
        {
            var game = Helpers.Game();
            var first = game.Coins.GetNext();
            // Taking the first coin and then poolSize - 1 more walks the whole ring, so the next
            // call returns the first coin again. The others are moved to x 50.
            for (var i = 1; i < game.Coins.Get<int>("poolSize"); i++)
                game.Coins.GetNext().transform.position = new Vector3(50, 0);
            first.transform.position = new Vector3(10, 0);
            Assert.Same(first, game.Coins.GetNext());

            // Resetting to x 20 disables only the coins behind that point. The first coin at x 10
            // is disabled, and those at x 50 stay enabled.
            game.Coins.ResetToPosition(new Vector3(20, 0));
            Assert.False(first.enabled);
            Assert.Equal(game.Coins.Get<int>("poolSize") - 1,
                game.Coins.GetComponentsInChildren<H.Games.BBQCoaster.Scripts.Gameplay.Currencies.SoftCurrencyController>().Count(c => c.enabled));
        }
    }
}
