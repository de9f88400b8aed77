/*
 * Builds a whole game scene in code for the host, then gives tests the host's events to drive it.
 * Build clears the host and the platform, registers the custom config and calls BuildScene.
 * BuildScene makes the platform, score and path objects, then builds the trolleys, gameplay,
 * camera and scenery, and output in that fixed order. Later steps read fields filled by earlier
 * ones, and the scene root is only activated after all of them have run. After that, the public
 * methods step frames, toggle touch, fake triggers, collisions and button clicks, and report a
 * one-line status that also drains the newly played sounds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CalsaLio.API;
using Cinemachine;
using DeviseDisplay;
using H.Games.BBQCoaster.Scripts.Cameras;
using H.Games.BBQCoaster.Scripts.Configs;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Currency.Currency;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Data.Obstacles;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Groups;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Obstacles;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Parts;
using H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Probability;
using H.Games.BBQCoaster.Scripts.Core;
using H.Games.BBQCoaster.Scripts.Customizing;
using H.Games.BBQCoaster.Scripts.Gameplay;
using H.Games.BBQCoaster.Scripts.Gameplay.Common;
using H.Games.BBQCoaster.Scripts.Gameplay.Currencies;
using H.Games.BBQCoaster.Scripts.Gameplay.Level;
using H.Games.BBQCoaster.Scripts.Gameplay.Player;
using H.Games.BBQCoaster.Scripts.Gameplay.Sound;
using H.Games.BBQCoaster.Scripts.Inputs;
using H.Games.BBQCoaster.Scripts.Output;
using H.Games.BBQCoaster.Scripts.Output.Colors;
using H.Games.BBQCoaster.Scripts.Output.Environment;
using H.Games.BBQCoaster.Scripts.Paths;
using H.Games.BBQCoaster.Scripts.Paths.Config.Obstacles;
using H.Games.BBQCoaster.Scripts.Paths.Config.Segments;
using H.Games.BBQCoaster.Scripts.Paths.Config.Testing;
using H.Games.BBQCoaster.Scripts.Paths.Data.Parts;
using H.Games.BBQCoaster.Scripts.Paths.Data.Segments;
using H.Games.BBQCoaster.Scripts.Paths.Obstacle;
using H.Games.BBQCoaster.Scripts.Utilities;
using UnityEngine;
using UnityEngine.UI;
using static BBQCoaster.Example.Wiring;
using Activator = H.Games.BBQCoaster.Scripts.Paths.Activator;
using CornerAsset = H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Segments.CornerConfig;
using SlopeAsset = H.Games.BBQCoaster.Scripts.Configs.Gameplay.Paths.Segments.SlopeConfig;

namespace BBQCoaster.Example
{
    /// <summary>
    /// The game scene built in code as a loaded scene would be, and the host's events on it.
    /// </summary>
    public class GameScene
    {
        /// <summary>
        /// One frame at 60 frames per second, about 0.0167 seconds, so Frames(60) advances the host
        /// by about one second.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        public GameObject Root;
        public Rigidbody2D Lead;
        /// <summary>
        /// A second circle collider on the lead, marked as a trigger; Ground, Air and CollectCoin
        /// use it for trigger messages.
        /// </summary>
        public Collider2D LeadTrigger;
        /// <summary>
        /// The lead's solid circle collider; HitLava passes it to the lava as the colliding body.
        /// </summary>
        public Collider2D LeadBody;
        /// <summary>
        /// Slot 0 is the lead's body and slots 1 and 2 are the followers' bodies, filled in
        /// BuildTrolleys.
        /// </summary>
        public Rigidbody2D[] Trolleys;
        public Lava Lava;
        public BBQCoasterCustomConfig CustomConfig;
        public PartsConfig Parts;
        public TestPartsConfig TestParts;
        public PlayerController Player;
        public PlayerHealthController Health;
        public PlayerLandingController Landing;
        public PlayerMovementController Movement;
        public PlayerViewController View;
        /// <summary>
        /// Entry i - 1 is the controller of trolley i, so Followers[0] belongs to Trolleys[1].
        /// </summary>
        public FollowTrolleyController[] Followers;
        public ScoreController Score;
        public FlightScoreController FlightScore;
        public LoopedScoreController LoopedScore;
        public ObstacleCenterScoreController ObstacleScore;
        public TimeScaleController TimeScale;
        public PauseController Pause;
        public GameplayController Gameplay;
        public ContinueController Continue;
        public GameCustomizing Customizing;
        public Button AlwaysContinueButton;
        public GameObject GameOverOverlay;
        public PathController Path;
        public PartProvider PartProvider;
        public SegmentPool Segments;
        public SoftCurrencyManager Coins;
        public ObstacleProvider Obstacles;
        public BurningObstaclesPool BurningObstacles;
        public WarningSign Warning;
        public AudioSource Audio;
        public CinemachineVirtualCamera VirtualCamera;
        public FakeTarget FakeTarget;
        public BackgroundThemeController Themes;
        /// <summary>
        /// Two themes of two items each, built in BuildCameraAndScenery.
        /// </summary>
        public BackgroundTheme[] ThemeItems;
        public GameObject Sun;
        public HorizontalBodyFollower BodyFollower;
        public Follower Follower;
        public ItemShaker Shaker;
        public ProgressBar HealthBar;
        public Text PerfectText;
        public Animator HighscoreAnimator;

        /// <summary>
        /// Track colliders entered through Ground, kept so Air can send one exit for each; calling
        /// Ground twice stores the same collider twice and gets two exits.
        /// </summary>
        private readonly List<Collider2D> touchedTrack = new List<Collider2D>();
        /// <summary>
        /// How many entries of Audio.played NewSounds has already returned; it works as a read
        /// cursor into that list.
        /// </summary>
        private int soundsReported;

        /// <summary>
        /// Clears the engine and the platform, registers the custom config, builds every object
        /// under an inactive root and wakes it in order.
        /// </summary>
        public static GameScene Build()
        {
            // Both are cleared before anything is created. The config is registered before
            // BuildScene, so it is in place before any scene object exists or is activated.
            Host.Clear();
            HApi.Clear();
            var s = new GameScene { CustomConfig = CustomConfigAsset() };
            HApi.Utils.RegisterConfig(s.CustomConfig);
            s.BuildScene();
            return s;
        }

        /// <summary>The time scale, continue and crash damage values that the platform serves.</summary>
        public static BBQCoasterCustomConfig CustomConfigAsset() =>
            Asset<BBQCoasterCustomConfig>("BBQCoasterCustomConfig")
                .Set("TimeScaleContinueRatio", 0.5f).Set("NumOfContinueTrolleys", 3)
                .Set("TimeScale", Map(0, 2000, 1, 2))
                .Set("CrashAngleToDamage", Map(20, 90, 0, 3))
                .Set("CrashVelocityToDamage", Map(0, 20, 0.5f, 1.5f));

        /// <summary>
        /// Builds every object under Root while Root is inactive, then activates Root once at the
        /// very end.
        /// </summary>
        private void BuildScene()
        {
            // Templates live outside Root and stay inactive for the whole run, so activating Root
            // never activates them; the pools and factories only receive references to them.
            var templates = ((GameObject)null).Child("Templates");
            templates.SetActive(false);
            // Root stays inactive until the last line of this method, so no component becomes
            // active in the hierarchy while its links are still unset.
            Root = ((GameObject)null).Child("Scene");
            Root.SetActive(false);

            // Platform, score and the parts of the track.
            var platform = Root.Child("Platform");
            var gamestate = platform.With<GamestateController>();
            Pause = platform.With<PauseController>();
            AlwaysContinueButton = platform.Child("AlwaysContinueButton").With<Button>();
            Customizing = platform.With<GameCustomizing>().Set("alwaysContinueButton", AlwaysContinueButton);
            Score = Root.Child("Score").With<ScoreController>().Set("gamestateController", gamestate);

            var paths = Root.Child("Paths");
            // The lead object is created here, before the trolleys are built, because Obstacles
            // and Path take its transform; BuildTrolleys later moves it under the Continue object.
            var leadGo = Root.Child("Lead", TagsManager.LeadTrolley);
            Segments = paths.Child("SegmentPool").With<SegmentPool>()
                .Set("startPathPoolSize", 40).Set("startObstaclePoolSize", 4)
                .Set("pathTemplate", PathSegmentTemplate(templates))
                .Set("obstacleTemplate", ObstacleSegmentTemplate(templates)).Set("scoreController", Score);
            var segmentFactory = paths.Child("SegmentFactory").With<SegmentFactory>()
                .Set("density", 2f).Set("joinPoints", 2).Set("segmentPool", Segments);
            var activators = paths.Child("Activators").With<ActivatorFactory>().Set("poolSize", 2)
                .Set("activatorTemplate", TriggerTemplate<Activator>(templates, "Activator"));
            var deactivators = paths.Child("Deactivators").With<DeactivatorFactory>().Set("poolSize", 2)
                .Set("deactivatorTemplate", TriggerTemplate<Deactivator>(templates, "Deactivator"));
            var partFactory = paths.Child("PartFactory").With<PartFactory>().Set("segmentFactory", segmentFactory)
                .Set("activatorFactory", activators).Set("deactivatorFactory", deactivators);
            var obstacleFactory = paths.Child("ObstacleFactory").With<ObstacleFactory>()
                .Set("segmentFactory", segmentFactory);
            BurningObstacles = paths.Child("BurningObstacles").With<BurningObstaclesPool>()
                .Set("burningObstacleTemplate", ParticlesTemplate(templates, "BurningObstacle"))
                .Set("poolSize", 2).Set("canGrow", true);
            Obstacles = paths.Child("Obstacles").With<ObstacleProvider>().Set("playerTransform", leadGo.transform)
                .Set("obstacleFactory", obstacleFactory).Set("segmentPool", Segments).Set("visibleOffset", 20f);
            Coins = paths.Child("Coins").With<SoftCurrencyManager>().Set("poolSize", 20)
                .Set("template", CoinTemplate(templates));
            var coinProvider = paths.Child("CoinProvider").With<SoftCurrencyProvider>()
                .Set("softCurrencyManager", Coins);
            // PartsAssets also hands back the test parts config through the out parameter; it is
            // passed to PartProvider as testPartsConfig.
            Parts = PartsAssets(out TestParts);
            PartProvider = paths.Child("PartProvider").With<PartProvider>()
                .Set("startRampData", new RampData
                {
                    FirstPlatformLength = 12, SecondPlatformLength = 6,
                    Slope = new SSlopeData { Length = 10, Height = -2, Stiffness = 0.4f }
                })
                .Set("joinConfig", new SegmentConfig { Length = Range(3, 5) }).Set("partsConfig", Parts)
                .Set("partFactory", partFactory).Set("softCurrencyProvider", coinProvider)
                .Set("scoreController", Score).Set("obstacleProvider", Obstacles).Set("testPartsConfig", TestParts);
            Path = paths.Child("PathController").With<PathController>()
                .Set("predefinedRandomInitSeed", true).Set("randomInitSeed", 42).Set("startPosition", Vector3.zero)
                .Set("visibleOffset", 40f).Set("cleanUpInterval", 0.5f).Set("addJoins", true)
                .Set("playerTransform", leadGo.transform).Set("partProvider", PartProvider)
                .Set("segmentPool", Segments).Set("activatorFactory", activators)
                .Set("deactivatorFactory", deactivators);

            // The order matters. BuildTrolleys fills Health, Player, Landing, Movement, View,
            // TimeScale and Continue, which BuildGameplay uses. BuildGameplay fills Lava and the
            // three score controllers, which BuildOutput uses. BuildCameraAndScenery needs Lead
            // and Continue. Swapping any two of these calls would hand null fields to components.
            BuildTrolleys(leadGo);
            BuildGameplay();
            BuildCameraAndScenery();
            BuildOutput(templates);
            // This is the single activation of the scene root, after all wiring.
            Root.SetActive(true);
        }

        /// <summary>
        /// Builds the lead and two followers under a Continue object that also holds the time scale
        /// and continue controllers.
        /// </summary>
        private void BuildTrolleys(GameObject leadGo)
        {
            var continueGo = Root.Child("Continue");
            TimeScale = continueGo.Child("TimeScale").With<TimeScaleController>().Set("scoreController", Score);
            // The lead was made under Root in BuildScene; here it is moved under Continue so it
            // sits with the followers.
            leadGo.transform.SetParent(continueGo.transform);
            Lead = leadGo.With<Rigidbody2D>();
            LeadBody = leadGo.With<CircleCollider2D>();
            // AddComponent always adds a new component, so this trigger collider is separate from
            // LeadBody.
            LeadTrigger = leadGo.AddComponent<CircleCollider2D>();
            LeadTrigger.isTrigger = true;
            // Health is created before the first Trolley call because Trolley reads the Health
            // field.
            Health = leadGo.With<PlayerHealthController>().Set("maxHealth", 3f).Set("healthStep", 1f);
            Player = leadGo.With<PlayerController>().Set("groundDistance", 3f).Set("healthController", Health);
            Landing = leadGo.With<PlayerLandingController>().Set("maxPerfectLandingAngle", 15f)
                .Set("minPerfectFlightDuration", 0.5f).Set("playerController", Player)
                .Set("playerHealthController", Health);
            Movement = leadGo.With<PlayerMovementController>().Set("maxMoveVelocity", 20f)
                .Set("baseMoveForce", 600f).Set("additionalMoveForce", 60f).Set("flyDownForce", 300f)
                .Set("slowingFactorForBackwardMovement", 30f).Set("playerController", Player)
                .Set("playerHealthController", Health);
            // Number 0 marks the lead; followers get 1 and 2 in the loop below.
            var leadTrolley = Trolley(leadGo, 0);
            leadGo.With<InputController>().Set("playerMovementController", Movement);
            // Movement was created before View existed, so its link to View is set on the next
            // line.
            View = leadGo.Child("View").With<PlayerViewController>().Set("playerBody", Lead)
                .Set("playerController", Player);
            Movement.Set("playerViewController", View);
            View.gameObject.With<TrolleyColorController>().Set("deathColor", Color.black)
                .Set("trolleyController", leadTrolley);
            Trail(leadGo, leadTrolley, Lead, 0);

            // Slots 1 and 2 stay null until the loop fills them.
            Trolleys = new[] { Lead, null, null };
            Followers = new FollowTrolleyController[2];
            // For i = 1 and 2, each follower is placed at (-1.5 * i, 0.5), that is (-1.5, 0.5) and
            // (-3, 0.5). Each one follows Trolleys[i - 1], which makes a chain: follower 1 follows
            // the lead and follower 2 follows follower 1. Its view copies the rotation of the
            // trolley ahead.
            for (var i = 1; i < 3; i++)
            {
                var go = continueGo.Child("Follower" + i, TagsManager.FollowingTrolley);
                go.transform.position = new Vector3(-1.5f * i, 0.5f);
                Trolleys[i] = go.With<Rigidbody2D>();
                go.With<CircleCollider2D>();
                go.With<SpringJoint2D>();
                // Trolley adds a component of the type it is given, so the cast to
                // FollowTrolleyController holds here.
                Followers[i - 1] = (FollowTrolleyController)Trolley(go, i, typeof(FollowTrolleyController))
                    .Set("targetBody", Trolleys[i - 1]).Set("targetBodyVelocityRatio", 0.3f)
                    .Set("positionAmplitudeTolerance", 0.5f).Set("minValidationVelocity", 0.5f);
                var view = go.Child("View");
                view.With<TrolleyColorController>().Set("deathColor", Color.black)
                    .Set("trolleyController", Followers[i - 1]);
                view.With<RotationFollower>().Set("target", Trolleys[i - 1].transform);
                Trail(go, Followers[i - 1], Trolleys[i], i);
            }
            // The lead is placed at (0, 0.5), 1.5 units ahead of the first follower.
            leadGo.transform.position = new Vector3(0, 0.5f);
            // Player only gets the followers array here, after the loop has filled both entries.
            Player.Set("followingElements", Followers);
            // ContinueController is built last because it needs Path, Coins, TimeScale and the
            // fully filled Trolleys array.
            Continue = continueGo.With<ContinueController>().Set("startOffset", new Vector3(2, 0.5f))
                .Set("FollowTrolleySpacing1", new Vector3(1.5f, 0)).Set("FollowTrolleySpacing2", new Vector3(1.5f, 0))
                .Set("pathController", Path).Set("softCurrencyManager", Coins).Set("timeScaleController", TimeScale)
                .Set("trolleyBodies", Trolleys);
        }

        /// <summary>
        /// Adds the given type, or TrolleyController when type is null; a type that does not derive
        /// from TrolleyController makes the cast throw InvalidCastException. Every trolley gets the
        /// same fall, inactivity, minimum height and drag settings, and the current Health.
        /// </summary>
        private TrolleyController Trolley(GameObject go, int number, Type type = null)
        {
            return ((TrolleyController)go.AddComponent(type ?? typeof(TrolleyController)))
                .Set("number", number).Set("fallDelay", 0.5f).Set("inactivatorInterval", 0.5f)
                .Set("minActiveY", -20f).Set("deadAngularDrag", 1f).Set("healthController", Health);
        }

        private void Trail(GameObject trolley, TrolleyController controller, Rigidbody2D body, int number)
        {
            // Each trolley gets a Trail child whose switcher carries the same number as the
            // trolley.
            var trail = trolley.Child("Trail");
            trail.With<TrolleyTrailController>().Set("deathStartColor", Color.black).Set("deathEndColor", Color.black)
                .Set("maxSpeedColor", Color.red).Set("speedRange", Range(0, 20)).Set("playerBody", body)
                .Set("trolleyController", controller);
            trail.With<TrolleyTrailSwitcher>().Set("number", number).Set("playerHealthController", Health);
        }

        /// <summary>
        /// Builds the lava and rock, the gameplay controllers and the three score controllers that
        /// feed the output displays.
        /// </summary>
        private void BuildGameplay()
        {
            var level = Root.Child("Level");
            var lavaGo = level.Child("Lava", TagsManager.Lava);
            // The lava object sits at y = -8 and its edge runs from local x -1000 to 100000, so it
            // forms one flat line under the whole track.
            lavaGo.transform.position = new Vector3(0, -8);
            lavaGo.With<EdgeCollider2D>().points = new[] { new Vector2(-1000, 0), new Vector2(100000, 0) };
            Lava = lavaGo.With<Lava>();
            level.Child("Rock").With<Rock>();

            var gameplay = Root.Child("Gameplay");
            // The main controller is created first and linked afterwards, because it and
            // GameplayController refer to each other.
            var main = gameplay.With<GameMainController>();
            GameOverOverlay = Root.Child("GameOverOverlay");
            Gameplay = gameplay.With<GameplayController>().Set("font", new Font())
                .Set("gameOverOverlay", GameOverOverlay).Set("gameMainController", main)
                .Set("pauseController", Pause).Set("timeScaleController", TimeScale)
                .Set("gameCustomizing", Customizing).Set("loseGameDelay", 1f);
            main.Set("continueController", Continue).Set("gameplayController", Gameplay)
                .Set("playerHealthController", Health);
            // Every link here comes from BuildTrolleys except Score, which BuildScene made.
            FlightScore = gameplay.With<FlightScoreController>().Set("minScoredFlightDuration", 0.3f)
                .Set("scoreInteval", 0.1f).Set("scoreMultiplier", 0.5f).Set("perfectDelay", 0.2f)
                .Set("perfectDuration", 0.5f).Set("perfectInterval", 0.1f).Set("playerBody", Lead)
                .Set("playerController", Player).Set("playerViewController", View)
                .Set("playerHealthController", Health).Set("playerLandingController", Landing)
                .Set("scoreController", Score);
            LoopedScore = gameplay.With<LoopedScoreController>().Set("scoreInteval", 0.1f).Set("scoreMultiplier", 1f)
                .Set("playerBody", Lead).Set("playerViewController", View).Set("playerHealthController", Health)
                .Set("scoreController", Score);
            // ObstacleScore takes Path and BurningObstacles from BuildScene.
            ObstacleScore = gameplay.With<ObstacleCenterScoreController>().Set("playerBody", Lead)
                .Set("scoreController", Score).Set("pathController", Path)
                .Set("burningObstaclesPool", BurningObstacles);
        }

        /// <summary>
        /// Sets up an orthographic camera with a virtual camera and a fake target that follows the
        /// lead, then builds the background themes, sky and parallax layers.
        /// </summary>
        private void BuildCameraAndScenery()
        {
            var camera = Root.Child("Camera");
            camera.With<Camera>().orthographic = true;
            var ratio = camera.With<ScreenRatioController>();
            var virtualCamera = Root.Child("VirtualCamera");
            VirtualCamera = virtualCamera.With<CinemachineVirtualCamera>();
            // The distance controller reads the lead's velocity and the screen ratio controller;
            // FakeTarget then uses it.
            var distance = virtualCamera.With<CameraDistanceController>().Set("cameraSizeRatio", Range(5, 8))
                .Set("tweenSpeed", 2f).Set("targetVelocityXRange", Range(0, 20)).Set("targetBody", Lead)
                .Set("ratioController", ratio);
            FakeTarget = Root.Child("FakeTarget").With<FakeTarget>().Set("offsetDirection", Vector3.right)
                .Set("offsetLength", Range(2, 6)).Set("targetBody", Lead).Set("cameraDistanceController", distance);

            var scenery = Root.Child("Scenery");
            var themes = scenery.Child("Themes");
            ThemeItems = new BackgroundTheme[2];
            // Both themes place item 0 at (-40, 5) and item 1 at (40, 5), 80 units apart. The
            // single allowed index group {0, 1} names both themes.
            for (var t = 0; t < 2; t++)
            {
                ThemeItems[t] = new BackgroundTheme { GameObjects = new GameObject[2] };
                for (var i = 0; i < 2; i++)
                {
                    ThemeItems[t].GameObjects[i] = themes.Child($"Theme{t}Item{i}");
                    ThemeItems[t].GameObjects[i].transform.position = new Vector3(-40 + 80 * i, 5);
                }
            }
            var themeConfig = Asset<BackgroundThemeControllerConfig>("BackgroundThemeConfig")
                .Set("AllowedIndices", new[] { new IntGroup { Values = new[] { 0, 1 } } })
                .Set("ReplaceOffset", 10f).Set("ReplaceInterval", 0.5f);
            // Themes is given Lead.transform as its target, so it needs BuildTrolleys to have run.
            Themes = themes.With<BackgroundThemeController>().Set("config", themeConfig)
                .Set("themeScoreInterval", 200).Set("themes", ThemeItems).Set("target", Lead.transform)
                .Set("ScoreController", Score);

            var sky = scenery.Child("Sky");
            Sun = sky.Child("Sun");
            // The sun and moon are children of the sky object; the day and night controller gets
            // both, plus the lead as its target.
            var dayNightConfig = Asset<DayNightCycleConfig>("DayNightCycleConfig").Set("enabled", true)
                .Set("rotationSpeed", 0.1f).Set("radius", 15f).Set("initialAngle", 1f).Set("smoothSpeed", 5f);
            sky.With<DayNightCycleController>().Set("config", dayNightConfig)
                .Set("target", Lead.gameObject).Set("sun", Sun).Set("moon", sky.Child("Moon"));
            // Mountains, hills, clouds and shadow each follow the lead in their own way; the hills
            // also take Continue.
            scenery.Child("Mountains").With<HorizontalFollower>().Set("target", Lead.transform).Set("width", 30f);
            BodyFollower = scenery.Child("Hills").With<HorizontalBodyFollower>().Set("moveFactor", 0.5f)
                .Set("width", 20f).Set("target", Lead).Set("continueController", Continue);
            Follower = scenery.Child("Clouds").With<Follower>().Set("target", Lead.transform)
                .Set("offset", new Vector3(0, 5)).Set("minFollowDistance", 0.01f).Set("distanceRatio", 0.1f);
            scenery.Child("Shadow").With<RigidFollower>().Set("targetBody", Lead);
            // The shaker sits on the Board child of the Sign object, and the field keeps it for
            // tests.
            Shaker = scenery.Child("Sign").Child("Board").With<ItemShaker>().Set("duration", 0.5f)
                .Set("interval", 0.1f).Set("strength", 0.4f);
            scenery.Child("Display").With<DeviceDisplay>();
        }

        /// <summary>
        /// Builds sound, warning, health and score displays, the background flashes and the
        /// particles. Most of them read controllers filled by the earlier build steps.
        /// </summary>
        private void BuildOutput(GameObject templates)
        {
            var output = Root.Child("Output");
            var audio = output.Child("Sound");
            Audio = audio.With<AudioSource>();
            // One SoundData for each SoundTypeEnum value, each with one clip named after that
            // value and pitch 1, so the names NewSounds returns are enum value names.
            var sounds = Enum.GetValues(typeof(SoundData.SoundTypeEnum)).Cast<SoundData.SoundTypeEnum>()
                .Select(type => new SoundData().Set("type", type)
                    .Set("clips", new[] { new AudioClip { name = type.ToString() } }).Set("pitches", new[] { 1f }))
                .ToArray();
            var player = audio.With<SoundPlayer>().Set("sounds", sounds).Set("audioSource", Audio);

            // The warning sign takes the lead's transform and Path, and its Animator is read later
            // by Status.
            Warning = output.Child("WarningSign").With<WarningSign>().Set("lavaHeight", -6f)
                .Set("offset", new Vector3(6, 0)).Set("minDuration", 0.5f).Set("player", Lead.transform)
                .Set("pathController", Path);
            HealthBar = output.Child("HealthBar").With<ProgressBar>();
            output.Child("HealthDisplay").With<PlayerHealthDisplay>().Set("progressBar", HealthBar)
                .Set("playerHealthController", Health);
            var increased = output.Child("IncreasedScore");
            increased.With<Text>();
            increased.With<IncreasedScoreDisplay>().Set("perfectColor", Color.red)
                .Set("flightScoreController", FlightScore).Set("loopedScoreController", LoopedScore);
            output.Child("IncreasingScore").With<IncreasingScoreDisplay>().Set("perfectColor", Color.red)
                .Set("flightScoreController", FlightScore).Set("loopedScoreController", LoopedScore);
            var highscore = output.Child("Highscore");
            highscore.With<HighscoreDisplay>().Set("delay", 0.5f).Set("scoreController", Score);
            // GetComponent does not add an Animator; this field is null unless something on the
            // Highscore object has already added one.
            HighscoreAnimator = highscore.GetComponent<Animator>();
            var perfect = output.Child("PerfectDynamic");
            PerfectText = perfect.With<Text>();
            perfect.With<PerfectDynamicDisplay>().Set("delay", 0.2f).Set("obstacleCenterScoreController", ObstacleScore);
            output.Child("PerfectStatic").With<PerfectStaticDisplay>().Set("delay", 0.2f)
                .Set("flightScoreController", FlightScore).Set("obstacleCenterScoreController", ObstacleScore);
            // Each background effect gets its own named child with a Showable through the Showable
            // helper.
            var crash = output.Child("CrashBackground");
            crash.With<CrashBackground>().Set("minShowValue", 0.5f).Set("playerLandingController", Landing)
                .Set("showable", Showable(crash, "CrashFlash"));
            var flashing = output.Child("FlashingBackground");
            flashing.With<FlashingBackground>().Set("playerLandingController", Landing)
                .Set("obstacleCenterScoreController", ObstacleScore).Set("showForObstacleBonus", true)
                .Set("showable", Showable(flashing, "Flash"));
            var highscoreBackground = output.Child("HighscoreBackground");
            highscoreBackground.With<HighscoreBackground>().Set("scoreController", Score)
                .Set("showable", Showable(highscoreBackground, "HighscoreFlash"));
            var circle = output.Child("PerfectCircle");
            circle.With<PerfectCircle>().Set("playerLandingController", Landing).Set("target", Lead.transform)
                .Set("showable", Showable(circle, "Circle"));
            output.Child("CrashParticles").With<CrashParticles>().Set("minShowValue", 0.5f)
                .Set("template", ParticlesTemplate(templates, "CrashParticles")).Set("playerLandingController", Landing)
                .Set("target", Lead.transform);
            // ParticlesTemplate creates exactly one child, Particles, so child 0 is that particle
            // object.
            var lavaCrash = ParticlesTemplate(templates, "LavaCrashParticles");
            lavaCrash.transform.GetChild(0).gameObject.With<ColorSwitcher>()
                .Set("colors", new[] { Color.red, Color.white }).Set("scoreInterval", 200);
            output.Child("LavaCrashParticles").With<LavaCrashParticles>().Set("template", lavaCrash)
                .Set("scoreController", Score).Set("lavas", new[] { Lava });
            // Sparks is a child of the lead. Its InputController is found on the lead, where
            // BuildTrolleys added it.
            var sparks = Lead.gameObject.Child("Sparks");
            sparks.With<SparksController>().Set("showType", 2).Set("rateOverTime", Range(0, 50))
                .Set("speedRange", Range(0, 20)).Set("particleSystems", new[] { sparks.With<ParticleSystem>() })
                .Set("playerController", Player).Set("playerBody", Lead)
                .Set("inputController", Lead.GetComponent<InputController>());

            // The sound controller is built last in this method because it takes the sound player,
            // Warning and nearly every gameplay controller.
            audio.With<SoundController>().Set("engineType", 2).Set("minCrashSoundValue", 0.5f)
                .Set("trolleyEngineFrequency", 0.5f).Set("flyingFrequency", 0.5f).Set("recheckFrequency", 0.25f)
                .Set("trolleyEnginePitchRange", Range(0.8f, 1.5f)).Set("speedRange", Range(0, 20))
                .Set("soundPlayer", player).Set("playerController", Player).Set("playerHealthController", Health)
                .Set("playerLandingController", Landing).Set("playerMovementController", Movement)
                .Set("loopedScoreController", LoopedScore).Set("obstacleCenterScoreController", ObstacleScore)
                .Set("scoreController", Score).Set("softCurrencyManager", Coins).Set("playerBody", Lead)
                .Set("inputController", Lead.GetComponent<InputController>()).Set("warningSign", Warning)
                .Set("lavas", new[] { Lava });
        }

        /// <summary>
        /// Creates a named child under parent and gives it a Showable.
        /// </summary>
        private static Showable Showable(GameObject parent, string name) => parent.Child(name).With<Showable>();

        /// <summary>
        /// The Path tag and layer set on the template are what PathSegments filters on, which keeps
        /// path segments apart from obstacle segments.
        /// </summary>
        private static GameObject PathSegmentTemplate(GameObject templates)
        {
            var go = templates.Child("PathSegment", TagsManager.Path);
            go.layer = LayersManager.Path;
            go.With<Segment>().Set("railRenderer", go.Child("Rail").With<LineRenderer>())
                .Set("startDecorator", go.Child("StartDecorator")).Set("endDecorator", go.Child("EndDecorator"))
                .Set("defaultMaterial", new Material { name = "Rail" });
            go.With<ActivableCollider>();
            go.With<DeactivableCollider>();
            go.Child("Tint").With<SpriteColorSwitcher>().Set("colors", new[] { Color.white, Color.red })
                .Set("scoreInterval", 200);
            return go;
        }

        /// <summary>
        /// This template has no Path tag, so PathSegments skips segments built from it.
        /// </summary>
        private static GameObject ObstacleSegmentTemplate(GameObject templates)
        {
            var go = templates.Child("ObstacleSegment");
            go.With<SpriteRenderer>();
            go.With<Segment>().Set("railRenderer", go.Child("Rail").With<LineRenderer>());
            go.With<ObstacleController>();
            return go;
        }

        /// <summary>
        /// A trigger circle collider plus a component of type T; used for both the activator and
        /// deactivator templates.
        /// </summary>
        private static GameObject TriggerTemplate<T>(GameObject templates, string name) where T : MonoBehaviour
        {
            var go = templates.Child(name);
            go.With<CircleCollider2D>().isTrigger = true;
            go.With<T>();
            return go;
        }

        private static GameObject CoinTemplate(GameObject templates)
        {
            // Each coin is a trigger worth 1. CollectCoin only considers enabled controllers, so a
            // coin becomes collectable only after it is enabled.
            var go = templates.Child("Coin");
            go.With<CircleCollider2D>().isTrigger = true;
            // Hidden until the manager shows it on a part.
            go.With<SoftCurrencyController>().Set("amount", 1).enabled = false;
            return go;
        }

        /// <summary>
        /// The template holds its particle system on a Particles child, not on the template object
        /// itself.
        /// </summary>
        private static GameObject ParticlesTemplate(GameObject templates, string name)
        {
            var go = templates.Child(name);
            go.Child("Particles").With<ParticleSystem>();
            return go;
        }

        /// <summary>Hills, loops and jumping ramps with their groups, chances, coins and obstacle.</summary>
        private static PartsConfig PartsAssets(out TestPartsConfig testParts)
        {
            // Shared by every part: a coin chance built from Map(0, 500, 0.7, 1) and a single Arc
            // preset at (-2, 2), (0, 2.5) and (2, 2).
            var coins = Asset<SoftCurrencyConfig>("Coins")
                .Set("Probability", Asset<ProbabilityConfig>("CoinChance").Set("Probability", Map(0, 500, 0.7f, 1)))
                .Set("Presets", new[]
                {
                    Asset<SoftCurrencyPresetConfig>("Arc").Set("Positions",
                        new[] { new Vector3(-2, 2), new Vector3(0, 2.5f), new Vector3(2, 2) })
                });
            // The obstacle's top and bottom points are (0.5, 1) and (-0.5, -1); it is worth a
            // bonus score of 25.
            var obstacle = Asset<ObstacleConfig>("Obstacle").Set("obstacleTop", new Vector3(0.5f, 1))
                .Set("obstacleBottom", new Vector3(-0.5f, -1)).Set("leftSprite", new Sprite())
                .Set("rightSprite", new Sprite()).Set("rightSpriteOrderInLayer", 1)
                .Set("scalingFactor", Range(1, 1.5f)).Set("leftSpriteScale", Vector3.one)
                .Set("rightSpriteScale", Vector3.one).Set("spriteHeight", 2f).Set("horizontalMargin", 0.5f)
                .Set("obstacleBonusScore", 25);
            // One spawn entry, shifted up by 1.5, shared by all three part types.
            var obstacles = new[]
            {
                new ObstacleSpawnData
                {
                    obstacleConfig = obstacle, PositionShift = new Vector3(0, 1.5f), SpawnProbability = Map(0, 1000, 0.4f, 0.7f)
                }
            };
            // Gives a part a group asset named "Group" plus the number and a probability asset
            // named "Chance" plus the number. The probability is built from chance and twice
            // chance over 0 to 1000. It also attaches the shared coins and obstacles, and returns
            // the same part. For the hill, chance 2 gives Chance0 with 2 and 4.
            PartConfig Spawn(PartConfig part, int group, int interval, int maxCount, float chance) => part
                .Set("groupConfig", Asset<GroupConfig>("Group" + group).Set("group", group).Set("interval", interval)
                    .Set("maxCount", maxCount))
                .Set("probability", Asset<ProbabilityConfig>("Chance" + group).Set("Probability", Map(0, 1000, chance, chance * 2)))
                .Set("softCurrency", coins).Set("obstacleSpawnDatas", obstacles);

            // The hill is in group 0 with interval 0 and max count 0. Its up slope rises 1 to 3
            // and its down slope falls 1 to 3.
            var hill = Spawn(Asset<HillConfig>("Hill"), 0, 0, 0, 2).Set("slopes", new[]
            {
                Asset<SlopeAsset>("Up").Set("length", Range(6, 10)).Set("height", Range(1, 3)).Set("stiffness", Range(0.3f, 0.6f)),
                Asset<SlopeAsset>("Down").Set("length", Range(6, 10)).Set("height", Range(-3, -1)).Set("stiffness", Range(0.3f, 0.6f))
            });
            // The loop is in group 1 with interval 3, max count 1 and chance 1, so its probability
            // runs from 1 to 2.
            var loop = Spawn(Asset<LoopConfig>("Loop"), 1, 3, 1, 1).Set("startLength", Range(4, 6))
                .Set("endLength", Range(4, 6)).Set("joinLength", Range(1, 1.5f)).Set("radius", Range(3, 4))
                .Set("stiffness", Range(0.5f, 0.6f)).Set("reversedMaterial", new Material { name = "Reversed" });
            // The ramp is in group 2. Its take-off corner has heights 1 to 2 and its landing
            // corner -2 to -1.
            var ramp = Spawn(Asset<JumpingRampConfig>("JumpingRamp"), 2, 2, 1, 1).Set("distance", Range(4, 6))
                .Set("leftRamp", Corner("TakeOff", 1, 2)).Set("rightRamp", Corner("Landing", -2, -1));
            // The test list holds one part of each type, with test mode off.
            testParts = Asset<TestPartsConfig>("TestParts").Set("testMode", false).Set("parts", new[]
            {
                new StoredPartData { PartType = StoredPartData.PartTypeEnum.Hill },
                new StoredPartData { PartType = StoredPartData.PartTypeEnum.Loop },
                new StoredPartData { PartType = StoredPartData.PartTypeEnum.JumpingRamp }
            });
            // Spawn returns PartConfig, so each part is cast back; the casts hold because each
            // asset was created as that concrete type.
            return Asset<PartsConfig>("Parts").Set("hills", new[] { (HillConfig)hill })
                .Set("loops", new[] { (LoopConfig)loop }).Set("jumpingRamps", new[] { (JumpingRampConfig)ramp });
        }

        /// <summary>
        /// Sets the fields directly rather than through Set. Length is always 4 to 6 and stiffness
        /// 0.3 to 0.5; only the height range comes from the arguments.
        /// </summary>
        private static CornerAsset Corner(string name, float minHeight, float maxHeight)
        {
            var corner = Asset<CornerAsset>(name);
            corner.Length = Range(4, 6);
            corner.Height = Range(minHeight, maxHeight);
            corner.Stiffness = Range(0.3f, 0.5f);
            return corner;
        }

        // The host's events.

        public void Frames(int count)
        {
            // A count of zero or less steps no frames.
            for (var i = 0; i < count; i++)
                Host.Frame(FrameTime);
        }

        public void Hold(bool held) => Host.SetTouch(held);

        /// <summary>The path segment under the lead, or the nearest one when none lies under it.</summary>
        public Segment SegmentUnderLead()
        {
            // Falls back to the path segment whose RealPosition is closest to the lead; the result
            // is null only when no path segments exist.
            return Path.GetSegment(Lead.position) ?? PathSegments()
                .OrderBy(s => (s.RealPosition - (Vector3)Lead.position).magnitude).FirstOrDefault();
        }

        /// <summary>
        /// Searches every Segment under the pool object and keeps only those tagged Path, so
        /// obstacle segments are never returned.
        /// </summary>
        public Segment[] PathSegments() =>
            Segments.GetComponentsInChildren<Segment>().Where(s => s.CompareTag(TagsManager.Path)).ToArray();

        /// <summary>The lead's trigger enters the track segment it is over.</summary>
        public void Ground()
        {
            // The collider is recorded before the message is sent so that Air can later send a
            // matching exit.
            var track = SegmentUnderLead().GetComponent<Collider2D>();
            touchedTrack.Add(track);
            Lead.SendMessage("OnTriggerEnter2D", track);
        }

        /// <summary>The lead's trigger leaves the track it entered.</summary>
        public void Air()
        {
            // Sends an exit for every recorded collider, then clears the list; with no prior
            // Ground call it sends nothing.
            foreach (var track in touchedTrack)
                Lead.SendMessage("OnTriggerExit2D", track);
            touchedTrack.Clear();
        }

        /// <summary>
        /// Sends one contact at the lead's position with the given normal: Land(0, 1) is a flat
        /// landing, and Land(0.7f, 0.7f) a surface tilted about 45 degrees.
        /// </summary>
        public void Land(float normalX, float normalY)
        {
            var segment = SegmentUnderLead();
            Lead.SendMessage("OnCollisionEnter2D", new Collision2D
            {
                gameObject = segment.gameObject, collider = segment.GetComponent<Collider2D>(),
                contacts = new[] { new ContactPoint2D { point = Lead.position, normal = new Vector2(normalX, normalY) } }
            });
        }

        /// <summary>
        /// Both sides get a collision message with the same upward contact: the lead sees the
        /// lava's collider and the lava sees LeadBody.
        /// </summary>
        public void HitLava()
        {
            var contacts = new[] { new ContactPoint2D { point = Lead.position, normal = Vector2.up } };
            Lead.SendMessage("OnCollisionEnter2D", new Collision2D
                { gameObject = Lava.gameObject, collider = Lava.GetComponent<Collider2D>(), contacts = contacts });
            Lava.SendMessage("OnCollisionEnter2D", new Collision2D
                { gameObject = Lead.gameObject, collider = LeadBody, contacts = contacts });
        }

        /// <summary>The lead's trigger enters the nearest shown coin; false when none is shown.</summary>
        public bool CollectCoin()
        {
            // Only enabled coins are candidates, and the nearest one by distance to the lead gets
            // the trigger message with LeadTrigger.
            var coin = Coins.GetComponentsInChildren<SoftCurrencyController>().Where(c => c.enabled)
                .OrderBy(c => (c.transform.position - (Vector3)Lead.position).magnitude).FirstOrDefault();
            coin?.SendMessage("OnTriggerEnter2D", LeadTrigger);
            return coin != null;
        }

        /// <summary>
        /// Invokes the button's listeners directly, as a click would.
        /// </summary>
        public void ClickAlwaysContinue() => AlwaysContinueButton.onClick.Invoke();

        /// <summary>
        /// The null-conditional call does nothing when no handler is attached.
        /// </summary>
        public void PlatformPause(bool paused) => HApi.Gameplay.OnGamePause?.Invoke(paused);

        public void PlatformContinue() => HApi.Gameplay.OnGameContinue?.Invoke();

        /// <summary>The clips played since the last call.</summary>
        public string[] NewSounds()
        {
            // Example: with 5 clips played and 3 already reported, this returns the names of the
            // 4th and 5th clips and sets soundsReported to 5.
            var sounds = Audio.played.Skip(soundsReported).Select(p => p.clip.name).ToArray();
            soundsReported = Audio.played.Count;
            return sounds;
        }

        public string Status()
        {
            // Formats with at most two decimals and a dot separator whatever the culture: 3.14159
            // gives "3.14" and 2 gives "2".
            string F(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);
            // Status calls NewSounds, so it also consumes the pending sounds; a later NewSounds
            // call only returns clips played after this one. The trolley count includes only
            // bodies active in the hierarchy.
            return $"t={F(Time.realtimeSinceStartup)} scale={F(Time.timeScale)} score={Score.Score} " +
                   $"best={HApi.Gameplay.GetBestScore()} health={F(Health.Health)} " +
                   $"trolleys={Trolleys.Count(t => t.gameObject.activeInHierarchy)} " +
                   $"lead={F(Lead.position.x)},{F(Lead.position.y)} velocity={F(Lead.velocity.x)},{F(Lead.velocity.y)} " +
                   $"segments={PathSegments().Length} coins={HApi.Economy.SoftCurrency} " +
                   $"obstacles={Path.GetObstaclesList().Count} warning={Warning.GetComponent<Animator>().GetBool("inDanger")} " +
                   $"lost={HApi.Gameplay.Lost} sounds={string.Join(",", NewSounds())}";
        }
    }
}
