using UnityEngine;

// The renderer is not rebuilt: each call says what is shown, where and how many.
public class DropItemManage : MonoBehaviour
{
    public static DropItemManage Instance;

    void Awake()
    {
        Instance = this;
    }

    public void DropCoin(Vector3 position, int count)
    {
        Debug.Log("Drop: " + count + " coins at " + position);
    }

    public void DropExp(int count, int value)
    {
        Debug.Log("Drop: " + count + " experience of " + value);
    }

    public void DropDisapear(Vector3 position)
    {
        Debug.Log("Drop: car vanishes at " + position);
    }

    public void PowerSprite(Vector3 position)
    {
        Debug.Log("Drop: power sprite at " + position);
    }
}
