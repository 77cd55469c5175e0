/*
 * Drives one traffic car as a physics body. FixedUpdate steers it toward the x centre of its
 * currentLane and holds it near maxSpeed, while Update culls it once it falls behind the player
 * and periodically tries a single scripted lane change. Collisions with the player or other cars,
 * and hits from shooting, jumping, attacks, fire trucks, tanks and absorbing, knock it aside or
 * take it out of play. Several of these paths free the rigidbody constraints and start CheckHide,
 * which deactivates the object later, and they credit rewards to GameData and the player counters.
 * Init recomputes the lane and resets the flags and tuning values that the other paths change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrafficBase : ItemBase
{
    /// <summary>
    /// Also scales the sideways ray in CheckChangeLane, at 3.4 units per lane.
    /// </summary>
    public int changeLaneCount = 1; //同时切换的车道数//
    public bool isChangeLane = false;
    public bool isChangeLaneRight = true;
    /// <summary>
    /// Armed by Init from isChangeLane and cleared after the first check made within range of the
    /// player, so each Init allows at most one scripted lane change attempt.
    /// </summary>
    protected bool isChangeLaneCheck = false;

    public bool isTurnLeft = false;
    public bool isTurnRight = false;

    public float checkChangeLaneDis = 40;
    public float forwardAcc = 5;

    public int currentLane = 1;
    public int targetLane = 1;
    /// <summary>
    /// This is the last lane the car was settled on. UpdateForce uses it to refuse new lane
    /// requests mid-change, except a turn back to this lane.
    /// </summary>
    protected int prevLane = 1;
    protected bool isOnLane = true;

    public float sideAcc = 40;
    public float sideAcc2 = 20;

    public float laneDelta = 0.5f;
    public float laneDelta2 = 0.1f;
    public float rotCoeff = 0.01f;

    /// <summary>
    /// sideAccRatio multiplies both side accelerations, and grip damps sideways velocity each
    /// physics step; Init resets both to fixed defaults.
    /// </summary>
    public float sideAccRatio = 1.5f;
    public float grip = 16;
    /// <summary>
    /// Frame counter that limits CheckChangeLane to every sixth Update.
    /// </summary>
    private int checkChangeLaneCount = 0;

    protected Transform selfTrans;
    protected Rigidbody rb;

    [HideInInspector]
    public bool bExplode = false;

    public float startSpeed;
    public float maxSpeed;

    protected Vector3 startPosition;

    public Transform shadowTran;

    public TrafficType trafficType;

    public GameObject leftLightGO;
    public GameObject rightLightGO;

    private float lastLateralCollisionTime;
    public float addPowerValue = 50;
    #region 斩杀相关
    [HideInInspector]
    public bool isJumpTraffic = false;
    private NPCAnimationManager NPCAnim;
    #endregion

    #region 暂停相关
    private Vector3 pauseVelocity;
    private Vector3 pauseAngularVelocity;
    private bool isShooted;
    #endregion

    #region 被追击相关
    [HideInInspector]
    public bool isBeAttacking = false;
    private bool isLeftAttack = false;
    private float invalTime = 0;
    private bool bSlightShake = false;
    private Vector3 playerPrevVelocity;
    #endregion

    #region 吸收道具
    private float scaleSpeed = 2.5f;
    #endregion
    void OnEnable()
    {
        GameData.Instance.IsPauseChangeEvent += OnPause;
    }
    void OnDisable()
    {
        GameData.Instance.IsPauseChangeEvent -= OnPause;
    }

    /// <summary>
    /// Keeps the rigidbody's motion across a pause. Velocities are saved before the body is made
    /// kinematic, and on resume isKinematic is cleared before they are written back, so they land
    /// on a dynamic body.
    /// </summary>
    void OnPause(bool isPause)
    {
        if (isPause)
        {
            pauseVelocity = rb.velocity;
            pauseAngularVelocity = rb.angularVelocity;
            rb.Sleep();
            rb.isKinematic = true;
        }
        else
        {
            rb.isKinematic = false;
            rb.WakeUp();
            rb.velocity = pauseVelocity;
            rb.angularVelocity = pauseAngularVelocity;
        }
    }
    void Awake()
    {
        selfTrans = transform;
        rb = GetComponent<Rigidbody>();
    }

    public override void Init()
    {
        // Picks the nearest of the first three lane centres (8.75 × lanes[i]); because the test is
        // <=, a tie goes to the higher index.
        float min = float.MaxValue;
        for (int i = 0; i < 3; i++)
        {
            float dis = Mathf.Abs(8.75f * GlobalConst.lanes[i] - rb.position.x);

            if (dis <= min)
            {
                min = dis;
                currentLane = i;
            }
        }
        isChangeLaneCheck = isChangeLane;
        rb.velocity = new Vector3(0, 0, startSpeed);
        rb.angularVelocity = Vector3.zero;  //必须设置否则Rigibody上次速度不会被清除（无限制旋转）
        isTurnLeft = isTurnRight = false;
        bExplode = false;
        isShooted = false;
        isBeAttacking = false;
        // Restores the steering tuning to fixed defaults, so values set in the inspector or
        // elsewhere do not carry over past Init.
        sideAcc = 40;
        sideAcc2 = 20;

        laneDelta = 0.5f;
        laneDelta2 = 0.1f;
        rotCoeff = 0.01f;

        sideAccRatio = 1.5f;
        grip = 16;
        checkChangeLaneCount = 0;

        // Only planar sliding is allowed while driving; the launch paths later set the constraints
        // to None.
        rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY;
        rb.isKinematic = false;
        GetComponent<Collider>().enabled = true;

        rb.useGravity = true;

        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
        if (leftLightGO != null && rightLightGO != null)
        {
            leftLightGO.SetActive(false);
            rightLightGO.SetActive(false);
        }
        if (shadowTran != null)
        {
            shadowTran.gameObject.SetActive(true);
            shadowTran.localPosition = new Vector3(shadowTran.localPosition.x, 0.1f, shadowTran.localPosition.z);
        }
        // May be null; OnShoot and IEBeAttack check it before use.
        NPCAnim = transform.GetComponentInChildren<NPCAnimationManager>();
    }

    public override void GetItem()
    {
        base.GetItem();
    }

    /// <summary>
    /// Queues a one-lane move. UpdateForce consumes the flag on its next step and ignores it at an
    /// outermost lane.
    /// </summary>
    public void CollisionChangeLane(bool bright)
    {
        if (bright)
        {
            isTurnRight = true;
        }
        else
        {
            isTurnLeft = true;
        }
    }

    //速度控制//
    void FixedUpdate()
    {
        UpdateForce();
    }

    protected void UpdateForce()
    {
        // Exploded, absorbed and attacked cars, and jump traffic, are left to physics with no
        // steering.
        if (bExplode || isBeAttacking)
        {
            return;
        }
        if (isJumpTraffic)
        {
            return;
        }
        // Leaving the road band (|x| > 6) blows the car up. CarExplode sets bExplode, so later
        // steps return early.
        if (Mathf.Abs(selfTrans.position.x) > 6)
        {
            CarExplode(40, selfTrans.position + selfTrans.forward);
        }

        float dt = Time.fixedDeltaTime;

        float dx = 8.75f * GlobalConst.lanes[currentLane] - rb.position.x;  //方向：left是负值，right是正值//

        Vector3 force = new Vector3(0, 0, 0);

        // Below maxSpeed each step adds forwardAcc·dt of forward velocity, and above it brakes at
        // half that rate. For example, forwardAcc 5 and dt 0.02 give +0.1 or −0.05.
        float speed = maxSpeed;
        if (rb.velocity.z < speed)
        {
            force.z = forwardAcc * dt;
        }
        else if (rb.velocity.z > speed)
        {
            force.z = -0.5f * forwardAcc * dt;
        }
        else
        {
            force.z = 0;
        }

        // Turn flags are consumed here whether or not the move is possible; a request past an edge
        // lane leaves tempLane unchanged.
        int tempLane = currentLane;
        if (isTurnRight)
        {
            isTurnRight = false;
            if (currentLane < GlobalConst.lanes.Length - 1)
            {
                tempLane += 1;
            }
        }
        else if (isTurnLeft)
        {
            isTurnLeft = false;
            if (currentLane > 0)
            {
                tempLane -= 1;
            }
        }

        // A new lane is taken only once the car sits within 0.5 of its lane centre. Mid-change,
        // the only request accepted is one back to prevLane, which lets a collision reverse a lane
        // change. dx here is still measured to the lane from before this step's switch.
        isOnLane = Mathf.Abs(dx) < 0.5f;
        if (isOnLane)
        {
            prevLane = currentLane;
        }
        if ((currentLane == prevLane) && isOnLane)
        {
            currentLane = tempLane;
        }
        else if (tempLane == prevLane)
        {
            currentLane = tempLane;
        }

        // The side push has two bands: beyond laneDelta it uses sideAcc, between laneDelta2 and
        // laneDelta the weaker sideAcc2, and within laneDelta2 nothing. Grip then damps drift:
        // with dt 0.02, dx 2 and vx 3 the result is 40·1.5·0.02 − 3·16·0.02 = 1.2 − 0.96 = 0.24.
        if (dx > laneDelta)
        {
            force.x = sideAcc * sideAccRatio * dt;
        }
        else if (dx < -laneDelta)
        {
            force.x = -sideAcc * sideAccRatio * dt;
        }
        else if (dx > laneDelta2)
        {
            force.x = sideAcc2 * sideAccRatio * dt;
        }
        else if (dx < -laneDelta2)
        {
            force.x = -sideAcc2 * sideAccRatio * dt;
        }
        force.x -= rb.velocity.x * grip * dt;
        rb.AddForce(force, ForceMode.VelocityChange);

        // Yaws the car toward its sideways drift; with rotCoeff 0.01 and vx 5 the heading turns
        // about 2.9 degrees.
        Vector3 nextDir = new Vector3(rb.velocity.x * rotCoeff, 0, 1f);//轨道右偏//
        rb.MoveRotation(Quaternion.LookRotation(nextDir));
    }

    public void OnCollisionEnter(Collision collision)
    {
        // Only hits from the player or from objects tagged ItemCar matter, and an exploded car
        // ignores all of them.
        if (collision.gameObject.tag.CompareTo("Player") != 0 && collision.gameObject.tag.CompareTo("ItemCar") != 0) return;
        if (bExplode) return;

        // A hit is lateral when the first contact normal lies almost entirely along x, and a back
        // hit when the normal has positive z. The sign of normal.x then picks both the queued lane
        // move and the push direction.
        bool isLateralCollision = Mathf.Abs(collision.contacts[0].normal.x) >= 0.9f;
        bool isBackCollision = collision.contacts[0].normal.z > 0;
        bool isPlayer = collision.gameObject.CompareTag("Player");

        if (isPlayer)
        {
            if (!isJumpTraffic)
            {
                if (isLateralCollision)
                {
                    bool isRight = collision.contacts[0].normal.x > 0;
                    if (isRight)
                    {
                        CollisionChangeLane(true);
                    }
                    else
                    {
                        CollisionChangeLane(false);
                    }

                    // A player side hit pushes with a 3000 impulse, three times the push from
                    // another car.
                    float moveLaneForceValue = (isRight ? 3000 : -3000);
                    rb.AddForce(Vector3.right * moveLaneForceValue, ForceMode.Impulse);
                    SceneParticleController.Instance.PlayParticle("explosion", collision.contacts[0].point, transform);
                    AudioManger.Instance.PlaySound(AudioManger.SoundName.Bomb);
                }
                else
                {
                    // Integer Random.Range(0, 100) returns 0 to 99, so the >50 test picks −1500
                    // for 49 of the 100 values.
                    float moveLaneForceValue = (Random.Range(0, 100) > 50 ? -1500 : 1500);
                    rb.AddForce(Vector3.right * moveLaneForceValue, ForceMode.Impulse);
                    SceneParticleController.Instance.PlayParticle("explosion", collision.contacts[0].point, transform);
                }
            }
        }
        else
        {
            // Against another car, a jump car blows up the car it hits, and a normal car that
            // touches a JumpTraffic blows itself up.
            if (isJumpTraffic)
            {
                collision.gameObject.GetComponent<TrafficBase>().CarExplode(40, selfTrans.position + selfTrans.forward);
            }
            else
            {
                if (collision.gameObject.GetComponent<JumpTraffic>() != null)
                {
                    CarExplode(40, selfTrans.position + selfTrans.forward);
                    return;
                }
                if (isLateralCollision)
                {
                    bool isRight = collision.contacts[0].normal.x > 0;
                    if (isRight)
                    {
                        CollisionChangeLane(true);
                    }
                    else
                    {
                        CollisionChangeLane(false);
                    }
                    float moveLaneForceValue = (isRight ? 1000 : -1000);
                    rb.AddForce(Vector3.right * moveLaneForceValue, ForceMode.Impulse);
                    SceneParticleController.Instance.PlayParticle("explosion", collision.contacts[0].point, transform);
                }
                else if (isBackCollision)
                {
                    float moveLaneForceValue = (Random.Range(0, 100) > 50 ? -500 : 500);
                    rb.AddForce(Vector3.right * moveLaneForceValue, ForceMode.Impulse);
                    SceneParticleController.Instance.PlayParticle("explosion", collision.contacts[0].point, transform);
                }
                else
                {
                    // A head-on contact keeps only 10% of forward speed, so 20 becomes 2.
                    rb.velocity = new Vector3(rb.velocity.x, rb.velocity.y, rb.velocity.z * 0.1f);
                }
            }
        }

    }

    /// <summary>
    /// Launches the car only once, guarded by bExplode. It applies an explosion burst plus a 120
    /// velocity change mostly along +z, then starts CheckHide and credits two coins, a kill or jump
    /// mission, a crash count and 10 experience.
    /// </summary>
    public void CarExplode(float explosionForce, Vector3 explosionPosition)
    {
        if (bExplode)
        {
            return;
        }

        rb.constraints = RigidbodyConstraints.None;
        bExplode = true;
        explosionForce = 30;
        rb.AddExplosionForce(explosionForce, explosionPosition, 2, 3, ForceMode.VelocityChange);
        float flyForceValue = 120;
        float flyDirectionX = 0;
        float playerCurrentLocationX = PlayerController.Instance.transform.position.x;
        if (transform.position.x - playerCurrentLocationX > 2f)
        {
            flyDirectionX = -0.1f;
        }
        else if (transform.position.x - playerCurrentLocationX < -2f)
        {
            flyDirectionX = -0.2f;
        }
        rb.AddForce(new Vector3(flyDirectionX, 0, 1) * flyForceValue, ForceMode.VelocityChange);
        StartCoroutine("CheckHide");
        DropItemManage.Instance.DropCoin(transform.position + transform.forward * 5f, 2);
        GameData.Instance.curCoin += 2;
        if (trafficType == TrafficType.Jump)
        {
            GameData.Instance.JumpMission++;
        }
        else
        {
            GameData.Instance.BeatEnemyCountChange++;
        }
        PlayerController.Instance.ContinueCrashFlyCarCount++;
        GameData.Instance.curExperience += 10;
        DropItemManage.Instance.DropExp(1, 10);
        AudioManger.Instance.PlaySound(AudioManger.SoundName.Bomb);
        if (shadowTran != null)
        {
            shadowTran.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Gives the same launch and rewards as CarExplode, but the push (0, 2, 3)·30 is turned about
    /// the world up axis by angle. It also adds energy to Power unless the player is sharpshifting.
    /// </summary>
    public void OnPlayerEndJump(float angle)
    {
        if (bExplode)
        {
            return;
        }
        bExplode = true;
        Vector3 explosionDir = new Vector3(0, 2, 3);
        explosionDir = Quaternion.AngleAxis(angle, Vector3.up) * explosionDir;
        rb.AddForceAtPosition(explosionDir * 30, rb.position, ForceMode.VelocityChange);
        rb.constraints = RigidbodyConstraints.None;
        StartCoroutine("CheckHide");
        DropItemManage.Instance.DropCoin(transform.position + transform.forward * 5f, 2);
        GameData.Instance.curCoin += 2;
        if (trafficType == TrafficType.Jump)
        {
            GameData.Instance.JumpMission++;
        }
        else
        {
            GameData.Instance.BeatEnemyCountChange++;
        }
        PlayerController.Instance.ContinueCrashFlyCarCount++;
        GameData.Instance.curExperience += 10;
        DropItemManage.Instance.DropExp(1, 10);
        if (!PlayerController.Instance.IsSharpshifting)
        {
            GameData.Instance.Power += (addPowerValue + GameData.Instance.AddEnergyValue);
        }
        if (shadowTran != null)
        {
            shadowTran.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Gives a launched car up to 2.5 seconds of unpaused time, since paused frames do not count
    /// down. The car is hidden early once it rises above 17 or drifts past 25 in x, and either exit
    /// reports its last position to DropDisapear.
    /// </summary>
    IEnumerator CheckHide()
    {
        float time = 2.5f;
        while (time > 0)
        {
            while (GameData.Instance.IsPause)
            {
                yield return null;
            }
            if (transform.position.y > 17 || Mathf.Abs(transform.position.x) > 25)
            {
                gameObject.SetActive(false);
                DropItemManage.Instance.DropDisapear(transform.position);
                yield break;
            }
            time -= Time.deltaTime;
            yield return null;
        }
        gameObject.SetActive(false);
        DropItemManage.Instance.DropDisapear(transform.position);
    }

    void Update()
    {
        if (GameData.Instance.IsPause)
        {
            return;
        }
        // A car more than 10 units behind the player is deactivated, and a police car also stops
        // its siren.
        if (selfTrans.position.z < PlayerController.Instance.transform.position.z - 10)
        {
            gameObject.SetActive(false);
            if (trafficType == TrafficType.Police)
            {
                AudioManger.Instance.StopSound(AudioManger.SoundName.PoliceCar);
            }
        }

        UpdateChangeLane();
    }

    /// <summary>
    /// Runs CheckChangeLane on every sixth Update while a scripted change is armed.
    /// </summary>
    protected void UpdateChangeLane()
    {
        if (isChangeLaneCheck)
        {
            checkChangeLaneCount++;
            if (checkChangeLaneCount > 5)
            {
                checkChangeLaneCount = 0;
                CheckChangeLane();
            }
        }
    }

    /// <summary>
    /// Within checkChangeLaneDis of the player along z, casts a ray sideways from 0.6 units up, 3.4
    /// units long per lane to move. The lane changes only if nothing is hit and the target stays in
    /// 0 to 2; for example, lane 1 moving right by one lane targets lane 2 with a 3.4 ray. The
    /// result goes straight into currentLane, so UpdateForce steers there without its settle check.
    /// </summary>
    protected virtual void CheckChangeLane()
    {
        if (Mathf.Abs(PlayerController.Instance.transform.position.z - selfTrans.position.z) < checkChangeLaneDis)
        {
            int sign = isChangeLaneRight ? 1 : -1;
            bool bHit = Physics.Raycast(selfTrans.position + new Vector3(0, 0.6f, 0), sign * transform.right, 3.4f * changeLaneCount);  //探测是否有车（用右侧探测位置和右侧探测距离）//

            // This local targetLane shadows the field of the same name, which stays unchanged.
            int targetLane = currentLane + sign * changeLaneCount;//表达式太长，变量是英文就不写中文注解了//
            bool bLane = 0 <= targetLane && targetLane < 3;

            if (!bHit && bLane)
            {
                if (currentLane < targetLane)
                {
                    StartCoroutine(IETurnLight(true));
                }
                else if (currentLane > targetLane)
                {
                    StartCoroutine(IETurnLight(false));
                }
                currentLane = targetLane;
            }
            // The check is disarmed after one in-range attempt, whether or not the move happened.
            isChangeLaneCheck = false;
        }
    }
    /// <summary>
    /// Shows the matching indicator for one second, then turns both off; nothing happens if either
    /// light is unassigned.
    /// </summary>
    protected IEnumerator IETurnLight(bool isRight)
    {
        if (rightLightGO != null && leftLightGO != null)
        {
            if (isRight)
            {
                rightLightGO.SetActive(true);
            }
            else
            {
                leftLightGO.SetActive(true);
            }
            yield return new WaitForSeconds(1);
            rightLightGO.SetActive(false);
            leftLightGO.SetActive(false);
        }
    }
    /// <summary>
    /// This is guarded by isShooted rather than bExplode. The push (0, 1, 5)·40 is applied 0.5
    /// above the centre, which adds spin, and it credits a kill, a crash count and experience but
    /// no coins.
    /// </summary>
    public void OnShoot()
    {
        if (isShooted) return;
        isShooted = true;
        Vector3 explosionDir = new Vector3(0, 1, 5);
        rb.AddForceAtPosition(explosionDir * 40, rb.position + Vector3.up * 0.5f, ForceMode.VelocityChange);
        rb.constraints = RigidbodyConstraints.None;
        if (NPCAnim != null)
        {
            NPCAnim.CrashAction();
        }
        StartCoroutine("CheckHide");
        SceneParticleController.Instance.PlayParticle("FX_tianxingongji02_hg", new Vector3(transform.position.x, transform.position.y + 2, transform.position.z - 4));
        PlayerController.Instance.ContinueCrashFlyCarCount++;
        GameData.Instance.curExperience += 10;
        GameData.Instance.BeatEnemyCountChange++;
        DropItemManage.Instance.DropExp(1, 10);
        AudioManger.Instance.PlaySound(AudioManger.SoundName.HitBomb);
        if (shadowTran != null)
        {
            shadowTran.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Removes the car at once, without a launch or rewards, and plays the tank explosion effect at
    /// its position.
    /// </summary>
    public void OnTankShot()
    {
        gameObject.SetActive(false);
        SceneParticleController.Instance.PlayParticle("Fx_Tank_Explosion", transform.position + Vector3.up * 1.5f);
    }

    /// <summary>
    /// Zeroes velocity so the hit replaces the car's motion. A lane below 2 sends the car left, and
    /// lane 2 picks a side at random.
    /// </summary>
    public void OnFiretruckHit()
    {
        float fireTruckForceValue = 20;     //消防车给予的冲击力//
        float fireTruckJumpForceValue = 60; //消防车给予的一个向上的冲击力//
        Vector3 fireTruckForce;
        if (currentLane < 2)
        {
            fireTruckForce = Vector3.left * fireTruckForceValue;
        }
        else if (currentLane > 2)
        {
            fireTruckForce = Vector3.right * fireTruckForceValue;
        }
        else
        {
            fireTruckForce = (Random.Range(0, 100) > 50 ? Vector3.right : Vector3.left) * fireTruckForceValue;
        }
        rb.velocity = Vector3.zero;
        // The position is in world space, so applying the force at the origin also adds torque.
        rb.AddForceAtPosition(fireTruckForce, Vector3.zero, ForceMode.Impulse); //给立即给它一个冲击力//
        // Adds 60 along world z plus the same sideways 20 as a direct velocity change.
        rb.AddForce(Vector3.forward * fireTruckJumpForceValue + fireTruckForce, ForceMode.VelocityChange);  //左移 + 往上的力//
        rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY;    //不关闭Z轴是因为被消防车撞击时不能影响帧率//
    }

    /// <summary>
    ///吸收避免其他东西对吸收效果的影响
    /// </summary>
    public void AbsorbEffect(Transform target, float delay = 0)
    {
        // Setting bExplode makes steering, collisions and other launches skip this car. The
        // collider and gravity are then turned off and the car is pointed along +z before the pull
        // starts.
        if (bExplode)
        {
            return;
        }
        bExplode = true;
        rb.rotation = Quaternion.LookRotation(new Vector3(0, 0, 1));
        rb.velocity = new Vector3(0, 0, 0);
        rb.constraints = RigidbodyConstraints.None;
        rb.useGravity = false;
        GetComponent<Collider>().enabled = false;
        StartCoroutine(IEAbsorbEffect(target, delay));
    }

    /// <summary>
    /// Each frame moves 10·dt of the way toward a point offset (1.2, 0.4, 0) from the target,
    /// shrinks by 2.5 per second and spins 1000 degrees per second about y, toward the target's
    /// side. It stops within 1 unit of that point or after 0.3 s, when scale is about 1 − 0.75 =
    /// 0.25. It then restores scale, deactivates the car and credits three coins, a kill and a
    /// crash count.
    /// </summary>
    IEnumerator IEAbsorbEffect(Transform target, float delay = 0)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        bool isLoop = true;
        float countTime = 0;
        isUseAbsorbing = true;
        float sign = Mathf.Sign(target.position.x - transform.position.x);
        while (isLoop)
        {
            float dt = Time.deltaTime;
            countTime += dt;
            transform.position = Vector3.Lerp(transform.position, target.position + new Vector3(1.2f, 0.4f, 0), 10 * Time.deltaTime);
            transform.localScale -= Vector3.one * scaleSpeed * dt;
            transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles + sign * Vector3.up * 1000 * dt);
            if (Vector3.Distance(transform.position, target.position + new Vector3(1.2f, 0.4f, 0)) < 1 || countTime > 0.3f)
            {
                isLoop = false;
                isUseAbsorbing = false;
            }
            yield return 0;
        }
        transform.localScale = Vector3.one;
        gameObject.SetActive(false);
        DropItemManage.Instance.DropCoin(transform.position + transform.forward * 5f, 3);
        GameData.Instance.curCoin += 3;
        GameData.Instance.BeatEnemyCountChange++;
        PlayerController.Instance.ContinueCrashFlyCarCount++;
        StopCoroutine("UseAbsorb");
        yield return 0;
    }

    // bSlightShake的作用是如果要连续触发多个被攻击对象的话就使用该方法
    public virtual void BeAttack(bool isLeft, float time, bool slightShake)
    {
        // Further attacks are ignored once the flag is set, and only Init clears it, so
        // UpdateForce stops steering from this call on. Energy is added here, before IEBeAttack
        // decides whether the car is launched.
        if (isBeAttacking)
        {
            return;
        }
        isBeAttacking = true;
        isLeftAttack = isLeft;
        invalTime = time;
        bSlightShake = slightShake;
        StopCoroutine("IEBeAttack");
        StartCoroutine("IEBeAttack");
        GameData.Instance.Power += (addPowerValue + GameData.Instance.AddEnergyValue);
    }

    /// <summary>
    /// After the delay, holds the player's velocity at zero across two end-of-frame waits and then
    /// restores it. The car is launched only if the player is 0.5 to 3.5 away in x and at most 7 in
    /// z. The velocity change is (±2, 2, 15)·13 = (±26, 26, 195), with a lighter camera shake when
    /// bSlightShake is set.
    /// </summary>
    IEnumerator IEBeAttack()
    {
        yield return new WaitForSeconds(invalTime);
        playerPrevVelocity = PlayerController.Instance.Rb.velocity;
        PlayerController.Instance.Rb.velocity = Vector3.zero;
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        PlayerController.Instance.Rb.velocity = playerPrevVelocity;
        if (Mathf.Abs(PlayerController.Instance.transform.position.x - transform.position.x) <= 3.5f)
        {
            if (Mathf.Abs(PlayerController.Instance.transform.position.x - transform.position.x) >= 0.5f)
            {
                if (Mathf.Abs(PlayerController.Instance.transform.position.z - transform.position.z) <= 7f)
                {
                    if (shadowTran != null)
                    {
                        shadowTran.gameObject.SetActive(false);
                    }
                    DropItemManage.Instance.PowerSprite(selfTrans.position);
                    rb.constraints = RigidbodyConstraints.None;
                    Vector3 explosionVect = new Vector3(isLeftAttack ? -2 : 2, 2, 15);
                    rb.AddForce(explosionVect * 13, ForceMode.VelocityChange);
                    SceneParticleController.Instance.PlayParticle("FX_shouji01", transform.position + new Vector3(0, 2, -1.5f), CameraFollow.Instance.transform);
                    PlayerController.Instance.ContinueCrashFlyCarCount++;
                    GameData.Instance.BeatEnemyCountChange++;
                    if (NPCAnim != null)
                    {
                        NPCAnim.CrashAction();
                    }
                    if (bSlightShake)
                    {
                        CameraFollow.Instance.ActiveShake(0.3f, 0.4f);
                    }
                    else
                    {
                        CameraFollow.Instance.ActiveShake(0.5f, 0.6f);
                    }
                    StartCoroutine("CheckHide");
                }
            }
        }
    }

    public bool CanBeAttack()
    {
        // Boss, Bus and Jump cars cannot be attacked, nor can any car that has already exploded or
        // been shot.
        if (trafficType == TrafficType.Boss || trafficType == TrafficType.Bus || trafficType == TrafficType.Jump || bExplode || isShooted)
        {
            return false;
        }
        return true;
    }
    public enum TrafficType
    {
        Normal,
        Police,
        Jump,
        Boss,
        Strong,
        Bus
    }
}
