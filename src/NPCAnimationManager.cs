using UnityEngine;

// The renderer is not rebuilt: the driver's animation says what is played.
public class NPCAnimationManager : MonoBehaviour
{
    public void CrashAction()
    {
        Debug.Log("Animation: " + gameObject.name + " crashes");
    }
}
