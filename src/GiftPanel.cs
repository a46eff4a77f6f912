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
        string text = string.Empty;
        foreach (JSONNode gift in GameManager.instance.UserObj.Gifts.ByID)
        {
            text += Localization.Get(gift["type"].AsString) + " x" + Utils.NumberFormat(gift["count"].AsInt) + "\n";
        }
        GiftLabel.text = text.TrimEnd('\n');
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
