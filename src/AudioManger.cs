using UnityEngine;

// The sound device is not rebuilt: each call says what is played.
public class AudioManger : MonoBehaviour
{
    public static AudioManger Instance;

    public enum SoundName
    {
        Bomb,
        PoliceCar,
        HitBomb
    }

    void Awake()
    {
        Instance = this;
    }

    public void PlaySound(SoundName soundName)
    {
        Debug.Log("Sound: play " + soundName);
    }

    public void StopSound(SoundName soundName)
    {
        Debug.Log("Sound: stop " + soundName);
    }
}
