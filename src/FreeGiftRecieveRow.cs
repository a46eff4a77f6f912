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
    /// The sender must be a friend (the sender lookups throw otherwise).
    /// </summary>
    public void SetInfo(Friend.Gift gift)
    {
        Friend.Avatar avatar = gift.SenderAvatar;
        avatar.Render(Border, LevelLabel);
        Image.sprite2D = IconManager.instance.Get(avatar.CodeName, "job");
        NameLabel.text = gift.SenderName;
        gift.GiftData.Render(GiftImage, GiftSprite, CountLabel);
    }
}
