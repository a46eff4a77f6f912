using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using GlobalEnum;

/// <summary>
/// The info screen of a unit or of the player's character, where equipment is put on: name,
/// level and stats, the unit's favourite toggle and unit quest, the character's weapon and armour
/// with the player's equipment to choose from.
/// </summary>
public class UnitAndCharacterInfoPanel : MonoBehaviour
{
    public static UnitAndCharacterInfoPanel instance;

    public UI2DSprite Image;
    public UILabel NameLabel;
    public UILabel LevelLabel;
    public UILabel HPLabel;
    public UILabel ATKLabel;
    public UILabel DEFLabel;
    public UILabel RECLabel;
    public ButtonUnitFavorite Favorite;
    public UISprite QuestGem;
    public GameObject DoQuestLogo;
    public GameObject EquipmentContainer;
    public EquipmentIcon Weapon;
    public EquipmentIcon Armor;
    public UIGrid EquipmentGrid;
    public GameObject CloseButton;

    void Awake()
    {
        instance = this;
        UIEventListener.Get(CloseButton).onClick = go => Close();
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void Show(Unit unit)
    {
        Paint(unit);
        Utils.Hide(EquipmentContainer);
        Image.sprite2D = IconManager.instance.Get(unit.Data.CodeName, "unit");
        OUnit units = GameManager.instance.UserObj.OUnit;
        bool owned = unit.StorageID != 0;
        Utils.SetActive(Favorite.gameObject, owned);
        if (owned)
        {
            Favorite.UnitStorageID = unit.StorageID;
            Favorite.GetComponent<UISprite>().spriteName = unit.IsFavorite ? "unit_fav_yes" : "unit_fav_no";
        }
        string id = unit.ID.ToString();
        Utils.SetActive(QuestGem.gameObject, units.Quests.ContainsKey(id));
        if (units.Quests.ContainsKey(id))
            units.Quests[id].setQuestGem(QuestGem);
        Utils.SetActive(DoQuestLogo, units.Unlocks.ContainsKey(id) && units.Unlocks[id].ShowDoQuest);
    }

    /// <summary>
    /// The character's job, its picture loaded from its bundle, and its equipment.
    /// </summary>
    public IEnumerator ShowCharacter()
    {
        Character character = GameManager.instance.UserObj.Character;
        Paint(character.CurrentJob);
        Utils.Hide(Favorite.gameObject, QuestGem.gameObject, DoQuestLogo);
        bool loaded = false;
        gameObject.AddComponent<ImageHelper>().Load("character/" + character.CodeName + ".unity3d", new List<string> { "info" }, Image.gameObject, sprites => loaded = true);
        while (!loaded)
            yield return null;
        RenderEquipment();
    }

    void Paint(Unit unit)
    {
        NameLabel.text = unit.Name;
        LevelLabel.text = unit.LabelLevel + (unit.EnhanceLevel > 0 ? " +" + unit.EnhanceLevel : "");
        HPLabel.text = unit.LabelHP;
        ATKLabel.text = unit.LabelATK;
        DEFLabel.text = unit.LabelDEF;
        RECLabel.text = unit.LabelREC;
    }

    /// <summary>
    /// The worn weapon and armour in their slots, and every weapon and armour the player has: a
    /// worn one is marked and cannot be chosen, the others put on with a tap.
    /// </summary>
    void RenderEquipment()
    {
        Utils.Show(EquipmentContainer);
        Utils.Hide(Weapon.gameObject, Armor.gameObject);
        Utils.ClearGrid(EquipmentGrid);
        List<int> equiped = GameManager.instance.UserObj.OUnit.EquipedList;
        List<Item> gear = new List<Item>();
        foreach (Item item in GameManager.instance.UserObj.OItem.Items.Values)
            if (item.Type == ItemType.WEAPON || item.Type == ItemType.ARMOR)
                gear.Add(item);
        foreach (Item item in gear)
        {
            bool worn = equiped.Contains(item.StorageID);
            if (worn)
            {
                EquipmentIcon slot = item.Type == ItemType.WEAPON ? Weapon : Armor;
                Utils.Show(slot.gameObject);
                slot.SetEquipmentInfo(item);
                LoadImage(item, slot);
            }
            EquipmentIcon icon = Instantiate(Weapon.gameObject).GetComponent<EquipmentIcon>();
            EquipmentGrid.AddChild(icon.transform);
            Utils.Show(icon.gameObject);
            Utils.Hide(icon.WarningContainer);
            icon.SetEquipmentInfo(item, !worn);
            if (worn)
                icon.SetWarning(Localization.Get("equiped"));
            UIEventListener.Get(icon.gameObject).onClick = icon.ClickCall;
            LoadImage(item, icon);
        }
    }

    static void LoadImage(Item item, EquipmentIcon icon)
    {
        ItemHelper.LoadImage(item, sprites =>
        {
            if (icon != null && sprites.ContainsKey(item.Codename))
                icon.SetImage(sprites[item.Codename]);
        });
    }

    /// <summary>
    /// Puts on the item of the storage id in place of the worn one of its type (item/manage).
    /// </summary>
    public void Equip(int storageID)
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        LoadingPanel.instance.ShowSmall(false);
        RequestHelper.sendRequest(ConfigUrl.ItemManage, data =>
        {
            OItem items = GameManager.instance.UserObj.OItem;
            List<int> equiped = GameManager.instance.UserObj.OUnit.EquipedList;
            ItemType type = items.Item(storageID).Type;
            equiped.RemoveAll(id => items.Items.ContainsKey(id.ToString()) && items.Item(id).Type == type);
            equiped.Add(storageID);
            RenderEquipment();
            LoadingPanel.instance.Hide();
        }, new JSONClass() { { "json", new JSONClass() { { "equip", new JSONData(storageID) } }.ToString() } });
    }

    /// <summary>
    /// Closes the info; opened from home behind the unit screen, it goes back home.
    /// </summary>
    public void Close()
    {
        SoundManager.SFX.Play(SoundManager.SFX.Cancel);
        if (UnitPanel.instance != null && UnitPanel.instance.isFromHome)
        {
            UnitPanel.instance.isFromHome = false;
            GameManager.instance.LoadHomePanel();
        }
        else if (UnitPanel.instance != null)
        {
            UnitPanel.instance.UnitController.Render();
        }
        Destroy(gameObject);
    }
}
