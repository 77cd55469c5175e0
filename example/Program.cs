// The host's part: loads the game's start as Unity loads a scene, plays five seconds of frames and
// prints where the traffic is once a second.
using System;
using UnityEngine;

Host.Clear();
GameStart start = new GameObject("Scene").AddComponent<GameStart>();
for (int second = 1; second <= 5; second++)
{
    Host.Run(50);
    Console.WriteLine("-- " + second + " s");
    foreach (TrafficBase car in start.traffic)
    {
        string state = car.gameObject.activeSelf ? "on the road" : "off the road";
        Console.WriteLine(car.gameObject.name + ": lane " + car.currentLane + ", at " + car.transform.position + ", " + state);
    }
}
GameData data = GameData.Instance;
Console.WriteLine("Coins " + data.curCoin + ", experience " + data.curExperience + ", beaten " + data.BeatEnemyCountChange);
