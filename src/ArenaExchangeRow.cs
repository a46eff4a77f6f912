/*
 * Fills one row of the arena exchange shop from an ArenaShopData entry and lets the player buy it.
 * SetInfo sets the static parts (name, description, icon, stat line) by reward type, then calls
 * UpdateInfo, which can also be called alone to refresh quota, time left, price and button state
 * against the user's arena gems and buy count. Exchange repeats the gem and quota checks, blocks
 * item or unit rewards that would not fit, then sends the exchange request; on reply the whole
 * exchange container is re-rendered and the loading overlay is hidden.
 */
using UnityEngine;

public class ArenaExchangeRow : MonoBehaviour
{
    public GameObject  ImageZeny;
    public UI2DSprite  Image2DSprite;
    public UISprite    ImageBorder;
    public UILabel     NameLabel;
    public UILabel     QuotaLabel;
    public UILabel     ExpiredLabel;
    public GameObject  TypeContainer;
    public UI2DSprite  TypeSprite;
    public Sprite      WeaponSprite;
    public Sprite      ArmorSprite;
    public UILabel     TypeLabel;
    public UILabel     BaseLabel;
    public UILabel     DescriptionLabel;
    public UIButton    BuyButton;
    public UILabel     PriceLabel;
    /// <summary>
    /// Kept from SetInfo so UpdateInfo and Exchange can run later without being passed the entry
    /// again.
    /// </summary>
    private ArenaShopData Data;

    public void SetInfo(ArenaShopData data)
    {
        Data = data;
        // Resets the type block and description anchor on every call, so a row first set up as a
        // weapon or armor does not keep that layout when later set to another reward.
        Utils.Hide(TypeContainer);
        DescriptionLabel.topAnchor.Set(0.7f, 0);

        switch (data.Reward.Type)
        {
            case GlobalEnum.RewardType.INVENTORY:
                var item = GameManager.instance.ItemData[data.Reward.ID.Value];
                NameLabel.text = item.Name + " x" + data.Reward.Count;
                DescriptionLabel.text = item.Description;
                Utils.Hide(ImageZeny);

                // Only weapons and armor get the type icon and base-stat line; GetTypeSprite and
                // BaseStatType throw for any other type, so they must stay inside this case.
                switch (item.Type)
                {
                    case GlobalEnum.ItemType.WEAPON:
                    case GlobalEnum.ItemType.ARMOR:
                        Utils.Show(TypeContainer);
                        TypeSprite.sprite2D = GetTypeSprite(item.Type);
                        TypeLabel.text = Utils.UpperCaseFirst(item.Type.ToString());
                        BaseLabel.text = BaseStatType(item.Type) + " +" + item.BaseStat.ToString("n0").Replace("٬", ",");
                        // Moves the description down to leave room for the type block shown above
                        // it.
                        DescriptionLabel.topAnchor.Set(0.45f, 0);
                        break;
                }
                break;

            case GlobalEnum.RewardType.MONEY:
                NameLabel.text = data.Reward.Count.ToString("n0").Replace("٬", ",") + " Zeny";
                DescriptionLabel.text = data.Description;
                break;

            case GlobalEnum.RewardType.STARDUST:
                NameLabel.text = data.Reward.Count.ToString("n0").Replace("٬", ",") + " Stardust";
                DescriptionLabel.text = data.Description;
                ImageZeny.GetComponent<UISprite>().spriteName = "stardust";
                break;

            case GlobalEnum.RewardType.POINT:
                // Pluralises on the count, so 1 gives "1 Gem" and 3 gives "3 Gems".
                NameLabel.text = data.Reward.Count.ToString("n0").Replace("٬", ",") + " Gem" + (data.Reward.Count > 1 ? "s" : "");
                DescriptionLabel.text = data.Description;
                ImageZeny.GetComponent<UISprite>().spriteName = "gem";
                break;

            case GlobalEnum.RewardType.UNIT:
                NameLabel.text = Utils.UpperCaseFirst(GameManager.instance.UnitData[data.Reward.ID.Value].Name);
                DescriptionLabel.text = data.Description;
                ImageBorder.spriteName = GameManager.instance.UnitData[data.Reward.ID.Value].Element.Border();
                Utils.Hide(ImageZeny);
                break;
        }

        UpdateInfo();
    }

