using UnityEngine;
using GlobalEnum;

/// <summary>
/// A unit's icon in the unit, team and upgrade grids: border by element, picture, level and
/// enhancement labels, party and favourite marks, warnings, and the cursor and borders of the
/// selection.
/// </summary>
public class UnitIcon : MonoBehaviour
{
    public UISprite Border;
    public UI2DSprite Image;
    public UILabel Label;
    public UILabel LevelLabel;
    public UILabel EnhanceLabel;
    public UISprite Star;
    public UISprite ElementSprite;
    public GameObject PartyLogo;
    public GameObject FavoriteLogo;
    public GameObject BaseLogo;
    public UILabel WarningLabel;
    public GameObject BondActivate;
    public GameObject Cursor;
    public GameObject SelectingBorder;
    public GameObject RedCircleNumber;

    [HideInInspector] public UnitData Data;
    [HideInInspector] public int StorageID;
    [HideInInspector] public int UnitID;
    [HideInInspector] public int Index;
    [HideInInspector] public int Position;
    [HideInInspector] public int Level;
    [HideInInspector] public bool CanClick = true;

    /// <summary>
    /// Whether the icon's slot can take the unit being moved.
    /// </summary>
    [HideInInspector] public bool CheckChangePosition;

    // The order in which the unit was chosen as a material, from 1.
    int number;
    bool warned;

    /// <summary>
    /// A tap does what the screen's stage asks: the unit's info, a base or material of an upgrade,
    /// the unit to evolve or awaken, or the unit for a team slot. A warned icon takes no tap.
    /// </summary>
    public void OnClick()
    {
        if (!CanClick || warned)
            return;
        if (TeamPanel.instance != null && TeamPanel.instance.gameObject.activeInHierarchy)
        {
            TeamPanel.instance.UnitIconClick(this);
            return;
        }
        UnitPanel panel = UnitPanel.instance;
        if (panel == null)
            return;
        if (transform.parent == panel.TeamSelectController.UnitGrid.transform)
        {
            SoundManager.SFX.Play(SoundManager.SFX.OK);
            panel.TeamSelectController.TeamUpdate(StorageID);
            panel.Show(UnitPanel.UnitStage.TEAM_MANAGE);
            panel.TeamController.Refresh();
            return;
        }
        switch (panel.currentState)
        {
            case UnitPanel.UnitStage.NORMAL:
                SoundManager.SFX.Play(SoundManager.SFX.OK);
                GameManager.instance.LoadUnitInfo(StorageID);
                break;
            case UnitPanel.UnitStage.UNIT_UPGRADE:
                SoundManager.SFX.Play(SoundManager.SFX.Select);
                Utils.Show(BaseLogo);
                panel.UnitUpgrade.UpgradeBase(StorageID);
                panel.Show(UnitPanel.UnitStage.UNIT_UPGRADE_ADD);
                panel.UnitUpgrade.UpgradeAddDisable(true);
                break;
            case UnitPanel.UnitStage.UNIT_UPGRADE_ADD:
                if (panel.Checker[0] != StorageID)
                    panel.UnitUpgrade.Check(this);
                break;
            case UnitPanel.UnitStage.CHARACTER_UPGRADE:
                panel.UnitUpgrade.CheckCharacter(this);
                break;
            case UnitPanel.UnitStage.UNIT_EVOLVE:
                SoundManager.SFX.Play(SoundManager.SFX.OK);
                panel.UnitSelecting = StorageID;
                panel.Show(UnitPanel.UnitStage.UNIT_EVOLVE_DETAIL);
                break;
            case UnitPanel.UnitStage.UNIT_AWAKE:
                SoundManager.SFX.Play(SoundManager.SFX.OK);
                panel.UnitAwake.BaseUnit = GameManager.instance.UserObj.OUnit.Unit(StorageID);
                break;
        }
    }

    public void setInfo(Unit unit)
    {
        Data = unit.Data;
        Level = unit.Level;
        LevelLabel.text = unit.LabelLevel;
        Star.spriteName = "star_" + unit.Rarity;
        Utils.Show(Image.gameObject);
    }

    // Callers that pass the flag pass false.
    public void setTeamUnitInfo(Unit unit)
    {
        setTeamUnitInfo(unit, true);
    }

