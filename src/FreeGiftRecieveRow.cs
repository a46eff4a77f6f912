using SimpleJSON;
using UnityEngine;

/// <summary>
/// One received free gift in the gift list (prefab Main/Friend/FreeGiftRecieveRow): its sender
/// and what it holds.
/// </summary>
public class FreeGiftRecieveRow : MonoBehaviour
{
    /// <summary>
    /// The list the row belongs to.
    /// </summary>
    [HideInInspector] public RecieveGiftContainer recieveGiftContainer;

    public UI2DSprite Image;
    public UISprite Border;
    public UILabel LevelLabel;
    public UILabel NameLabel;
    public UI2DSprite GiftImage;
    public UISprite GiftSprite;
    public UILabel CountLabel;

    /// <summary>
    /// The sender must be a friend (the sender lookups throw otherwise). Money shows the plain
    /// sprite, an item its icon, as the wishlist slots do.
    /// </summary>
    public void SetInfo(Friend.Gift gift)
    {
        Friend.Avatar avatar = gift.SenderAvatar;
        avatar.Render(Border, LevelLabel);
        Image.sprite2D = IconManager.instance.Get(avatar.CodeName, "job");
        NameLabel.text = gift.SenderName;

        JSONNode data = gift.GiftData.Data;
        bool money = data["type"].AsString == "money";
        GiftSprite.enabled = money;
        GiftImage.enabled = !money;
        GiftImage.sprite2D = money ? null : IconManager.instance.Get(new Item(0, data["id"].AsInt, data["count"].AsInt).Codename, "item");
        CountLabel.text = "x" + data["count"].AsInt;
    }
}