    public void UpdateInfo()
    {
        if (Data.LimitPerUser > 0)
        {
            // Shows how many buys are left, for example a limit of 5 with 2 bought shows 3; a
            // limit of 0 or less means unlimited and the label is left unchanged.
            QuotaLabel.text = Localization.Get("quota") + ": " + Utils.NumberFormat(Data.LimitPerUser - GameManager.instance.UserObj.Arena.GetBuyCount(Data.ID));
        }

        if (Data.EndTimestamp > 0)
        {
            // Shows the time left until EndTimestamp; an end time of 0 or less means no expiry and
            // the label is left unchanged.
            ExpiredLabel.text = Utils.timeToLongString(Data.EndTimestamp - Utils.Timestamp(), true);
        }

        PriceLabel.text = Data.Price.ToString("n0").Replace("٬", ",");

        // A sold-out entry is greyed out and its buy button hidden. Otherwise the button is
        // enabled only when the user's arena gems cover the price.
        if (Data.LimitPerUser > 0 && GameManager.instance.UserObj.Arena.GetBuyCount(Data.ID) >= Data.LimitPerUser)
        {
            UISprite spriteZeny = ImageZeny.GetComponent<UISprite>();
            var tempColor = Color.gray;
            ImageBorder.color = tempColor;
            QuotaLabel.color = tempColor;
            Image2DSprite.color = tempColor;
            spriteZeny.color = tempColor;
            Utils.Hide(BuyButton.gameObject);
        }
        else if (Data.Price > GameManager.instance.UserObj.Arena.Gem)
        {
            BuyButton.isEnabled = false;
        }
        else
        {
            BuyButton.isEnabled = true;
        }
    }

    public void Exchange()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        // The checks are repeated here because gems and buy count can change after UpdateInfo last
        // ran.
        if (Data.Price > GameManager.instance.UserObj.Arena.Gem)
        {
            MessageBoxPanel.instance.Show(Localization.Get("error_not_enough_arena_gem"));
        }
        else if (Data.LimitPerUser > 0 && GameManager.instance.UserObj.Arena.GetBuyCount(Data.ID) >= Data.LimitPerUser)
        {
            MessageBoxPanel.instance.Show(Localization.Get("error_not_enough_quota"));
        }
        else
        {
            switch (Data.Reward.Type)
            {
                case GlobalEnum.RewardType.INVENTORY:
                    // Check inventory capacity.
                    ItemData item = GameManager.instance.ItemData[Data.Reward.ID.Value];
                    // Blocks the buy only when the reward needs a new inventory slot and the
                    // inventory is already over capacity. With SlotMax 10 and 18 owned, 18 fills 2
                    // slots; adding 5 makes 23, which needs 3 slots, so it is blocked. Adding 2
                    // makes 20, still 2 slots, so it goes through.
                    if (Mathf.CeilToInt(GameManager.instance.UserObj.OItem.CountByID(item.ID) / (float)item.SlotMax) < Mathf.CeilToInt((GameManager.instance.UserObj.OItem.CountByID(item.ID) + Data.Reward.Count) / (float)item.SlotMax) && GameManager.instance.UserObj.OItem.OverCap)
                    {
                        OverCapPanel.instance.Show(OverCapPanel.Type.ITEM);
                        return;
                    }
                    break;

                case GlobalEnum.RewardType.UNIT:
                    // Check stable capacity.
                    if (GameManager.instance.UserObj.OUnit.OverCap)
                    {
                        OverCapPanel.instance.Show(OverCapPanel.Type.UNIT);
                        return;
                    }
                    break;
            }

            LoadingPanel.instance.ShowSmall(false);
            // The reply payload is ignored; the refreshed state is shown by re-rendering the
            // container in ArenaExchangeCompleted.
            RequestHelper.sendRequest(ConfigUrl.ArenaExchange(Data.ID), (data) =>
            {
                ArenaExchangeCompleted();
            });
        }
    }

    private void ArenaExchangeCompleted()
    {
        ArenaPanel.instance.exchangeContainer.ReRender();
        LoadingPanel.instance.Hide();
    }

    private Sprite GetTypeSprite(GlobalEnum.ItemType type)
    {
        switch (type)
        {
            case GlobalEnum.ItemType.WEAPON: return WeaponSprite;
            case GlobalEnum.ItemType.ARMOR: return ArmorSprite;
        }
        throw new System.Exception("Cannot find item type: " + type);
    }

    private string BaseStatType(GlobalEnum.ItemType type)
    {
        switch (type)
        {
            case GlobalEnum.ItemType.WEAPON: return "ATK";
            case GlobalEnum.ItemType.ARMOR: return "DEF";
        }
        throw new System.Exception("Cannot find item type: " + type);
    }
}
