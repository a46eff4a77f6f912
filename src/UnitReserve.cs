using System.Collections;
using UnityEngine;

/// <summary>
/// A reserve slot of the team page: the unit in it, or empty. A tap acts on the slot, a press held
/// opens the unit's info.
/// </summary>
public class UnitReserve : MonoBehaviour
{
    public GameObject SelectingBorder;
    public UISprite Border;
    public UI2DSprite Image;
    public UILabel Label;

    [HideInInspector] public int Position;
    [HideInInspector] public int StorageID;

    /// <summary>
    /// Whether the slot can take the unit being moved.
    /// </summary>
    [HideInInspector] public bool CheckChangePosition;

    bool held;

    public void setUnitInfo(Unit unit)
    {
        StorageID = unit.StorageID;
        Utils.Show(Border.gameObject, Image.gameObject, Label.gameObject);
        Border.spriteName = unit.Element.Border();
        Label.text = unit.LabelLevel;
    }

    public void setImage(Sprite image)
    {
        Image.sprite2D = image;
    }

    public void setEmpty()
    {
        StorageID = 0;
        Image.sprite2D = null;
        Utils.Hide(Border.gameObject, Image.gameObject, Label.gameObject);
    }

    void OnClick()
    {
        if (held)
        {
            held = false;
            return;
        }
        if (TeamPanel.instance != null)
            TeamPanel.instance.UnitReserveClick(this);
        else
            UnitThumbnailSlotSelect.OpenUnitSelect(Position);
    }

    void OnPress(bool pressed)
    {
        StopAllCoroutines();
        if (pressed)
            StartCoroutine(hold());
    }

    IEnumerator hold()
    {
        held = false;
        yield return new WaitForSeconds(UnitThumbnailSlotSelect.HoldTime);
        held = true;
        if (GameManager.instance.UserObj.OUnit.CurrentTeam.TeamUnitStorageID[Position] == null)
            yield break;
        if (TeamPanel.instance != null)
            TeamPanel.instance.OnPressUnitReserve(this);
        else
            GameManager.instance.LoadUnitInfo(StorageID);
    }
}
