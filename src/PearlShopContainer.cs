using System.Linq;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// The pearl shop in town: its main page and the shop page.
/// </summary>
public class PearlShopContainer : MonoBehaviour
{
    public GameObject MainContainer;
    public GameObject ShopContainer;
    public UIGrid ShopGrid;
    public UILabel PearlLabel;

    public void Show()
    {
        TownPanel.instance.ShowBuilding(gameObject, MainContainer, TownPanel.TownState.PEARL_SHOP_MAIN);
    }

    public void Hide()
    {
        Utils.Hide(gameObject);
    }

    public void EnterShop()
    {
        SoundManager.SFX.Play(SoundManager.SFX.Menu, false);
        Render();
        TownPanel.instance.ShowPage(MainContainer, ShopContainer, TownPanel.TownState.PEARL_SHOP_SHOP);
    }

    // The player's pearls and one row an offer of the town's data (TownObj.PearlShop).
    void Render()
    {
        PearlLabel.text = Utils.NumberFormat(GameManager.instance.UserObj.Money.Pearl);
        Utils.ClearGrid(ShopGrid);
        foreach (JSONNode offer in GameManager.instance.TownObj.PearlShop.Children)
        {
            int id = offer["id"].AsInt;
            TownPanel.AddRow(ShopGrid, offer["id"].AsString, OfferName(offer), offer["price"].AsInt, () => Buy(id));
        }
    }

    static string OfferName(JSONNode offer)
    {
        return GameManager.instance.ItemData.get(offer["item_id"].AsInt).Name + " x" + offer["count"].AsInt;
    }

    /// <summary>
    /// shop/buy_pearl_item/&lt;id&gt;, paid in Money.Pearl: short of the price, the refusal is
    /// shown and nothing is sent. The reply's user is applied by the request helper.
    /// </summary>
    public void Buy(int id)
    {
        JSONNode offer = GameManager.instance.TownObj.PearlShop.Children.First(o => o["id"].AsInt == id);
        if (!TownPanel.CanPay(GameManager.instance.UserObj.Money.Pearl, offer["price"].AsInt, "error_not_enough_pearl"))
            return;
        SoundManager.SFX.Play(SoundManager.SFX.Collect);
        LoadingPanel.instance.ShowSmall(false);
        RequestHelper.sendRequest(ConfigUrl.shop_pearl_buy(id), data =>
        {
            LoadingPanel.instance.Hide();
            Render();
            MessageBoxPanel.instance.Show(string.Empty, Localization.Get("you_get") + " " + OfferName(offer));
        });
    }
}
