using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance;

    public Rigidbody Rb;
    public int ContinueCrashFlyCarCount;
    public bool IsSharpshifting;

    void Awake()
    {
        Instance = this;
        Rb = GetComponent<Rigidbody>();
    }
}
