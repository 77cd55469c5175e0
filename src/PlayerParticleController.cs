using UnityEngine;

// The renderer is not rebuilt: each call says what is shown.
public class PlayerParticleController : MonoBehaviour
{
    public static PlayerParticleController Instance;

    void Awake()
    {
        Instance = this;
    }

    public void PlayCRQJiJiaParticle()
    {
        Debug.Log("Particle: mecha absorbing on");
    }

    public void StopCRQJiJiaParticle()
    {
        Debug.Log("Particle: mecha absorbing off");
    }
}
