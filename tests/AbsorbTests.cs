using System.Linq;
using UnityEngine;
using Xunit;

public class AbsorbTests
{
    [Fact]
    public void MechaArmsAfterOneSecondAndAbsorbsTheCarsAheadOnItsLayer()
    {
        TrafficBase near = Scene.Car(1, 10);
        TrafficBase beyond = GameStart.CreateCar(0, 80, false);
        TrafficBase otherLayer = GameStart.CreateCar(2, 10, false);
        otherLayer.gameObject.layer = 0;
        Host.Run(45);
        Assert.True(near.gameObject.activeSelf);
        Host.Run(30);
        Assert.False(near.gameObject.activeSelf);
        Assert.True(beyond.gameObject.activeSelf && otherLayer.gameObject.activeSelf);
    }

    [Fact]
    public void MechaStaysOffInBossModeAndStopsWhenTheBossModeEnergyEnds()
    {
        Scene.Reset();
        GameData.Instance.isBossModel = true;
        GameStart.CreateManagers();
        GameStart.CreatePlayer(0);
        TrafficBase car = GameStart.CreateCar(1, 10, false);
        Host.Run(75);
        Assert.True(car.gameObject.activeSelf);

        Scene.Car(1, 60);
        Host.Run(60);
        PlayerController.Instance.GetComponent<Absorb>().StopEffectInBossModel();
        car = GameStart.CreateCar(1, 10, false);
        Host.Run(30);
        Assert.True(car.gameObject.activeSelf);
    }

    [Fact]
    public void StartSetsTheGameGoing()
    {
        Scene.Reset();
        GameStart start = new GameObject("Scene").AddComponent<GameStart>();
        Host.Run(250);
        Assert.Equal(new[] { false, false, false, true }, start.traffic.Select(car => car.gameObject.activeSelf));
        Assert.Equal(1, start.traffic[1].currentLane);
        Assert.Equal((9, 3), (GameData.Instance.curCoin, GameData.Instance.BeatEnemyCountChange));
    }
}
