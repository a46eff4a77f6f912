using System.Linq;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// The town hall: its main page and the page of town upgrades.
/// </summary>
public class TownHall : MonoBehaviour
{
    public GameObject MainContainer;
    public GameObject UpgradeContainer;
    public UIGrid UpgradeGrid;

    /// <summary>
    /// The places to upgrade, from town/town_hall_enter and each upgrade's reply: place, level and
    /// the zeny cost of the next level.
    /// </summary>
    JSONArray Places = new JSONArray();

    /// <summary>
    /// The building's tap: town/town_hall_enter, then the main page.
    /// </summary>
    public void Show()
    {
        LoadingPanel.instance.ShowSmall(false);
        RequestHelper.sendRequest(ConfigUrl.TownHallEnter, data =>
        {
            LoadingPanel.instance.Hide();
            Render(data);
            TownPanel.instance.ShowBuilding(gameObject, MainContainer, TownPanel.TownState.TOWNHALL);
        });
    }

    public void Hide()
    {
        Utils.Hide(gameObject);
    }

    public void EnterUpgrade()
    {
        SoundManager.SFX.Play(SoundManager.SFX.Menu, false);
        TownPanel.instance.ShowPage(MainContainer, UpgradeContainer, TownPanel.TownState.TOWNHALL_UPGRADE);
    }

    // One row a place: its name and level, and the cost; a tap upgrades it.
    void Render(JSONNode data)
    {
        Places = data["place"].AsArray ?? new JSONArray();
        Utils.ClearGrid(UpgradeGrid);
        foreach (JSONNode place in Places.Children)
        {
            string name = place["place"].AsString;
            TownPanel.AddRow(UpgradeGrid, name, Localization.Get(name) + " " + Localization.Get("lv") + place["level"].AsInt, place["cost"].AsInt, () => Upgrade(name));
        }
    }

    /// <summary>
    /// town/upgrade/&lt;place&gt;, paid in zeny: short of the cost, the refusal is shown and
    /// nothing is sent. The reply's user (the money) is applied by the request helper and its
    /// places drawn again.
    /// </summary>
    public void Upgrade(string name)
    {
        int cost = Places.Children.First(place => place["place"].AsString == name)["cost"].AsInt;
        if (!TownPanel.CanPay(GameManager.instance.UserObj.Money.Zeny, cost, "error_not_enough_zeny"))
            return;
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        LoadingPanel.instance.ShowSmall(false);
        RequestHelper.sendRequest(ConfigUrl.TownUpgrade(name), data =>
        {
            LoadingPanel.instance.Hide();
            Render(data);
        });
    }
}
