using UnityEngine;

/// <summary>
/// The gift box opened from the home screen's gift button.
/// </summary>
public class GiftPanel : MonoBehaviour
{
    public static GiftPanel instance;

    void Awake()
    {
        instance = this;
    }
}
