/*
 * Shows a unit's name at level 1 and its HP, ATK, DEF and REC in footer labels, and clears them
 * each time the component is enabled.
 */
using UnityEngine;

public class FuseFooterFragment : MonoBehaviour {

    public UILabel Unit;
    public UILabel HP;
    public UILabel ATK;
    public UILabel DEF;
    public UILabel REC;

    /// <summary>
    /// The labels stay blank until Show is called.
    /// </summary>
    void OnEnable() {
        Unit.text = string.Empty;
        HP.text = string.Empty;
        ATK.text = string.Empty;
        DEF.text = string.Empty;
        REC.text = string.Empty;
    }

    public void Show(UnitData unitData) {
        Unit.text = unitData.Name + " " + Localization.Get("lv") + "1";
        HP.text = "HP: " + unitData.HP.ToString();
        ATK.text = "ATK: " + unitData.ATK.ToString();
        DEF.text = "DEF: " + unitData.DEF.ToString();
        REC.text = "REC: " + unitData.REC.ToString();
    }
}