    /// <summary>
    /// The unit in a team slot; with withImage false the slot's picture is loaded by the caller.
    /// </summary>
    public void setTeamUnitInfo(Unit unit, bool withImage)
    {
        StorageID = unit.StorageID;
        UnitID = unit.ID;
        setBorder(unit.Element);
        setInfo(unit);
        setLabel(unit.Name);
        setEnhance(unit);
        if (withImage)
            setImage(IconManager.instance.Get(unit.Data.CodeName, "unit"));
    }

    /// <summary>
    /// An empty slot: no unit, picture, labels or marks.
    /// </summary>
    public void setEmpty()
    {
        StorageID = 0;
        UnitID = 0;
        Data = default(UnitData);
        Image.sprite2D = null;
        Label.text = LevelLabel.text = EnhanceLabel.text = string.Empty;
        Border.spriteName = Star.spriteName = null;
        Utils.Hide(Image.gameObject, PartyLogo, FavoriteLogo, BondActivate);
    }

    public void setBorder(Element element)
    {
        Border.spriteName = element.Border();
    }

    public void setElement(Element element)
    {
        ElementSprite.spriteName = "element_" + ElementExtensions.AsString(element);
    }

    public void setImage(Sprite image)
    {
        Image.sprite2D = image;
    }

    public void setLabel(string text)
    {
        Label.text = text;
    }

    public void setEnhance(Unit unit)
    {
        EnhanceLabel.text = unit.EnhanceLevel > 0 ? "+" + unit.EnhanceLevel : string.Empty;
    }

    /// <summary>
    /// The number in the red circle (the order in which a material was chosen).
    /// </summary>
    public void setNumber(int number)
    {
        this.number = number;
        Utils.Show(RedCircleNumber);
        RedCircleNumber.GetComponentInChildren<UILabel>().text = number.ToString();
    }

    /// <summary>
    /// The stars of a unit not acquired yet.
    /// </summary>
    public void setUnknowStar(int rarity)
    {
        Star.spriteName = "star_" + rarity;
        Utils.Hide(Image.gameObject);
    }

    public void SetInParty()
    {
        Utils.SetActive(PartyLogo, GameManager.instance.UserObj.OUnit.mountedToTeam(StorageID));
    }

    public void SetFavorite()
    {
        Utils.SetActive(FavoriteLogo, GameManager.instance.UserObj.OUnit.Unit(StorageID).IsFavorite);
    }

    /// <summary>
    /// Greys the icon out with the reason (a localization key); it takes no tap until unset.
    /// </summary>
    public void setWarning(string warning)
    {
        warned = true;
        WarningLabel.text = Localization.Get(warning);
        Utils.Show(WarningLabel.gameObject);
        Image.color = Color.gray;
    }

    public void unsetWarning()
    {
        warned = false;
        Utils.Hide(WarningLabel.gameObject);
        Image.color = Color.white;
    }

    /// <summary>
    /// Takes off the mark of the base unit of an upgrade.
    /// </summary>
    public void unsetBase()
    {
        Utils.Hide(BaseLogo);
    }

    /// <summary>
    /// Chosen as a material: added to the upgrade and numbered next.
    /// </summary>
    public void UpgradeAdd()
    {
        UnitPanel panel = UnitPanel.instance;
        if (panel.currentState == UnitPanel.UnitStage.CHARACTER_UPGRADE)
            panel.UnitUpgrade.AddCharacter(this);
        else
            panel.UnitUpgrade.Add(this);
        setNumber(panel.Counter);
        panel.Counter++;
    }

    public void UpgradeRemove()
    {
        Utils.Hide(RedCircleNumber);
        UnitPanel.instance.UnitUpgrade.Remove(number);
    }

    /// <summary>
    /// Shows that the unit's bond is active, with the picture of the unit it bonds with.
    /// </summary>
    public void ShowBondActivate(Sprite bondUnit)
    {
        Utils.Show(BondActivate);
        BondActivate.GetComponent<UI2DSprite>().sprite2D = bondUnit;
    }

    public void HideBondActivate()
    {
        Utils.Hide(BondActivate);
    }
}
