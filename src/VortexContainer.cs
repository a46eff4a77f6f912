using UnityEngine;
using System;
using SimpleJSON;

/// <summary>
/// The list of the vortex page: one bar for each open event group, the unit duels, the damage
/// contest and the special event, from the server's event list (event/event_list). A bar opens its
/// quest list in the VortexQuestContainer (with the small loader, which the container hides once
/// the list is in, but for the unit duels); the contests' bars also open their detail.
/// </summary>
public class VortexContainer : MonoBehaviour
{
    public UIGrid Grid;
    /// <summary>
    /// The bar the others are copied from, with a "Label" and a "DetailButton".
    /// </summary>
    public GameObject BarPrototype;

    /// <summary>
    /// The server's list of events: "event" (the open groups, each "id" and "key"), "unit_duel"
    /// (unit id: is new), "damage_contest" and "event_sp" (their whole data), and "complete" (the
    /// cleared event stages).
    /// </summary>
    [HideInInspector] public JSONNode Data;

    public void Load(Action callback)
    {
        RequestHelper.sendRequest(ConfigUrl.EventList, (JSONNode data) =>
        {
            Render(data);
            callback();
        });
    }

    void Render(JSONNode data)
    {
        Data = data;
        Utils.Hide(BarPrototype);
        Utils.ClearGrid(Grid);
        VortexQuestContainer quest = VortexPanel.instance.vortexQuestContainer;
        foreach (JSONNode group in data["event"].Children)
        {
            int id = group["id"].AsInt;
            string key = group["key"].AsString;
            AddBar("Event" + id, GameManager.instance.EventGroupData.get(id).Name, () =>
            {
                LoadingPanel.instance.ShowSmall();
                GameManager.instance.lastEventKey = key;
                quest.Show(id);
            });
        }
        if (data["unit_duel"].Count > 0)
            AddBar("UnitDuel", Localization.Get("unit_duel"), () => quest.ShowUnitQuest(data["unit_duel"].AsObject));
        if (data["damage_contest"] != null)
            AddBar("DamageContest", data["damage_contest"]["name"].AsString, () =>
            {
                LoadingPanel.instance.ShowSmall();
                quest.ShowDamageContest(data["damage_contest"]);
            }, GlobalEnum.GamePopupFullState.DAMAGE_CONTEST_DETAIL);
        if (data["event_sp"] != null)
            AddBar("SpecialEvent", data["event_sp"]["name"].AsString, () =>
            {
                LoadingPanel.instance.ShowSmall();
                quest.ShowSpecialEvent(data["event_sp"]);
            }, GlobalEnum.GamePopupFullState.EVENT_SP_DETAIL);
        Grid.Reposition();
    }

    GameObject AddBar(string name, string label, Action open)
    {
        GameObject bar = Instantiate(BarPrototype);
        bar.name = name;
        Grid.AddChild(bar.transform);
        bar.transform.FindChild("Label").GetComponent<UILabel>().text = label;
        Utils.Show(bar);
        Utils.Hide(bar.transform.FindChild("DetailButton").gameObject);
        UIEventListener.Get(bar).onClick = go =>
        {
            SoundManager.SFX.Play(SoundManager.SFX.OK);
            open();
        };
        return bar;
    }

    void AddBar(string name, string label, Action open, GlobalEnum.GamePopupFullState detail)
    {
        GameObject button = AddBar(name, label, open).transform.FindChild("DetailButton").gameObject;
        Utils.Show(button);
        UIEventListener.Get(button).onClick = go => ShowDetail(detail);
    }

    // The contest's rules, in the full-screen popup over the page.
    void ShowDetail(GlobalEnum.GamePopupFullState state)
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        Utils.InstantiateEasy(GameManager.instance.UIRoot, "Main/GamePopupFull", (GameObject popup) =>
        {
            popup.GetComponent<GamePopupFull>().Show(state, () =>
            {
                SoundManager.SFX.Play(SoundManager.SFX.Cancel);
                Destroy(popup);
            });
        });
    }
}
