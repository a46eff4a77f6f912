using UnityEngine;
using SimpleJSON;

/// <summary>
/// The fuse page of the inventory: fragments fused into the unit they make, with the unit's
/// level-1 stats in the footer and the cost.
/// </summary>
public class FuseController : MonoBehaviour
{
    public FuseFooterFragment Footer;
    public UILabel CostLabel;

    ItemData fragment;

    /// <summary>
    /// Opens the page for the fragment chosen; its first effect names the unit and the cost.
    /// </summary>
    public void PrepareFragment(ItemData fragment)
    {
        this.fragment = fragment;
        Footer.Show(GameManager.instance.UnitData.get(fragment.aEffect[0]["unit_id"].AsInt));
        CostLabel.text = Utils.NumberFormat(fragment.aEffect[0]["cost"].AsInt);
    }

    /// <summary>
    /// The fuse button (unit/summon_fragment/&lt;item id&gt;); the reply's "id" is the unit made. A
    /// full unit storage opens the over-cap popup instead.
    /// </summary>
    public void Fuse()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        if (GameManager.instance.UserObj.OUnit.OverCap)
        {
            OverCapPanel.instance.Show(OverCapPanel.Type.UNIT);
            return;
        }
        LoadingPanel.instance.ShowSmall(false);
        RequestHelper.sendRequest(ConfigUrl.summon_fragment(fragment.ID), (JSONNode data) =>
        {
            LoadingPanel.instance.Hide();
            MessageBoxPanel.instance.Show(string.Empty, Localization.Get("you_got_unit", GameManager.instance.UnitData.get(data["id"].AsInt).Name));
        });
    }
}
