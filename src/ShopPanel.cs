using UnityEngine;

/// <summary>
/// The shop screen.
/// </summary>
public class ShopPanel : MonoBehaviour
{
    public static ShopPanel instance;

    void Awake()
    {
        instance = this;
    }

    public void Show()
    {
        Utils.Show(gameObject);
    }

    /// <summary>
    /// Opens the named shop ("OtherShop" ...).
    /// </summary>
    // SKELETON
    public void Show(string shop)
    {
    }
}
