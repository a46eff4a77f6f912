using UnityEngine;

/// <summary>
/// The secret shop in town: its main page and the shop page.
/// </summary>
public class SecretShopController : MonoBehaviour
{
    public GameObject MainContainer;
    public GameObject ShopContainer;

    public void Hide()
    {
        Utils.Hide(gameObject);
    }
}
