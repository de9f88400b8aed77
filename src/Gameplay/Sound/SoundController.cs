/*
 * Turns gameplay events into sounds and runs two timed sound loops. OnEnable subscribes one
 * handler per event from the lavas, landing, health, score, currency, movement, loop-score,
 * obstacle and warning controllers, and OnDisable removes the same handlers. Awake builds the
 * waits and Start launches the loops. One loop plays the engine sound with a pitch scaled by
 * speed, gated by engineType. The other repeats the flying sound while the player is airborne.
 */
using H.Games.BBQCoaster.Scripts.Core;
using H.Games.BBQCoaster.Scripts.Gameplay.Currencies;
using H.Games.BBQCoaster.Scripts.Gameplay.Level;
using H.Games.BBQCoaster.Scripts.Gameplay.Player;
using H.Games.BBQCoaster.Scripts.Inputs;
using H.Games.BBQCoaster.Scripts.Maths;
using H.Games.BBQCoaster.Scripts.Output;
using System.Collections;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Sound
{
    public class SoundController : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Selects the condition CanPlay applies before each engine sound.
        /// </summary>
        private enum EngineTypeEnum
        {
            Always,
            OnGround,
            WhenAccelerating
        }

        [Header("Settings")]
        [SerializeField] private EngineTypeEnum engineType;
        /// <summary>
        /// Crash landings with a crash value at or below this play no sound.
        /// </summary>
        [SerializeField] private float minCrashSoundValue;
        /// <summary>
        /// Seconds between engine-loop iterations.
        /// </summary>
        [SerializeField] private float trolleyEngineFrequency;
        /// <summary>
        /// Extra seconds the flying loop waits after each flying sound.
        /// </summary>
        [SerializeField] private float flyingFrequency;
        /// <summary>
        /// Seconds the flying loop waits on every pass, whether or not the player is flying.
        /// </summary>
        [SerializeField] private float recheckFrequency;
        /// <summary>
        /// Below this speed the engine loop plays nothing, even when CanPlay allows it.
        /// </summary>
        [SerializeField] private float minTrolleyEngineVelocity = 0.1f;
        [SerializeField] private FloatRange trolleyEnginePitchRange;
        /// <summary>
        /// Speed span mapped onto trolleyEnginePitchRange: speeds at the low end give the low
        /// pitch, and speeds at the high end give the high pitch.
        /// </summary>
        [SerializeField] private FloatRange speedRange;

        [Header("Dependencies")]
        [SerializeField] private SoundPlayer soundPlayer;
        [SerializeField] private PlayerController playerController;
        [SerializeField] private PlayerHealthController playerHealthController;
        [SerializeField] private PlayerLandingController playerLandingController;
        [SerializeField] private PlayerMovementController playerMovementController;
        [SerializeField] private LoopedScoreController loopedScoreController;
        [SerializeField] private ObstacleCenterScoreController obstacleCenterScoreController;
        [SerializeField] private ScoreController scoreController;
        [SerializeField] private SoftCurrencyManager softCurrencyManager;
        [SerializeField] private Rigidbody2D playerBody;
        [SerializeField] private InputController inputController;
        [SerializeField] private WarningSign warningSign;
        [SerializeField] private Lava[] lavas;

        private WaitForSeconds trolleyEngineEnumerator;
        private WaitForSeconds flyingEnumerator;
        private WaitForSeconds recheckEnumerator;

        #endregion

        #region UnityMethods

        private void Awake()
        {
            trolleyEngineEnumerator = new WaitForSeconds(trolleyEngineFrequency);
            flyingEnumerator = new WaitForSeconds(flyingFrequency);
            recheckEnumerator = new WaitForSeconds(recheckFrequency);
        }

        private void Start()
        {
            StartCoroutine(UpdateTrolleyEngine());
            StartCoroutine(UpdateFlyingSound());
        }

        private void OnEnable()
        {
            // Subscribes to every Lava in the array with the same handler; the position argument
            // is ignored.
            foreach (var lava in lavas)
            {
                lava.OnTrolleyCrashed += ProcessTrolleyLavaCrashed;
            }

            playerLandingController.OnSimpleLanded += ProcessSimpleLanded;
            playerLandingController.OnPerfectLanded += ProcessPerfectLanded;
            playerLandingController.OnCrashed += ProcessCrashLanded;

            playerHealthController.OnPlayerHealthUpdated += ProcessPlayerHealthUpdated;
            playerHealthController.OnPlayerDied += ProcessPlayerDied;

            scoreController.OnScoreUpdated += ProcessScoreUpdated;
            scoreController.OnHighScoreReached += ProcessHighScoreReached;

            softCurrencyManager.OnSoftCurrencyCollected += ProcessSoftCurrencyCollected;

            playerMovementController.OnGroundForceApplied += ProcessPlayerGroundForceApplied;

            loopedScoreController.OnSimpleScored += ProcessLoopSimpleScored;

            obstacleCenterScoreController.OnObstacleBonus += ProcessObstacleBonus;

            warningSign.OnWarningSignActivated += ProcessWarningSignActivated;
        }

        private void OnDisable()
        {
            // Null checks cover referenced objects that Unity may already have destroyed when this
            // component is disabled during teardown.
            foreach (var lava in lavas)
            {
                if (lava != null)
                {
                    lava.OnTrolleyCrashed -= ProcessTrolleyLavaCrashed;
                }
            }

            if (playerLandingController != null)
            {
                playerLandingController.OnSimpleLanded -= ProcessSimpleLanded;
                playerLandingController.OnPerfectLanded -= ProcessPerfectLanded;
                playerLandingController.OnCrashed -= ProcessCrashLanded;
            }

            if (playerHealthController != null)
            {
                playerHealthController.OnPlayerHealthUpdated -= ProcessPlayerHealthUpdated;
                playerHealthController.OnPlayerDied -= ProcessPlayerDied;
            }

            if (scoreController != null)
            {
                scoreController.OnScoreUpdated -= ProcessScoreUpdated;
                scoreController.OnHighScoreReached -= ProcessHighScoreReached;
            }

            if (softCurrencyManager != null)
            {
                softCurrencyManager.OnSoftCurrencyCollected -= ProcessSoftCurrencyCollected;
            }

            if (playerMovementController != null)
            {
                playerMovementController.OnGroundForceApplied -= ProcessPlayerGroundForceApplied;
            }

            if (loopedScoreController != null)
            {
                loopedScoreController.OnSimpleScored -= ProcessLoopSimpleScored;
            }

            obstacleCenterScoreController.OnObstacleBonus -= ProcessObstacleBonus;

            warningSign.OnWarningSignActivated -= ProcessWarningSignActivated;
        }

        #endregion

        #region Methods

        private void ProcessTrolleyLavaCrashed(Vector3 position)
        {
            soundPlayer.PlaySound(SoundData.SoundTypeEnum.LavaCrash);
        }

        private void ProcessSimpleLanded()
        {
            soundPlayer.PlaySound(SoundData.SoundTypeEnum.SimpleLanding);
        }

        private void ProcessPerfectLanded()
        {
            soundPlayer.PlaySound(SoundData.SoundTypeEnum.PerfectLanding);
        }

        private void ProcessCrashLanded(float crashValue)
        {
            // With minCrashSoundValue 0.5, a crash value of 0.5 is silent and 0.8 plays the crash
            // sound.
            if (crashValue > minCrashSoundValue)
            {
                soundPlayer.PlaySound(SoundData.SoundTypeEnum.CrashLanding);
            }
        }

        private void ProcessPlayerHealthUpdated(float health)
        {
            // Plays the damage sound on every health update, whatever the new value.
            soundPlayer.PlaySound(SoundData.SoundTypeEnum.PlayerDamage);
        }

        private void ProcessPlayerDied()
        {
            soundPlayer.PlaySound(SoundData.SoundTypeEnum.PlayerDeath);
        }

        private void ProcessScoreUpdated()
        {
            soundPlayer.PlaySound(SoundData.SoundTypeEnum.ScoreUpdated);
        }

        private void ProcessHighScoreReached()
        {
            soundPlayer.PlaySound(SoundData.SoundTypeEnum.HighScoreReached);
        }

        private void ProcessSoftCurrencyCollected()
        {
            soundPlayer.PlaySound(SoundData.SoundTypeEnum.CollectSoftCurrency);
        }

        private void ProcessLoopSimpleScored(int score)
        {
            soundPlayer.PlaySound(SoundData.SoundTypeEnum.LoopScored);
        }

        private void ProcessObstacleBonus()
        {
            soundPlayer.PlaySound(SoundData.SoundTypeEnum.ObstacleBonus);
        }

        private void ProcessWarningSignActivated()
        {
            soundPlayer.PlaySound(SoundData.SoundTypeEnum.WarningSign);
        }

        private void ProcessPlayerGroundForceApplied()
        {
        }

        private IEnumerator UpdateTrolleyEngine()
        {
            while (true)
            {
                // The gate is checked on every iteration, so a change to ground contact or input
                // takes effect at the next tick.
                if (CanPlay())
                {
                    if (playerBody.velocity.magnitude > minTrolleyEngineVelocity)
                    {
                        float speed = speedRange.Clamp(playerBody.velocity.magnitude);
                        // For example, with speedRange Min 1 and Width 9, a speed of 5.5 gives
                        // alpha 0.5, which selects the middle of the pitch range.
                        float alpha = (speed - speedRange.Min) / speedRange.Width;
                        float pitch = trolleyEnginePitchRange.Lerp(alpha);
                        soundPlayer.PlayPitchedSound(SoundData.SoundTypeEnum.TrolleyEngine, pitch);
                    }
                }

                // The wait runs whether or not a sound played, so checks happen every
                // trolleyEngineFrequency seconds.
                yield return trolleyEngineEnumerator;
            }
        }

        private bool CanPlay()
        {
            switch (engineType)
            {
                // Always plays; OnGround needs IsNearGround; WhenAccelerating also needs input
                // held.
                case EngineTypeEnum.Always: return true;
                case EngineTypeEnum.OnGround: return playerController.IsNearGround;
                case EngineTypeEnum.WhenAccelerating: return playerController.IsNearGround && inputController.IsInputOn();
            }

            // Reached only for an enum value outside the three cases, which then counts as
            // allowed.
            return true;
        }

        private IEnumerator UpdateFlyingSound()
        {
            while (true)
            {
                if (playerController.IsFlying)
                {
                    soundPlayer.PlaySound(SoundData.SoundTypeEnum.Flying);

                    // While flying, the gap between sounds is flyingFrequency plus
                    // recheckFrequency: 1 s and 0.2 s give one sound every 1.2 s.
                    yield return flyingEnumerator;
                }

                yield return recheckEnumerator;
            }
        }

        #endregion
    }
}
