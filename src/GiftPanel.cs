using SimpleJSON;
using UnityEngine;

/// <summary>
/// The gift box opened from the home screen's gift button: one line a gift waiting.
/// </summary>
public class GiftPanel : MonoBehaviour
{
    public static GiftPanel instance;

    public GameObject Container;
    public UILabel GiftLabel;
    public UIButton CollectButton;

    void Awake()
    {
        instance = this;
        Utils.Hide(Container);
    }

    /// <summary>
    /// Opening the box marks the gift badge seen for today.
    /// </summary>
    public void Show()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        Utils.Show(Container);
        Render();
    }

    /// <summary>
    /// Collects every gift waiting: the reply's user brings the money, items and gifts left, and
    /// the list and the badge are drawn again. An error reply shows its message and changes nothing.
    /// </summary>
    public void Collect()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        LoadingPanel.instance.ShowSmall(false);
        RequestHelper.sendRequest(ConfigUrl.gift_get, (data) =>
        {
            LoadingPanel.instance.Hide();
            Render();
        });
    }

    void Render()
    {
        string text = string.Empty;
        foreach (JSONNode gift in GameManager.instance.UserObj.Gifts.ByID)
        {
            text += Localization.Get(gift["type"].AsString) + " x" + Utils.NumberFormat(gift["count"].AsInt) + "\n";
        }
        GiftLabel.text = text.TrimEnd('\n');
        CollectButton.isEnabled = GameManager.instance.UserObj.Gifts.ByID.Count > 0;
        PlayerPrefs.SetString("lastSeenGiftNotification", Utils.DateTimeNow().ToString());
        if (HomePanel.instance != null)
        {
            HomePanel.instance.UpdateNotification();
        }
    }

    public void Hide()
    {
        Utils.Hide(Container);
    }
}
