using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in's world is one, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Scene
{
    // An empty world and fresh game data.
    public static void Reset()
    {
        Host.Clear();
        GameData data = GameData.Instance;
        data.IsPause = data.isBossModel = false;
        data.curCoin = data.curExperience = data.JumpMission = data.BeatEnemyCountChange = 0;
        data.Power = data.AddEnergyValue = 0;
    }

    // The managers, the player at the origin with its mecha, and one car, made as the start makes them.
    public static TrafficBase Car(int lane, float z, bool isChangeLane = false, float playerSpeed = 0)
    {
        Reset();
        GameStart.CreateManagers();
        GameStart.CreatePlayer(playerSpeed);
        return GameStart.CreateCar(lane, z, isChangeLane);
    }

    // What the managers write from now on.
    public static StringWriter Log()
    {
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        return log;
    }
}
