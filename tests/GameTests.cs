using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    [Fact]
    public void TapFiresTheEngine()
    {
        Host.Reset();
        new GameObject("GameOver").AddComponent<GameOver>();
        Host.Step(0.02f);
        var engineObject = new GameObject("Engine");
        var engine = engineObject.AddComponent<SteamEngine>();
        engine.src = engineObject.AddComponent<AudioSource>();
        engine.TrainManAnimator = engineObject.AddComponent<Animator>();
        engine.fireUpAmount = 10;
        engine.curCoal = 100;
        engine.coalConsumption = 5;

        engine.FireUp();

        Assert.Equal(10, engine.curTemp);
        Assert.Equal(95, engine.curCoal);
        Assert.True(engine.src.isPlaying);
    }
}
