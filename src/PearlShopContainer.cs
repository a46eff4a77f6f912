using UnityEngine;

/// <summary>
/// The pearl shop in town: its main page and the shop page.
/// </summary>
public class PearlShopContainer : MonoBehaviour
{
    public GameObject MainContainer;
    public GameObject ShopContainer;

    public void Hide()
    {
        Utils.Hide(gameObject);
    }
}
