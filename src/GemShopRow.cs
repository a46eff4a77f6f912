using SimpleJSON;
using UnityEngine;

/// <summary>
/// A gem pack of the gem shop: its gems and store price, and the purchase. A purchase is prepared
/// with the server (user/mobile_prepare/&lt;device&gt;/&lt;pack id&gt;), paid in the store (Google Play),
/// and only a paid purchase is sent to the server, which credits it in its reply's user.
/// </summary>
public class GemShopRow : MonoBehaviour
{
    public UILabel NameLabel;
    public UILabel PriceLabel;
    public UIButton BuyButton;
    private JSONNode Data;
    private GemShopContainer Container;

    /// <summary>
    /// A pack is {"id", "product_id" (the store's), "gem", "price" (the store's text)}.
    /// </summary>
    public void SetInfo(JSONNode pack, GemShopContainer container)
    {
        Data = pack;
        Container = container;
        int gem = pack["gem"].AsInt;
        NameLabel.text = Utils.NumberFormat(gem) + " Gem" + (gem > 1 ? "s" : "");
        PriceLabel.text = pack["price"].AsString;
    }

    public void Buy()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        LoadingPanel.instance.ShowSmall(false);
        RequestHelper.sendRequest(ConfigUrl.MobilePurchasePrepare(ConfigGame.deviceType, Data["id"].AsString), (prepared) =>
        {
            GooglePlayBilling.Purchase(Data["product_id"].AsString, Paid, Refused);
        });
    }

    void Paid(GooglePlayBilling.Receipt receipt)
    {
        RequestHelper.sendRequest(ConfigUrl.GooglePlayPayment(receipt.ProductId, receipt.PurchaseToken, receipt.OrderId), (data) =>
        {
            LoadingPanel.instance.Hide();
            Container.UpdateGem();
        });
    }

    // Nothing is sent or credited; the store's message is shown.
    void Refused(string message)
    {
        LoadingPanel.instance.Hide();
        MessageBoxPanel.instance.Show(Localization.Get("error"), message);
    }
}
