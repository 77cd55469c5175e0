using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public static CameraFollow Instance;

    private float shakeTime;
    private float shakeStrength;
    private Vector3 restPosition;

    void Awake()
    {
        Instance = this;
    }

    // For time seconds the camera moves by up to strength each frame, then goes back.
    public void ActiveShake(float time, float strength)
    {
        if (shakeTime <= 0)
        {
            restPosition = transform.position;
        }
        shakeTime = time;
        shakeStrength = strength;
    }

    void Update()
    {
        if (shakeTime <= 0)
        {
            return;
        }
        shakeTime -= Time.deltaTime;
        Vector3 offset = new Vector3(Random.Range(-10, 11), Random.Range(-10, 11), 0) * (shakeStrength / 10);
        transform.position = shakeTime > 0 ? restPosition + offset : restPosition;
    }
}
