using UnityEngine;

/// <summary>
/// The shop screen, opened over the current page: one page a shop under Shops, by name
/// ("GemShop", "OtherShop").
/// </summary>
public class ShopPanel : MonoBehaviour
{
    public static ShopPanel instance;

    public GameObject Container;
    public GameObject Shops;
    public GemShopContainer GemShop;

    void Awake()
    {
        instance = this;
        Utils.Hide(Container);
    }

    public void Show()
    {
        Show("GemShop");
    }

    /// <summary>
    /// Opens the named shop, the others hidden.
    /// </summary>
    public void Show(string shop)
    {
        Utils.Show(Container);
        foreach (Transform page in Shops.transform)
        {
            page.gameObject.SetActive(page.name == shop);
        }
        if (shop == "GemShop")
            GemShop.Show();
    }

    public void Hide()
    {
        Utils.Hide(Container);
    }
}
