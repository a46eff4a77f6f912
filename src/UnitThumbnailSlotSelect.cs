using System.Collections;
using UnityEngine;

/// <summary>
/// A unit slot of a team row on the team page, holding the slot's UnitIcon below it. A tap acts on
/// the slot (on the unit screen it opens the unit select for it), a press held opens the unit's
/// info; an icon that cannot be clicked ignores both.
/// </summary>
public class UnitThumbnailSlotSelect : MonoBehaviour
{
    /// <summary>
    /// Seconds a press is held to open the unit's info instead of tapping.
    /// </summary>
    public const float HoldTime = 0.5f;

    bool held;

    UnitIcon Icon
    {
        get { return GetComponentInChildren<UnitIcon>(); }
    }

    public void OnClick()
    {
        if (held)
        {
            held = false;
            return;
        }
        UnitIcon icon = Icon;
        if (!icon.CanClick)
            return;
        if (TeamPanel.instance != null)
            TeamPanel.instance.UnitIconClick(icon);
        else if (GameManager.instance.UserObj.OUnit.CurrentTeam.CharacterPosition == icon.Position)
            GameManager.instance.LoadCharacterInfo();
        else
            OpenUnitSelect(icon.Position);
    }

    /// <summary>
    /// The unit screen's unit select for a slot: the team page gives way to the list, and
    /// TeamSelectController.TeamUpdate brings it back.
    /// </summary>
    public static void OpenUnitSelect(int position)
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        UnitPanel.instance.UnitSelecting = position;
        TeamSelectController select = UnitPanel.instance.TeamSelectController;
        Utils.Hide(select.TeamContainer);
        Utils.Show(select.gameObject);
        LoadingPanel.instance.ShowSmall();
        select.Show(LoadingPanel.instance.Hide);
    }

    void OnPress(bool pressed)
    {
        StopAllCoroutines();
        if (pressed && Icon.CanClick)
            StartCoroutine(hold());
    }

    IEnumerator hold()
    {
        held = false;
        yield return new WaitForSeconds(HoldTime);
        held = true;
        UnitIcon icon = Icon;
        int? storageId = GameManager.instance.UserObj.OUnit.CurrentTeam.TeamUnitStorageID[icon.Position];
        if (storageId == null)
            yield break;
        if (TeamPanel.instance != null)
            TeamPanel.instance.OnPressUnit(icon);
        else
            GameManager.instance.LoadUnitInfo(storageId.Value);
    }
}
