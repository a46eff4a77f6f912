/*
 * Shows a team's five slots on unit icons. SetInfo and SetQuestPrepare look up each occupied
 * slot's storage id among the user's owned units, fill that icon, and blank or relabel the empty
 * slots. SetBond fills no unit data itself and reads each occupied icon's Data, so it has to
 * follow one of those fill calls. LoadAllTeamThumbnail is a coroutine that downloads unit
 * thumbnails slot by slot, then the player character's thumbnail.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TeamInfo : MonoBehaviour
{
    public UnitIcon[] Units;
    public int TeamID;

    public void SetInfo(Team info)
    {
        OUnit unit = GameManager.instance.UserObj.OUnit;
        TeamID = info.TeamID;
        List<int> ListFamilyID = info.ListFamilyID;
        // The loop assumes both Units and TeamUnitStorageID have at least five entries; with
        // fewer, indexing throws.
        for (int i = 0; i < 5; i++)
        {
            // A null storage id marks an empty slot, and only after this check is the cast to int
            // valid.
            if (info.TeamUnitStorageID[i] != null)
            {
                Units[i].setTeamUnitInfo(unit.Unit((int)info.TeamUnitStorageID[i]), false);
            }
            else
            {
                Units[i].setEmpty();
            }
            // Empty slots are clickable too, and Position stores the slot index so a click handler
            // can tell which slot was hit.
            Units[i].CanClick = true;
            Units[i].Position = i;
        }
    }

    public void SetBond(Team team)
    {
        TeamID = team.TeamID;
        for (int i = 0; i < 5; i++)
        {
            if (team.TeamUnitStorageID[i] != null)
            {
                // The marker is cleared before the check so that a slot whose partner has left the
                // team does not keep it.
                Units[i].HideBondActivate();
                if (Units[i].Data.SkillJSON["bond_unit"].Count > 0)
                {
                    // The bond counts as active only when the partner's family_id is in the family
                    // list that excludes reserves.
                    if (team.ListFamilyIDExcludeReserve.Contains(Units[i].Data.SkillJSON["bond_unit"]["family_id"].AsInt))
                    {
                        if (Units[i].Data.BondUnit != null)
                        {
                            Units[i].ShowBondActivate(IconManager.instance.Get(Units[i].Data.BondUnit.Value.CodeName, "unit"));
                        }
                        else
                        {
                            // Reached when the bond is active but BondUnit is null.
                            throw new UnityException("Cannot find bond unit");
                        }
                    }
                }
            }
        }
    }
    public void SetQuestPrepare(Team team)
    {
        OUnit unit = GameManager.instance.UserObj.OUnit;
        TeamID = team.TeamID;
        for (int i = 0; i < 5; i++)
        {
            if (team.TeamUnitStorageID[i] != null)
            {
                Units[i].setTeamUnitInfo(unit.Unit((int)team.TeamUnitStorageID[i]), false);
            }
            else if (i == team.CharacterPosition)
            {
                Units[i].setLabel(GameManager.instance.UserObj.Character.CurrentJob.LabelLevel);
                Units[i].setEnhance(GameManager.instance.UserObj.Character.CurrentJob);
            }
            else
            {
                Units[i].setEmpty();
            }
            
            // Icons accept clicks only while navigation is on the Unit page.
            if (Navigation.instance.Current == Navigation.GamePage.Unit)
            {
                Units[i].CanClick = true;
            }
            else
            {
                Units[i].CanClick = false;
            }
            Units[i].Position = i;
        }
    }

    private IEnumerator LoadAllTeamThumbnail(Team info)
    {
        for (int i = 0; i < 5; i++)
        {
            if (info.TeamUnitStorageID[i] != null)
            {
                // Each download is yielded on, so thumbnails load one at a time in slot order; the
                // completion callback does nothing.
                yield return StartCoroutine(Units[i].gameObject.GetComponent<ImageHelper>().DownloadAndCache("unit/" + GameManager.instance.UserObj.OUnit.Unit((int)info.TeamUnitStorageID[i]).Data.CodeName + ".unity3d", new List<string>() { "thumbnail" }, Units[i].gameObject, (cb) => { }));
            }
        }

        // The character slot is indexed by CharacterPosition and loads after all unit slots.
        UnitIcon character = Units[info.CharacterPosition].GetComponent<UnitIcon>();
        character.setElement(GameManager.instance.UserObj.Character.element);
        ImageHelper imageHelper = character.gameObject.GetComponent<ImageHelper>();
        Utils.Show(imageHelper.gameObject);
        yield return StartCoroutine(imageHelper.DownloadAndCache("character/" + GameManager.instance.UserObj.Character.CodeName + ".unity3d", new List<string>() { "thumbnail" }, character.gameObject, (cb) => { }));
    }
}
