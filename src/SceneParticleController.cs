using UnityEngine;

// The renderer is not rebuilt: each call says what is shown and where.
public class SceneParticleController : MonoBehaviour
{
    public static SceneParticleController Instance;

    void Awake()
    {
        Instance = this;
    }

    public void PlayParticle(string particleName, Vector3 position, Transform parent = null)
    {
        Debug.Log("Particle: " + particleName + " at " + position + (parent != null ? " on " + parent.gameObject.name : ""));
    }
}
