using UnityEngine;

// The game's start, as the scene and its spawner set it up: the managers, the camera, the player
// with its absorbing mecha, and the traffic ahead of it.
public class GameStart : MonoBehaviour
{
    public TrafficBase[] traffic;

    void Start()
    {
        CreateManagers();
        CreatePlayer(15);
        traffic = new TrafficBase[]
        {
            CreateCar(1, 20, false),
            CreateCar(0, 30, true),
            CreateCar(2, 60, false),
            CreateCar(1, 100, false)
        };
    }

    public static void CreateManagers()
    {
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<AudioManger>();
        managers.AddComponent<SceneParticleController>();
        managers.AddComponent<PlayerParticleController>();
        managers.AddComponent<DropItemManage>();
        new GameObject("Camera").AddComponent<CameraFollow>();
    }

    public static PlayerController CreatePlayer(float speed)
    {
        GameObject player = new GameObject("Player");
        player.tag = "Player";
        Rigidbody rb = player.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.constraints = RigidbodyConstraints.FreezePositionY;
        rb.velocity = new Vector3(0, 0, speed);
        player.AddComponent<Collider>().size = new Vector3(2, 2, 4);
        PlayerController controller = player.AddComponent<PlayerController>();
        player.AddComponent<Absorb>().Init();
        return controller;
    }

    // The Rigidbody comes before TrafficBase, whose Awake looks it up.
    public static TrafficBase CreateCar(int lane, float z, bool isChangeLane)
    {
        GameObject car = new GameObject("Car " + lane + "-" + z);
        car.tag = "ItemCar";
        car.layer = 20;
        car.AddComponent<Rigidbody>().mass = 1000;
        car.AddComponent<Collider>().size = new Vector3(2, 1.5f, 4);
        TrafficBase traffic = car.AddComponent<TrafficBase>();
        traffic.startSpeed = traffic.maxSpeed = 10;
        traffic.isChangeLane = isChangeLane;
        traffic.shadowTran = Child(car, "Shadow").transform;
        traffic.leftLightGO = Child(car, "LeftLight");
        traffic.rightLightGO = Child(car, "RightLight");
        Child(car, "Driver").AddComponent<NPCAnimationManager>();
        car.transform.position = new Vector3(8.75f * GlobalConst.lanes[lane], 0, z);
        traffic.Init();
        return traffic;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }
}
