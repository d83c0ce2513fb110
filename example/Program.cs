// The part Unity plays for the game: builds the scene in code, runs frames of 0.02 s, turns the
// commands on standard input into touches and prints what the screen shows after each one.
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Reads commands until standard input ends; each valid one advances the scene by whole frames and
/// prints one status line, while any other line prints the usage and advances nothing.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Build only creates and registers the objects; their Awake and Start run inside the first
        // Step.
        GameScene.Build();
        string line;
        while ((line = System.Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            float seconds = 0;
            // Timed only with exactly two words and a non-negative number read in the invariant
            // culture, so "wait 1.5" works in every locale while "wait 1,5" or "wait -1" gets the
            // usage line.
            bool timed = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0;
            // Seconds become 0.02 s frames, rounded to the nearest: "wait 1" gives 50 frames and
            // "hold 0.3" gives 15; a failed parse leaves seconds, and so frames, at 0.
            int frames = (int)System.Math.Round(seconds / GameScene.Frame);
            // A tap is two frames, the touch beginning and then ending, so 0.04 s of game time
            // passes.
            if (words.Length == 1 && words[0] == "tap")
            {
                GameScene.Step(TouchPhase.Began);
                GameScene.Step(TouchPhase.Ended);
            }
            else if (timed && words[0] == "hold")
            {
                GameScene.Step(TouchPhase.Began);
                // The Began frame counts among the frames and the Ended frame comes on top: "hold
                // 0.3" runs 1 + 14 + 1 = 16 frames, and "hold 0.02" or less is a plain tap.
                for (int i = 1; i < frames; i++)
                    GameScene.Step(TouchPhase.Stationary);
                GameScene.Step(TouchPhase.Ended);
            }
            else if (timed && words[0] == "wait")
            {
                for (int i = 0; i < frames; i++)
                    GameScene.Step();
            }
            else
            {
                System.Console.WriteLine("commands: tap | hold SECONDS | wait SECONDS");
                continue;
            }
            System.Console.WriteLine(GameScene.Screen());
        }
    }
}

/// <summary>
/// The game's scene, built as the Unity scene holds it: every script with its fields set. Art and
/// sound are blank placeholders; prefabs are inactive objects.
/// </summary>
public static class GameScene
{
    public const float Frame = 0.02f;

    /// <summary>
    /// Runs one frame with one touch in each given phase.
    /// </summary>
    public static void Step(params TouchPhase[] touches)
    {
        Input.touches = touches.Select(phase => new Touch { phase = phase }).ToArray();
        Host.Step(Frame);
    }

    /// <summary>
    /// FindObjectOfType sees only active objects, and GameOver.Instance is set in GameOver's Awake,
    /// which runs in the first Step after Build.
    /// </summary>
    public static string Screen()
    {
        SteamEngine engine = Object.FindObjectOfType<SteamEngine>();
        NextStationDisplay next = Object.FindObjectOfType<NextStationDisplay>();
        return "timer " + Object.FindObjectOfType<Timer>().timerText.text
            + " | next " + next.nextStationName.text + " in " + next.text.text + " km"
            + " | points " + Points.Instance.roundPointsText.text + " best " + Points.Instance.highScorePointsText.text
            + " | satisfaction " + Object.FindObjectOfType<PassengerSatisfaction>().satsifactionText.text
            + $" | speed {engine.speed:0.0}/{engine.maxSpeed} fire {engine.curTemp:0.0}/{engine.maxTemp}"
            + $" brake {engine.curBreakTemp:0.0}/{engine.maxBreakTemp} coal {engine.curCoal}/{engine.maxCoal}"
            + (GameOver.Instance.gameOver ? " | GAME OVER" : "");
    }

