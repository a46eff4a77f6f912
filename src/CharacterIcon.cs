using UnityEngine;

/// <summary>
/// The player's own character as the first icon of the unit grid: border, picture, level and job
/// enhancement, and the warning shown over it.
/// </summary>
public class CharacterIcon : MonoBehaviour
{
    public UISprite Border;
    public UI2DSprite Image;
    public UILabel LevelLabel;
    public UILabel EnhanceLabel;
    public UILabel WarningLabel;
    public GameObject BaseLogo;

    [HideInInspector] public bool CanClick;

    bool warned;

    /// <summary>
    /// On the list the character's info opens; while an upgrade base is chosen the character
    /// becomes the base. A warned icon takes no tap.
    /// </summary>
    public void OnClick()
    {
        if (!CanClick || warned)
            return;
        UnitPanel panel = UnitPanel.instance;
        switch (panel.currentState)
        {
            case UnitPanel.UnitStage.NORMAL:
                SoundManager.SFX.Play(SoundManager.SFX.OK);
                GameManager.instance.LoadCharacterInfo();
                break;
            case UnitPanel.UnitStage.UNIT_UPGRADE:
                SoundManager.SFX.Play(SoundManager.SFX.Select);
                Utils.Show(BaseLogo);
                panel.Show(UnitPanel.UnitStage.CHARACTER_UPGRADE);
                panel.UnitUpgrade.CharacterBase();
                panel.UnitUpgrade.UpgradeAddDisable(false);
                break;
        }
    }

    public void SetBorder()
    {
        GameManager.instance.UserObj.Character.SetBorder(Border);
    }

    public void setInfo()
    {
        LevelLabel.text = GameManager.instance.UserObj.Character.CurrentJob.LabelLevel;
    }

    public void SetImage()
    {
        Image.sprite2D = IconManager.instance.Get(GameManager.instance.UserObj.Character.CodeName, "job");
    }

    /// <summary>
    /// The enhancement of the character's current job.
    /// </summary>
    public void SetEnahnce(Unit job)
    {
        EnhanceLabel.text = job.EnhanceLevel > 0 ? "+" + job.EnhanceLevel : string.Empty;
    }

    /// <summary>
    /// A warning over the icon, by its name ("warning_character", "warning_level_maxed" ...).
    /// </summary>
    public void SetWarning(string warning)
    {
        warned = true;
        WarningLabel.text = Localization.Get(warning);
        Utils.Show(WarningLabel.gameObject);
        Image.color = Color.gray;
    }

    public void UnSetWarning()
    {
        warned = false;
        Utils.Hide(WarningLabel.gameObject);
        Image.color = Color.white;
    }
}
