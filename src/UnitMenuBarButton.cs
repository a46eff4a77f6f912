using UnityEngine;

/// <summary>
/// A command button of the unit screen's menu bar (upgrade, evolve, level up skill, awake, sell),
/// named after its command. A tap starts the command's choice in the grid, with the other commands
/// off and this one reading "Cancel"; a second tap cancels.
/// </summary>
public class UnitMenuBarButton : MonoBehaviour
{
    public UILabel Label;

    public void OnClick()
    {
        UnitPanel panel = UnitPanel.instance;
        SoundManager.SFX.Play(SoundManager.SFX.Menu);
        if (panel.currentState != UnitPanel.UnitStage.NORMAL)
        {
            panel.Show(UnitPanel.UnitStage.NORMAL);
            return;
        }
        switch (name)
        {
            case "upgrade":
                panel.Show(UnitPanel.UnitStage.UNIT_UPGRADE);
                break;
            case "evolve":
                panel.Show(UnitPanel.UnitStage.UNIT_EVOLVE);
                break;
            case "awake":
                panel.Show(UnitPanel.UnitStage.UNIT_AWAKE);
                break;
            default:
                return;
        }
        panel.UnitController.DisableAllButton(name);
        Label.text = Localization.Get("cancel");
    }

    /// <summary>
    /// Back to the button's normal look, by its command's name.
    /// </summary>
    public void BackToNormal(string command)
    {
        Label.text = Localization.Get(command);
    }
}