    public static void Build()
    {
        // Clears every object, repeating invoke, touching pair and the clock, so a second Build,
        // as the tests do, starts a new scene instead of adding to the old one.
        Host.Reset();

        var engineObject = new GameObject("Engine") { tag = "Player" };
        // Behaviours run in the order their objects are created and their components added, so
        // TouchInput updates before SteamEngine in every frame.
        var input = engineObject.AddComponent<TouchInput>();
        var engine = engineObject.AddComponent<SteamEngine>();
        // The Rigidbody2D makes the host move this object by its velocity and test its 1 by 1 box
        // against every other active box.
        engine.Rigidbody = engineObject.AddComponent<Rigidbody2D>();
        engineObject.AddComponent<Collider2D>();
        engine.rendererer = engineObject.AddComponent<SpriteRenderer>();
        engine.maxTemp = 100;
        engine.coolDownPerSecond = 2;
        engine.fireUpAmount = 10;
        engine.maxSpeed = 30;
        engine.maxAcc = 5;
        // The engine moves once the fire is above 5% of its maximum.
        engine.temperatureDependedSpeed = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.05f, 0), new Keyframe(1, 30));
        engine.maxCoal = 100;
        engine.curCoal = 100;
        engine.coalConsumption = 5;
        engine.maxBreakTemp = 100;
        engine.breakTempInc = 20;
        engine.breakEffect = new AnimationCurve(new Keyframe(0, 0.3f), new Keyframe(1, 0.1f));
        engine.breakParticleSystem = New<ParticleSystem>("Brake particles");
        // Kept inactive, so none of its components are found, updated or woken until something
        // activates or copies it.
        engine.ExplosionParticleSystem = Inactive(new GameObject("Explosion"));
        engine.ExplosionParticleSystem.transform.position = new Vector3(0, 1, 0);
        engine.TrainManAnimator = New<Animator>("Train man");
        engine.Coal = new GameObject("Coal");
        engine.deadTrain = Inactive(new GameObject("Dead train"));
        engine.tempTrendAnimator = New<Animator>("Temperature trend");
        engine.tempBreakTrendAnimator = New<Animator>("Brake temperature trend");
        engine.coalTrendAnimator = New<Animator>("Coal trend");
        engine.overheatingAnimator = New<Animator>("Overheating");
        engine.breakOverheatingAnimator = New<Animator>("Brake overheating");
        engine.src = New<AudioSource>("Fire sound");
        engine.coalsrc = New<AudioSource>("Coal sound");

        var sounds = New<Sounds>("Sounds");
        sounds.whistlesrc = sounds.gameObject.AddComponent<AudioSource>();
        sounds.breakingsrc = sounds.gameObject.AddComponent<AudioSource>();
        sounds.steamingsrc = sounds.gameObject.AddComponent<AudioSource>();
        sounds.slow = new AudioClip();
        sounds.mid = new AudioClip();
        sounds.fast = new AudioClip();
        sounds.idle = new AudioClip();
        sounds.Engine = engine;
        sounds.idleGroup = new AudioMixerGroup();
        sounds.restGroup = new AudioMixerGroup();
        engine.sounds = sounds;

        input.Engine = engine;
        input.breakParticleSystem = engine.breakParticleSystem;
        input.menuPanel = Inactive(new GameObject("Menu"));
        // At 0.02 s a frame the hold time is 15 frames; the tests expect a press held 0.2 s not to
        // brake yet and one held 0.5 s to brake.
        input.holdTime = 0.3f;
        input.sounds = sounds;

        var smoke = New<SmokeEnabler>("Smoke");
        smoke.particleSys = smoke.gameObject.AddComponent<ParticleSystem>();
        smoke.Engine = engine;
        smoke.fire = New<Image>("Fire");

        var speedMeter = New<SpeedMeter>("Speed meter");
        speedMeter.Engine = engine;
        speedMeter.pointer = New<Image>("Speed needle");
        // Linear from 90 degrees at standstill to -90 at the top speed of 30, so a speed of 15
        // points the needle at 0.
        speedMeter.curve = new AnimationCurve(new Keyframe(0, 90), new Keyframe(30, -90));

        var animationSpeed = New<LocomotiveAnimationSpeed>("Animation speed");
        animationSpeed.Engine = engine;
        animationSpeed.Animator = New<Animator>("Locomotive");
        animationSpeed.WagonAnimator = New<Animator>("Wagons");

        var satisfaction = New<PassengerSatisfaction>("Passenger satisfaction");
        satisfaction.satisfactionCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, -1));
        satisfaction.Engine = engine;
        // Tier borders in ascending order; the tests expect -20 to give the first face and bonus
        // 0, -5 the bonus 10, 5 the third face and bonus 25, and 15 the fourth face and bonus 50.
        satisfaction.SatisfactionLevels = new float[] { -10, 0, 10, 20 };
        satisfaction.image = New<Image>("Passenger face");
        satisfaction.satsifactionText = New<Text>("Satisfaction");
        satisfaction.satisfactions = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        satisfaction.satisfactionBonusPoints = new float[] { 0, 10, 25, 50 };
        // Symmetric around zero: 0.5 from -0.2 to 0.2, falling to -1 at ±0.5 and -2 at ±1, so 0.35
        // gives 0.5 - 1.5 × 0.5 = -0.25.
        satisfaction.satisfactionAccelerationCurve = new AnimationCurve(new Keyframe(-1, -2), new Keyframe(-0.5f, -1),
            new Keyframe(-0.2f, 0.5f), new Keyframe(0.2f, 0.5f), new Keyframe(0.5f, -1), new Keyframe(1, -2));
        // The tests expect this curve, once a frame has run, to give 90 at -5 and -90 at 5, that
        // is halfCircleAmount at the engine's maxAcc, so these flat keys are only a starting
        // value.
        satisfaction.accelerometerCurve = new AnimationCurve(new Keyframe(-5, 0), new Keyframe(5, 0));
        satisfaction.accelerometerColors = new Gradient
        {
            colorKeys = new[]
            {
                new GradientColorKey { color = new Color(1, 0, 0, 1) },
                new GradientColorKey { color = new Color(1, 0.5f, 0, 1) },
                new GradientColorKey { color = new Color(1, 1, 0, 1) },
                new GradientColorKey { color = new Color(0, 1, 0, 1) },
            },
            alphaKeys = new[] { new GradientAlphaKey { alpha = 1 } },
        };
        satisfaction.halfCircleAmount = 90;
        satisfaction.accelerometerImage = New<Image>("Accelerometer needle");
        satisfaction.NRed = New<Image>("Dial braking red");
        satisfaction.NYellow = New<Image>("Dial braking yellow");
        satisfaction.NGreen = New<Image>("Dial green");
        satisfaction.PYellow = New<Image>("Dial accelerating yellow");
        satisfaction.PRed = New<Image>("Dial accelerating red");
        satisfaction.trendAnimator = New<Animator>("Satisfaction trend");
        satisfaction.src = New<AudioSource>("Passengers");
        satisfaction.frightened = new AudioClip();
        satisfaction.joyful = new AudioClip();

        var points = New<Points>("Points");
        points.roundPointsText = New<Text>("Round points");
        points.highScorePointsText = New<Text>("High score");
        var stationPointsPanel = New<StationPointsDisplay>("Station points panel").gameObject;
        points.stationPoints = New<Text>("Station points");
        points.happynessPoints = New<Text>("Satisfaction bonus");
        points.animator = stationPointsPanel.AddComponent<Animator>();
        // The tests expect AddPoints(100, 25), one cow and one bandit escape to total 100 + 25 +
        // 50 + 100 = 275.
        points.cowPassedPoints = 50;
        points.banditsOutrunPoints = 100;
        points.gotPointsAnimator = New<Animator>("Got points");

        var timer = New<Timer>("Timer");
        timer.timerText = timer.gameObject.AddComponent<Text>();
        timer.Engine = engine;
        timer.speedAnimationCurve = new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(1, 0.8f));
        timer.maxDistance = 5000;

        var display = New<NextStationDisplay>("Next station");
        display.text = display.gameObject.AddComponent<Text>();
        display.nextStationName = New<Text>("Next station name");
        // The first station stands at 2000; with stationDistance 3000 the next ones come at 5000,
        // 8000 and so on.
        display.station = Station();
        display.station.transform.position = new Vector3(2000, 0, 0);
        display.Engine = engine;

        New<GameOver>("Game over");

        // Nothing assigns names here: it is non-null only because AddComponent fills public fields
        // of a [Serializable] class type that has a parameterless constructor.
        StationNames names = New<StationNamesManager>("Station names").names;
        names.FirstHalfs = new[] { "Dusty", "Red", "Iron", "Coyote" };
        names.SecondHalfs = new[] { "Creek", "Gulch", "Springs", "Junction" };

        var stationSpawner = New<TrainstationSpawner>("Station spawner");
        stationSpawner.display = display;
        stationSpawner.stationDistance = 3000;

        var banditSpawner = New<BanditSpawner>("Bandit spawner");
        banditSpawner.Engine = engine;
        // BanditSpawner starts with lastSpawned at 0, so the first bandit comes once Time.time
        // reaches 30, placed 30 units behind the engine.
        banditSpawner.spawnInterval = 30;
        banditSpawner.xOffset = -30;
        points.banditSpawner = banditSpawner;

        var pools = New<PoolManager>("Pools");
        // Each Piece call builds a scenery piece; Pool switches it off and makes it that pooler's
        // prefab, with two pooled copies.
        Pool(pools.RailPooler, Piece(SpawnType.Rail, 20));
        Pool(pools.MountainPooler, Piece(SpawnType.Mountain, 100));
        Pool(pools.HillsPooler1, Piece(SpawnType.Hills, 60));
        Pool(pools.HillsPooler2, Piece(SpawnType.Hills, 60));
        Pool(pools.HillsPooler3, Piece(SpawnType.Hills, 60));
        Pool(pools.HillsPooler4, Piece(SpawnType.Hills, 60));
        Pool(pools.HillsPooler5, Piece(SpawnType.Hills, 60));
        Pool(pools.SkyPooler, Piece(SpawnType.Sky, 200));
        Pool(pools.TrainstationPool, Station());
        Pool(pools.BanditPooler, new GameObject("Bandit"));
        // These four stay active as the starting scenery, all centred at x 0, so the engine
        // overlaps each of them in the first frame.
        Piece(SpawnType.Rail, 20);
        Piece(SpawnType.Mountain, 100);
        Piece(SpawnType.Hills, 60);
        Piece(SpawnType.Sky, 200);
    }

    static T New<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    static GameObject Inactive(GameObject gameObject)
    {
        gameObject.SetActive(false);
        return gameObject;
    }

    static void Pool(Pooler pooler, GameObject prefab)
    {
        pooler.pooledObject = Inactive(prefab);
        pooler.pooledAmount = 2;
    }

    // A piece of scenery that spawns the next one width further on when the engine enters it.
    static GameObject Piece(SpawnType type, float width)
    {
        var spawner = New<RailSpawner>(type.ToString());
        spawner.type = type;
        spawner.mXOffset = width;
        // A box as wide as the piece and 1 high: a piece of width 20 at x 0 overlaps the engine's
        // 1-wide box while the engine's x is strictly between -10.5 and 10.5.
        spawner.gameObject.AddComponent<Collider2D>().size = new Vector2(width, 1);
        return spawner.gameObject;
    }

    static GameObject Station()
    {
        var stationName = New<SetStationName>("Station");
        stationName.StationName = stationName.gameObject.AddComponent<Text>();
        return stationName.gameObject;
    }
}
