using System;
using System.Linq;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// The secret shop in town: its main page and the shop page.
/// </summary>
public class SecretShopController : MonoBehaviour
{
    public GameObject MainContainer;
    public GameObject ShopContainer;
    public UIGrid ShopGrid;

    /// <summary>
    /// The offers of the last reply (enter, refresh or buy): id, item_id, count and the zeny price.
    /// </summary>
    JSONArray Offers = new JSONArray();

    /// <summary>
    /// The shop's tap: town/secret_shop_enter, which also clears the new mark
    /// (TownObj.isSecretShopNew), then the main page.
    /// </summary>
    public void Show()
    {
        Send(ConfigUrl.TownSecretShopEnter, () =>
        {
            GameManager.instance.TownObj.isSecretShopNew = false;
            Utils.Hide(TownPanel.instance.SecretShopNewIcon);
            TownPanel.instance.ShowBuilding(gameObject, MainContainer, TownPanel.TownState.SECRET_SHOP_MAIN);
        });
    }

    public void Hide()
    {
        Utils.Hide(gameObject);
    }

    public void EnterShop()
    {
        SoundManager.SFX.Play(SoundManager.SFX.Menu, false);
        TownPanel.instance.ShowPage(MainContainer, ShopContainer, TownPanel.TownState.SECRET_SHOP_SHOP);
    }

    /// <summary>
    /// town/secret_shop_refresh: the server's new offers.
    /// </summary>
    public void Refresh()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        Send(ConfigUrl.TownSecretShopRefresh, () => { });
    }

    /// <summary>
    /// town/secret_shop_buy/&lt;id&gt;, paid in zeny: short of the price, the refusal is shown and
    /// nothing is sent. The reply's user is applied by the request helper, its offers drawn.
    /// </summary>
    public void Buy(int id)
    {
        JSONNode offer = Offers.Children.First(o => o["id"].AsInt == id);
        if (!TownPanel.CanPay(GameManager.instance.UserObj.Money.Zeny, offer["price"].AsInt, "error_not_enough_zeny"))
            return;
        SoundManager.SFX.Play(SoundManager.SFX.Collect);
        string name = OfferName(offer);
        Send(ConfigUrl.TownSecretShopBuyID(id), () => MessageBoxPanel.instance.Show(string.Empty, Localization.Get("you_get") + " " + name));
    }

    static string OfferName(JSONNode offer)
    {
        return GameManager.instance.ItemData.get(offer["item_id"].AsInt).Name + " x" + offer["count"].AsInt;
    }

    // A request whose reply holds the offers: they are drawn, then done runs.
    void Send(string url, Action done)
    {
        LoadingPanel.instance.ShowSmall(false);
        RequestHelper.sendRequest(url, data =>
        {
            LoadingPanel.instance.Hide();
            Offers = data["shop"].AsArray ?? new JSONArray();
            Utils.ClearGrid(ShopGrid);
            foreach (JSONNode offer in Offers.Children)
            {
                int id = offer["id"].AsInt;
                TownPanel.AddRow(ShopGrid, offer["id"].AsString, OfferName(offer), offer["price"].AsInt, () => Buy(id));
            }
            done();
        });
    }
}
