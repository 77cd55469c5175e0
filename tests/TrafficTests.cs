/*
 * Checks traffic car behaviour through the game's own start-up path. Each test first calls
 * Scene.Car, which resets GameData and the world and builds the managers, the player at the origin
 * and one car; any further cars come from GameStart.CreateCar after that call, since a later reset
 * would clear them. Tests then advance frames with Host.Run or call car methods directly, and
 * compare lane, position, velocity, active state and GameData counters. Scene.Log captures Console
 * output so tests can look for the effects and sounds the managers report.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class TrafficTests
{
    /// <summary>
    /// Read on every use rather than cached, so each assertion sees the GameData instance as it
    /// stands after the latest reset.
    /// </summary>
    private static GameData Data => GameData.Instance;
    private static int CrashFly => PlayerController.Instance.ContinueCrashFlyCarCount;

    [Fact]
    public void DrivesInTheNearestLaneAtMaxSpeedAndTurnsOneLaneOver()
    {
        // Scene.Car has already placed the car in lane 1; moving it to x = -2.5 before Init checks
        // that Init picks the nearest lane, lane 0 at about x = -3.5, instead of keeping the lane
        // it was made in.
        TrafficBase car = Scene.Car(1, 50);
        Rigidbody rb = car.GetComponent<Rigidbody>();
        rb.position = new Vector3(-2.5f, 0, 50);
        car.startSpeed = 5;
        car.Init();
        Assert.Equal(0, car.currentLane);
        // Over 75 frames the car has to settle onto its lane line and speed up from startSpeed 5
        // to about 10, the same velocity that later tests read back as the cruising value after
        // Init.
        Host.Run(75);
        Assert.InRange(rb.position.x, -3.6f, -3.4f);
        Assert.InRange(rb.velocity.z, 9.8f, 10.2f);
        // From lane 0 a turn to the left has no lane to go to, so the car is expected to stay in
        // lane 0.
        car.CollisionChangeLane(false);
        Host.Run(1);
        Assert.Equal(0, car.currentLane);
        car.CollisionChangeLane(true);
        Host.Run(2);
        // A second right turn two frames into the first still ends in lane 1 at x ≈ 0, so a turn
        // already under way moves the car only one lane.
        car.CollisionChangeLane(true);
        Host.Run(60);
        Assert.Equal(1, car.currentLane);
        Assert.InRange(rb.position.x, -0.1f, 0.1f);
    }

    [Fact]
    public void ExplodesOffTheRoad()
    {
        TrafficBase car = Scene.Car(2, 20);
        // x = 6.1 lies past the road edge. One frame is enough for the car to explode, and that
        // explosion pays out the 2 coins.
        car.transform.position = new Vector3(6.1f, 0, 20);
        Host.Run(1);
        Assert.True(car.bExplode);
        Assert.Equal(2, Data.curCoin);
    }

    [Fact]
    public void ChangesLaneOnceThePlayerIsNearAndLightsThatSideForOneSecond()
    {
        TrafficBase car = Scene.Car(0, 35, true);
        // The car is only 35 ahead of the player at the origin, which is near enough for it to
        // move from lane 0 to lane 1 within 6 frames. Only the right-hand light is lit.
        Host.Run(6);
        Assert.Equal(1, car.currentLane);
        Assert.True(car.rightLightGO.activeSelf);
        Assert.False(car.leftLightGO.activeSelf);
        // After 61 frames in all, the light is off again and the car sits on the lane 1 line.
        Host.Run(55);
        Assert.False(car.rightLightGO.activeSelf);
        Assert.InRange(car.transform.position.x, -0.5f, 0.5f);
    }

    [Fact]
    public void LaneChangeNeedsThePlayerNearAFreeSideAndALaneAndIsTriedOnce()
    {
        // far is too far from the player, edge has no lane on its outer side, and blocked has
        // blocker alongside it in lane 1. blocker is switched off after 6 frames, yet blocked
        // still stays in lane 0, because the lane change was already tried once and refused.
        TrafficBase far = Scene.Car(0, 60, true);
        TrafficBase edge = GameStart.CreateCar(2, 20, true);
        TrafficBase blocked = GameStart.CreateCar(0, 30, true);
        TrafficBase blocker = GameStart.CreateCar(1, 30, false);
        Host.Run(6);
        blocker.gameObject.SetActive(false);
        Host.Run(6);
        Assert.Equal((0, 2, 0), (far.currentLane, edge.currentLane, blocked.currentLane));
    }

    [Fact]
    public void PlayerSideHitShovesTheCarAwayAndTurnsIt()
    {
        TrafficBase car = Scene.Car(1, 5, false, 10);
        StringWriter log = Scene.Log();
        // With the player at x = -2.1 moving right at 5, it strikes the car's left side within 3
        // frames. The car is pushed into lane 2 with positive x velocity, and the log shows an
        // explosion effect and the Bomb sound.
        PlayerController.Instance.transform.position = new Vector3(-2.1f, 0, 5);
        PlayerController.Instance.Rb.velocity = new Vector3(5, 0, 10);
        Host.Run(3);
        Assert.Equal(2, car.currentLane);
        Assert.True(car.GetComponent<Rigidbody>().velocity.x > 0);
        Assert.Contains("explosion", log.ToString());
        Assert.Contains("play Bomb", log.ToString());
    }

    [Fact]
    public void CollisionCases()
    {
        TrafficBase car = Scene.Car(1, 20);
        Rigidbody rb = car.GetComponent<Rigidbody>();
        GameObject player = PlayerController.Instance.gameObject;
        TrafficBase other = GameStart.CreateCar(0, 60, false);
        GameObject jump = new GameObject("Jump");
        jump.tag = "ItemCar";
        jump.AddComponent<Rigidbody>();
        jump.AddComponent<JumpTraffic>();
        // Calls Init before each hit so that velocity (0, 0, 10) and the turn flags start fresh.
        // It then sets bExplode, feeds a collision with a single contact normal straight into
        // OnCollisionEnter, and returns the velocity that results.
        Vector3 Hit(GameObject from, float normalX, float normalZ, bool exploded = false)
        {
            car.Init();
            car.bExplode = exploded;
            ContactPoint contact = new ContactPoint { normal = new Vector3(normalX, 0, normalZ) };
            car.OnCollisionEnter(new Collision { gameObject = from, contacts = new[] { contact } });
            return rb.velocity;
        }

        // A side hit from the player shoves the car 3 along the contact normal, and a side hit
        // from another car shoves it only 1.
        Assert.Equal(-3, Hit(player, -1, 0).x, 3);
        Assert.True(car.isTurnLeft);
        // A front or back hit shoves the car to either side at random.
        float[] shoves = new float[50];
        // Fifty front hits make it all but certain that both random directions turn up, each with
        // a sideways shove of 1.5.
        for (int i = 0; i < shoves.Length; i++) shoves[i] = Hit(player, 0, 1).x;
        Assert.Contains(1.5f, shoves);
        Assert.Contains(-1.5f, shoves);
        Assert.Equal(1, Hit(other.gameObject, 1, 0).x, 3);
        Assert.True(car.isTurnRight);
        // Car-on-car hits give a front hit a sideways push of 0.5 either way, and a rear hit
        // leaves a forward z of 1.
        Assert.Equal(0.5f, Mathf.Abs(Hit(other.gameObject, 0, 1).x), 3);
        Assert.Equal(1, Hit(other.gameObject, 0, -1).z, 3);
        // A hit from an untagged object, or from the player on a car that has already exploded,
        // leaves the cruising velocity unchanged.
        Assert.Equal(new Vector3(0, 0, 10), Hit(new GameObject("Wall"), 1, 0));
        Assert.Equal(new Vector3(0, 0, 10), Hit(player, 1, 0, true));
        Assert.False(other.bExplode);
        // While isJumpTraffic is set, it is the other car that explodes. An object tagged ItemCar
        // that carries JumpTraffic makes this car explode.
        car.isJumpTraffic = true;
        Hit(other.gameObject, 0, -1);
        Assert.True(other.bExplode);
        car.isJumpTraffic = false;
        Hit(jump, 0, -1);
        Assert.True(car.bExplode);
    }

    [Fact]
    public void ExplodingFlingsTheCarRewardsOnceAndHidesItAfterTwoAndAHalfSeconds()
    {
        TrafficBase car = Scene.Car(1, 20);
        car.CarExplode(40, car.transform.position + car.transform.forward);
        // The second CarExplode must not pay out again. The counters show a single reward of 2
        // coins, 10 experience, 1 beaten enemy and 1 crash-fly count.
        car.CarExplode(40, car.transform.position + car.transform.forward);
        Assert.True(car.GetComponent<Rigidbody>().velocity.z > 100);
        Assert.Equal((2, 10, 1, 1), (Data.curCoin, Data.curExperience, Data.BeatEnemyCountChange, CrashFly));
        Assert.False(car.shadowTran.gameObject.activeSelf);
        // The car is still active after 120 frames and gone by 130, which brackets the
        // two-and-a-half-second delay in the test's name.
        Host.Run(120);
        Assert.True(car.gameObject.activeSelf);
        Host.Run(10);
        Assert.False(car.gameObject.activeSelf);
    }

    [Fact]
    public void ExplodedJumpCarsCountAsJumpMissionAndHighOrWideCarsHideAtOnce()
    {
        TrafficBase jump = Scene.Car(1, 50);
        jump.trafficType = TrafficBase.TrafficType.Jump;
        TrafficBase wide = GameStart.CreateCar(2, 50, false);
        // The two explosions together add one JumpMission and one BeatEnemyCountChange.
        jump.CarExplode(40, Vector3.zero);
        wide.CarExplode(40, Vector3.zero);
        Assert.Equal((1, 1), (Data.JumpMission, Data.BeatEnemyCountChange));
        // A height of 18 or a sideways offset of 26 hides the exploded car on the very next frame,
        // without waiting for the delay.
        jump.transform.position = new Vector3(0, 18, 100);
        wide.transform.position = new Vector3(26, 0, 100);
        Host.Run(1);
        Assert.False(jump.gameObject.activeSelf);
        Assert.False(wide.gameObject.activeSelf);
    }

    [Fact]
    public void LandingOnACarLaunchesItAlongTheJumpAngleAndGivesEnergyUnlessSharpshifting()
    {
        TrafficBase car = Scene.Car(1, 20);
        Data.AddEnergyValue = 5;
        // An argument of 90 gives velocity x = 90 and y = 60. Power goes from 0 to 55, which is 50
        // plus the AddEnergyValue of 5.
        car.OnPlayerEndJump(90);
        Vector3 velocity = car.GetComponent<Rigidbody>().velocity;
        Assert.Equal(90, velocity.x, 2);
        Assert.Equal(60, velocity.y, 2);
        Assert.Equal((2, 10, 1, 55f), (Data.curCoin, Data.curExperience, Data.BeatEnemyCountChange, Data.Power));
        PlayerController.Instance.IsSharpshifting = true;
        // While the player is sharpshifting, a landing still adds 2 coins (for 4 in total), but
        // Power stays at 55.
        GameStart.CreateCar(0, 20, false).OnPlayerEndJump(0);
        Assert.Equal((4, 55f), (Data.curCoin, Data.Power));
    }

    [Fact]
    public void ShootingLaunchesTheCarOnce()
    {
        TrafficBase car = Scene.Car(1, 20);
        StringWriter log = Scene.Log();
        car.OnShoot();
        // Only the first shot counts. It leaves forward speed 210 and a single reward, and the log
        // reports the driver crashing.
        car.OnShoot();
        Assert.Equal(210, car.GetComponent<Rigidbody>().velocity.z, 2);
        Assert.Equal((10, 1, 1), (Data.curExperience, Data.BeatEnemyCountChange, CrashFly));
        Assert.Contains("Driver crashes", log.ToString());
    }

    [Fact]
    public void TankShotMakesTheCarVanish()
    {
        TrafficBase car = Scene.Car(1, 20);
        car.OnTankShot();
        Assert.False(car.gameObject.activeSelf);
    }

    [Fact]
    public void FiretruckStopsTheCarAndPushesItAsideAndForward()
    {
        TrafficBase car = Scene.Car(1, 20);
        car.OnFiretruckHit();
        Vector3 velocity = car.GetComponent<Rigidbody>().velocity;
        // The firetruck hit replaces the cruising velocity outright, leaving x = -20.02 and z =
        // 60.
        Assert.Equal(-20.02f, velocity.x, 3);
        Assert.Equal(60, velocity.z, 3);
    }

    [Fact]
    public void AbsorbedCarShrinksTowardTheTargetOnceThenHides()
    {
        TrafficBase car = Scene.Car(1, 20);
        Transform target = PlayerController.Instance.transform;
        car.AbsorbEffect(target);
        // The repeated AbsorbEffect call must not start a second effect. After 5 frames the car is
        // smaller and has moved back toward the player at z = 0.
        car.AbsorbEffect(target);
        Host.Run(5);
        Assert.True(car.transform.localScale.x < 1);
        Assert.True(car.transform.position.z < 20);
        // By frame 20 the car is hidden and its scale is back to 1, so a reused car starts at full
        // size. The reward counted once is 3 coins.
        Host.Run(15);
        Assert.False(car.gameObject.activeSelf);
        Assert.Equal(1, car.transform.localScale.x);
        Assert.Equal((3, 1, 1), (Data.curCoin, Data.BeatEnemyCountChange, CrashFly));
    }

    [Fact]
    public void AttackLaunchesACarBesideThePlayerAfterTheDelayWithALightShake()
    {
        TrafficBase car = Scene.Car(2, 2, false, 10);
        PlayerController.Instance.transform.position = new Vector3(1, 0, 0);
        // Power rises by 50 straight away and only once. The launch itself waits for the 0.1
        // delay, so frames must run before the velocity is checked.
        car.BeAttack(false, 0.1f, true);
        car.BeAttack(false, 0.1f, true);
        Assert.Equal(50, Data.Power);
        float shake = 0;
        for (int i = 0; i < 20; i++)
        {
            Host.Run(1);
            // Records the camera's furthest distance from the origin over 20 frames. The test
            // expects it between 0.01 and 0.6, a light shake.
            shake = Math.Max(shake, CameraFollow.Instance.transform.position.magnitude);
        }
        Vector3 velocity = car.GetComponent<Rigidbody>().velocity;
        Assert.Equal(26, velocity.x, 2);
        Assert.Equal(205, velocity.z, 2);
        Assert.Equal((1, 1), (Data.BeatEnemyCountChange, CrashFly));
        // The attack leaves the player's own forward speed of 10 unchanged.
        Assert.Equal(10, PlayerController.Instance.Rb.velocity.z);
        Assert.InRange(shake, 0.01f, 0.6f);
    }

    [Fact]
    public void AttackMissesCarsOutOfReachButStillGivesEnergy()
    {
        TrafficBase inLine = Scene.Car(1, 5);
        TrafficBase wide = GameStart.CreateCar(2, 5, false);
        TrafficBase far = GameStart.CreateCar(0, 20, false);
        PlayerController.Instance.transform.position = new Vector3(-0.2f, 0, 0);
        foreach (TrafficBase car in new[] { inLine, wide, far })
        {
            // Each of the three calls adds 50 Power (150 in total), yet none of these cars is
            // launched or counted as beaten.
            car.BeAttack(true, 0.1f, false);
        }
        Host.Run(20);
        Assert.Equal((150f, 0), (Data.Power, Data.BeatEnemyCountChange));
        Assert.All(new[] { inLine, wide, far }, car => Assert.Equal(new Vector3(0, 0, 10), car.GetComponent<Rigidbody>().velocity));
    }

    [Fact]
    public void OnlyOrdinaryCarsOnTheRoadCanBeAttacked()
    {
        TrafficBase car = Scene.Car(1, 20);
        bool Can(TrafficBase.TrafficType type)
        {
            // Init resets the car's state before the type is set, so earlier calls do not affect
            // the next check. The calls on the following lines use this reset and ignore the
            // return value.
            car.Init();
            car.trafficType = type;
            return car.CanBeAttack();
        }
        Assert.True(Can(TrafficBase.TrafficType.Normal) && Can(TrafficBase.TrafficType.Police) && Can(TrafficBase.TrafficType.Strong));
        Assert.False(Can(TrafficBase.TrafficType.Boss) || Can(TrafficBase.TrafficType.Bus) || Can(TrafficBase.TrafficType.Jump));
        Can(TrafficBase.TrafficType.Normal);
        car.OnShoot();
        Assert.False(car.CanBeAttack());
        Can(TrafficBase.TrafficType.Normal);
        car.CarExplode(40, Vector3.zero);
        Assert.False(car.CanBeAttack());
    }

    [Fact]
    public void PauseFreezesCarsAndTheirCountdownThenResumesTheirVelocity()
    {
        TrafficBase car = Scene.Car(1, 50);
        TrafficBase exploded = GameStart.CreateCar(1, 70, false);
        exploded.CarExplode(40, Vector3.zero);
        // The exploded car runs one frame before the pause. Once the pause ends it needs the
        // remaining frames of its delay, which fall inside the 130 that follow.
        Host.Run(1);
        Vector3 at = car.transform.position;
        Data.IsPause = true;
        Host.Run(150);
        Assert.Equal(at, car.transform.position);
        Assert.True(exploded.gameObject.activeSelf);
        Data.IsPause = false;
        // Read before any frame has run since the pause was lifted, so the car already has its
        // cruising velocity back.
        Assert.Equal(new Vector3(0, 0, 10), car.GetComponent<Rigidbody>().velocity);
        Host.Run(130);
        Assert.True(car.transform.position.z > at.z);
        Assert.False(exploded.gameObject.activeSelf);
    }

    [Fact]
    public void CarTenBehindThePlayerRetiresAndAPoliceCarStopsItsSiren()
    {
        TrafficBase car = Scene.Car(1, 20);
        car.trafficType = TrafficBase.TrafficType.Police;
        StringWriter log = Scene.Log();
        // The car has moved only slightly past z = 20, so a player at z = 31 is a little more than
        // 10 ahead of it, which is enough to retire the car on the next frame.
        PlayerController.Instance.transform.position = new Vector3(0, 0, 31);
        Host.Run(1);
        Assert.False(car.gameObject.activeSelf);
        Assert.Contains("stop PoliceCar", log.ToString());
    }

    [Fact]
    public void TakenItemLeavesTheRoad()
    {
        TrafficBase car = Scene.Car(1, 20);
        // Taking the item switches the car off straight away, without running a frame.
        car.GetItem();
        Assert.False(car.gameObject.activeSelf);
    }
}
