/*
 * xUnit tests that drive the example scene through the stub host and then check the scripts'
 * fields. The constructor deletes the PlayerPrefs file, rebuilds the scene and runs one frame, so
 * every Awake and Start has run; xUnit makes a new instance, and so a new scene, for each test.
 * Run and Tap turn seconds into 0.02 s frames, and a tap into a Began frame followed by an Ended
 * frame. Parallel runs are off because Host, Time, Input, Social and the saved file are static and
 * shared.
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's scene: touches and frames, or the calls the scene's other parts make.
/// </summary>
public class GameTests
{
    readonly SteamEngine engine;

    public GameTests()
    {
        // Removes the saved high score so each test starts without one; deleting a missing file is
        // not an error.
        File.Delete(PlayerPrefs.path);
        GameScene.Build();
        GameScene.Step();
        engine = Object.FindObjectOfType<SteamEngine>();
    }

    static T Find<T>() where T : Component => Object.FindObjectOfType<T>();

    /// <summary>
    /// Repeats the same touches every frame until t reaches seconds, so Run(1) is about 50 frames,
    /// and with no phases those frames have no finger down.
    /// </summary>
    static void Run(float seconds, params TouchPhase[] touches)
    {
        for (float t = 0; t < seconds; t += GameScene.Frame)
            GameScene.Step(touches);
    }

    static void Tap(int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            GameScene.Step(TouchPhase.Began);
            GameScene.Step(TouchPhase.Ended);
        }
    }

    [Fact]
    public void ATapFiresTheEngineWhileAPortionOfCoalIsLeft()
    {
        // One tap raises the fire by fireUpAmount 10 and takes coalConsumption 5 of the coal,
        // leaving 95 of 100.
        Tap();
        Assert.Equal(10, engine.curTemp);
        Assert.Equal(95, engine.curCoal);
        Assert.True(engine.src.isPlaying);

        engine.curCoal = 4;
        Tap();
        Assert.Equal(4, engine.curCoal);
    }

    [Fact]
    public void HoldingBrakesAfterTheHoldTimeAndAShortPressFires()
    {
        // Three taps leave the fire at most 30 and the coal at 85; a further 0.2 s press is still
        // under the 0.3 s hold time, so there is no brake heat yet.
        Tap(3);
        GameScene.Step(TouchPhase.Began);
        Run(0.2f, TouchPhase.Stationary);
        Assert.Equal(0, engine.curBreakTemp);

        Run(0.3f, TouchPhase.Stationary);
        Assert.True(engine.curBreakTemp > 0);
        // Braking must cool the fire by more than 1 beyond the 2 per second it has lost anyway
        // since the clock started.
        Assert.True(engine.curTemp < 30 - engine.coolDownPerSecond * Time.time - 1);
        Assert.True(engine.breakParticleSystem.isPlaying);
        Assert.True(engine.sounds.breakingsrc.isPlaying);

        GameScene.Step(TouchPhase.Ended);
        Assert.False(engine.breakParticleSystem.isPlaying);
        Assert.False(engine.sounds.breakingsrc.isPlaying);
        Assert.Equal(85, engine.curCoal);

        // A 0.1 s press is under the hold time and so counts as a tap: 85 - 5 = 80.
        GameScene.Step(TouchPhase.Began);
        Run(0.1f, TouchPhase.Stationary);
        GameScene.Step(TouchPhase.Ended);
        Assert.Equal(80, engine.curCoal);
    }

    [Fact]
    public void TheEngineDrivesAtTheSpeedOfItsFire()
    {
        // Five taps give fire 50; a second later it is near 48, which the speed curve turns into
        // about (0.48 - 0.05) / 0.95 × 30 ≈ 13.5, while the acceleration is still at the maxAcc
        // cap of 5.
        Tap(5);
        Run(1);
        Assert.Equal(engine.temperatureDependedSpeed.Evaluate(engine.curTemp / engine.maxTemp), engine.speed, 0.1f);
        Assert.Equal(engine.maxAcc, engine.curAcc);

        float temp = engine.curTemp;
        Run(1);
        // Over the next second the fire loses coolDownPerSecond 2, and the acceleration turns
        // slightly negative as the speed follows.
        Assert.Equal(temp - engine.coolDownPerSecond, engine.curTemp, 0.25f);
        Assert.InRange(engine.curAcc, -1, 0);
        Assert.True(engine.transform.position.x > 0);
        Assert.Equal(engine.transform.position.x, engine.passedRange, 0.01f);
        Assert.True(engine.range > engine.speed);

        // The overheating flags are expected on at 85 of 100 and off again at 75, for fire and
        // brake alike.
        engine.curTemp = 85;
        engine.curBreakTemp = 85;
        GameScene.Step();
        Assert.Equal(true, engine.overheatingAnimator.parameters["overheating"]);
        Assert.Equal(true, engine.breakOverheatingAnimator.parameters["overheating"]);
        engine.curTemp = 75;
        engine.curBreakTemp = 75;
        GameScene.Step();
        Assert.Equal(false, engine.overheatingAnimator.parameters["overheating"]);
        Assert.Equal(false, engine.breakOverheatingAnimator.parameters["overheating"]);
    }

    [Fact]
    public void FiringPastMaxTempExplodesTheEngine()
    {
        // Ten taps bring the fire exactly to maxTemp 100 without an explosion; the eleventh goes
        // over it and ends the round.
        Tap(10);
        Assert.False(GameOver.Instance.gameOver);
        Tap();
        Assert.True(GameOver.Instance.gameOver);
        Assert.Equal(0, engine.speed);
        Assert.True(engine.deadTrain.activeSelf);
        Assert.False(engine.Coal.activeSelf);
        Assert.False(engine.rendererer.enabled);
        // A tap after the explosion takes no coal: the eleven earlier taps took 55, leaving 45.
        Tap();
        Assert.Equal(45, engine.curCoal);
        Sounds sounds = engine.sounds;
        Assert.False(sounds.steamingsrc.isPlaying || sounds.breakingsrc.isPlaying || sounds.whistlesrc.isPlaying);
    }

    [Fact]
    public void CoalIsFilledUpToTheMaximum()
    {
        engine.curCoal = 50;
        engine.FillCoal(20);
        Assert.Equal(70, engine.curCoal);
        Assert.True(engine.coalsrc.isPlaying);
        // 70 + 40 would be 110, so the fill stops at maxCoal 100.
        engine.FillCoal(40);
        Assert.Equal(100, engine.curCoal);
    }

    [Fact]
    public void PassengersLikeAModerateSpeed()
    {
        var passengers = Find<PassengerSatisfaction>();
        Tap(5);
        Run(5);
        Assert.True(passengers.Satisfaction > 0);
        Assert.Equal(passengers.Satisfaction.ToString(), passengers.satsifactionText.text);

        passengers.Satisfaction = 0;
        // With full fire, satisfaction is expected to drop below zero within three seconds.
        engine.curTemp = 100;
        Run(3);
        Assert.True(passengers.Satisfaction < 0);
    }

    [Fact]
    public void TheFaceFollowsTheSatisfactionTier()
    {
        var passengers = Find<PassengerSatisfaction>();
        passengers.Satisfaction = -20;
        GameScene.Step();
        Assert.Same(passengers.satisfactions[0], passengers.image.sprite);
        Assert.Same(passengers.frightened, passengers.src.clip);
        Assert.True(passengers.src.isPlaying);

        passengers.Satisfaction = 5;
        GameScene.Step();
        Assert.Same(passengers.satisfactions[2], passengers.image.sprite);
        Assert.Null(passengers.src.clip);

        passengers.Satisfaction = 15;
        GameScene.Step();
        Assert.Same(passengers.satisfactions[3], passengers.image.sprite);
        Assert.Same(passengers.joyful, passengers.src.clip);
    }

    [Fact]
    public void TheDialSegmentsTileItsArc()
    {
        var passengers = Find<PassengerSatisfaction>();
        // Starts at halfCircleAmount 90; each segment must begin where the one before ended, at
        // its angle minus its fill times 360, and the last must end at 270, which is -90.
        float end = passengers.halfCircleAmount;
        foreach (var segment in new[] { passengers.NRed, passengers.NYellow, passengers.NGreen, passengers.PYellow, passengers.PRed })
        {
            Assert.Equal((end + 360) % 360, segment.transform.rotation.eulerAngles.z, 3);
            end = segment.transform.rotation.eulerAngles.z - segment.fillAmount * 360;
        }
        Assert.Equal(360 - passengers.halfCircleAmount, (end + 360) % 360, 3);
        Assert.Equal(passengers.halfCircleAmount, passengers.accelerometerCurve.Evaluate(-engine.maxAcc));
        Assert.Equal(-passengers.halfCircleAmount, passengers.accelerometerCurve.Evaluate(engine.maxAcc));
    }

    /// <summary>
    /// The row -5 lies between the borders -10 and 0, so it earns the second bonus, 10.
    /// </summary>
    [Theory]
    [InlineData(-20, 0)]
    [InlineData(-5, 10)]
    [InlineData(5, 25)]
    [InlineData(15, 50)]
    public void TheBonusIsTheTiersAndResetsSatisfaction(float satisfaction, float bonus)
    {
        var passengers = Find<PassengerSatisfaction>();
        passengers.Satisfaction = satisfaction;
        Assert.Equal(bonus, passengers.GetSatisfactionBonusPoints());
        Assert.Equal(0, passengers.Satisfaction);
    }

    [Fact]
    public void PointsRaiseTheHighScoreThatANewSceneShows()
    {
        Points points = Points.Instance;
        points.AddPoints(100, 25);
        points.CowPassed();
        // Passing a cow restarts the bandit interval from the current time.
        Assert.Equal(Time.time, Find<BanditSpawner>().lastSpawned);
        points.BanditsOutrun();
        GameScene.Step();
        Assert.Equal("100", points.stationPoints.text);
        Assert.Equal("25", points.happynessPoints.text);
        Assert.Equal("275", points.roundPointsText.text);
        Assert.Equal("275", points.highScorePointsText.text);

        // Build clears the host but not the PlayerPrefs file, so the new round shows 10 points
        // beside the saved best of 275.
        GameScene.Build();
        GameScene.Step();
        Points.Instance.AddPoints(10, 0);
        GameScene.Step();
        Assert.Equal("10", Points.Instance.roundPointsText.text);
        Assert.Equal("275", Points.Instance.highScorePointsText.text);
    }

    [Fact]
    public void EachStopSpawnsTheNextStationAndSetsTheArrivalTime()
    {
        var display = Find<NextStationDisplay>();
        GameObject first = display.station;
        // Adding points and then hiding them counts as a stop, which moves the next station from
        // 2000 to 2000 + 3000 = 5000; the engine is still near x 0, hence 5.00 km.
        Points.Instance.AddPoints(10, 0);
        Points.Instance.HideStationPoints();
        GameScene.Step();
        Assert.NotSame(first, display.station);
        Assert.Equal("5.00", display.text.text);
        Assert.Equal(display.station.GetComponentInChildren<SetStationName>().StationName.text, display.nextStationName.text);
        Assert.Contains(" ", display.nextStationName.text);
        Assert.Equal("03:29", Find<Timer>().timerText.text);

        // Hiding the points again without new points spawns nothing, so the station stays at 5000;
        // the next stop moves it on to 8000.
        Points.Instance.HideStationPoints();
        Assert.Equal(5000, display.station.transform.position.x);
        Points.Instance.AddPoints(10, 0);
        Points.Instance.HideStationPoints();
        Assert.Equal(8000, display.station.transform.position.x);
    }

    [Fact]
    public void TheTimerCountsDownAndEndsTheRound()
    {
        var timer = Find<Timer>();
        timer.StartStartTimer();
        GameScene.Step();
        // 01:40 is 100 seconds; 41 s later 59 remain, and 60 s more run the clock out.
        Assert.Equal("01:40", timer.timerText.text);
        Run(41);
        Assert.Equal("00:59", timer.timerText.text);
        Assert.False(GameOver.Instance.gameOver);
        Run(60);
        Assert.True(GameOver.Instance.gameOver);
    }

    [Fact]
    public void AStationNameIsTwoHalvesWithinTheLength()
    {
        StationNames names = StationNamesManager.Instance.names;
        names.FirstHalfs = new[] { "Dusty", "Red" };
        names.SecondHalfs = new[] { "Creek" };
        // Dusty Creek has 11 characters and Red Creek 9, so only Red Creek fits a length of 9.
        Assert.Equal("Red Creek", names.GetCombinedStationName(9));
        Assert.Contains(names.GetCombinedStationName(), new[] { "Dusty Creek", "Red Creek" });
    }

    [Fact]
    public void DrivingPastScenerySpawnsTheNextPiecesAhead()
    {
        PoolManager pools = PoolManager.Instance;
        // Full fire for four seconds; each expected x is a whole number of piece widths from 0:
        // rail 6 × 20, mountain 2 × 100, hills 3 × 60 and sky 2 × 200.
        engine.curTemp = 100;
        Run(4);
        Assert.True(Spawned(120, pools.RailPooler));
        Assert.True(Spawned(200, pools.MountainPooler));
        Assert.True(Spawned(180, pools.HillsPooler1, pools.HillsPooler2, pools.HillsPooler3, pools.HillsPooler4, pools.HillsPooler5));
        Assert.True(Spawned(400, pools.SkyPooler));
    }

    static bool Spawned(float x, params Pooler[] pools) =>
        pools.SelectMany(pool => pool.pooledObjects).Any(piece => piece.activeSelf && piece.transform.position.x == x);

    [Fact]
    public void ABanditSpawnsOnceTheIntervalHasPassed()
    {
        var bandits = PoolManager.Instance.BanditPooler.pooledObjects;
        // Counting the constructor's frame, 29 s keeps Time.time under the 30 s interval; 1.1 s
        // more crosses it once, so exactly one bandit is active.
        Run(29);
        Assert.DoesNotContain(bandits, bandit => bandit.activeSelf);
        Run(1.1f);
        Assert.Single(bandits, bandit => bandit.activeSelf);
    }

    [Fact]
    public void SteamingFollowsTheSpeedBand()
    {
        Sounds sounds = engine.sounds;
        // Fire at 20, 50 and 90 picks the slow, mid and fast clips; 4 is under the 5% at which the
        // engine moves, so it idles.
        foreach (var (temp, clip) in new[] { (20, sounds.slow), (50, sounds.mid), (90, sounds.fast), (4, sounds.idle) })
        {
            engine.curTemp = temp;
            GameScene.Step();
            Assert.Same(clip, sounds.steamingsrc.clip);
            Assert.True(sounds.steamingsrc.isPlaying);
        }
        Assert.Same(sounds.idleGroup, sounds.steamingsrc.outputAudioMixerGroup);

        engine.curTemp = 0;
        GameScene.Step();
        Assert.False(sounds.steamingsrc.isPlaying);
        sounds.Whistle();
        Assert.True(sounds.whistlesrc.isPlaying);
    }

    [Fact]
    public void SmokeFireAndGaugesFollowTheEngine()
    {
        var smoke = Find<SmokeEnabler>();
        Assert.True(smoke.particleSys.isStopped);
        Tap(5);
        Assert.True(smoke.particleSys.isPlaying);
        Assert.Equal(255, smoke.fire.color.a);
        var meter = Find<SpeedMeter>();
        Assert.Equal(meter.curve.Evaluate(engine.speed), meter.pointer.transform.rotation.eulerAngles.z, 3);
        Assert.Equal(engine.speed / 10, Find<LocomotiveAnimationSpeed>().WagonAnimator.speed, 3);

        engine.curTemp = 0;
        GameScene.Step();
        Assert.True(smoke.particleSys.isStopped);
        Assert.Equal(0, smoke.fire.color.a);
    }

    [Fact]
    public void SignedInPlayersHaveTheirAchievementsAndBestScoreReported()
    {
        var progress = PlayGamesPlatform.Instance.progress;
        // The progress dictionary is static and outlives a scene, so it is cleared first.
        progress.Clear();
        Points.Instance.CowPassed();
        Assert.Empty(progress);

        Social.localUser.authenticated = true;
        try
        {
            Points.Instance.CowPassed();
            Points.Instance.BanditsOutrun();
            engine.curTemp = 101;
            GameScene.Step();
            Assert.Equal(new[] { "BANDITS_OUTRUN_ACHIEVEMENT_ID", "COW_PASSED_ACHIEVEMENT_ID", "ENGINE_EXPLODED_ACHIEVEMENT_ID" }, progress.Keys.OrderBy(id => id));
            // The best score is the whole round: 50 from the cow passed while signed out, plus 50
            // and 100 while signed in, makes 200.
            Assert.Equal(200, Social.scores["HIGHSCORE_LEADERBOARD_ID"]);
        }
        finally
        {
            // The signed-in flag is static, so it is reset even when an assertion fails.
            Social.localUser.authenticated = false;
        }
    }
}
