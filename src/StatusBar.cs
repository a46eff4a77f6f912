using UnityEngine;

/// <summary>
/// The status bar of the header: the player's zeny and karma.
/// </summary>
public class StatusBar : MonoBehaviour
{
    public UILabel ZenyLabel;
    public UILabel KarmaLabel;

    void OnEnable()
    {
        UpdateZeny();
        UpdateKarma();
    }

    public void UpdateZeny()
    {
        if (GameManager.instance.UserObj != null)
            ZenyLabel.text = Utils.NumberFormat(GameManager.instance.UserObj.Money.Zeny);
    }

    public void UpdateKarma()
    {
        if (GameManager.instance.UserObj != null)
            KarmaLabel.text = Utils.NumberFormat(GameManager.instance.UserObj.Money.Karma);
    }
}
