using UnityEngine;

public class MechaBehaviourBase : MonoBehaviour
{
    public virtual void Init()
    {
    }

    public virtual void StopEffectInBossModel()
    {
    }
}
