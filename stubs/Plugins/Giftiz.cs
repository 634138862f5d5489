// Stands in for the Giftiz SDK: no missions and no rewards.
using UnityEngine;

public class GiftizListener : MonoBehaviour
{
}

public class GiftizMissionListener : MonoBehaviour
{
    public static GiftizMissionListener instance;

    public void BeginListen()
    {
    }

    public void StopListen()
    {
    }

    public void CheckState()
    {
    }
}
