using UnityEngine;

public class ItemBase : MonoBehaviour
{
    public bool isUseAbsorbing;

    public virtual void Init()
    {
    }

    // A taken item leaves the road.
    public virtual void GetItem()
    {
        gameObject.SetActive(false);
    }
}
