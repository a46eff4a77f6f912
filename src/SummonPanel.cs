using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The summon screen: one summon for honor points, and the arrow to the next page, the summon for
/// pearls. The units summoned are named in ResultLabel.
/// </summary>
public class SummonPanel : MonoBehaviour
{
    public static SummonPanel instance;

    public GameObject ButtonHonorX1;
    public GameObject ButtonRareX1;
    public GameObject ButtonRight;
    public UILabel ResultLabel;

    void Awake()
    {
        instance = this;
        Utils.Hide(ButtonRareX1, ResultLabel.gameObject);
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void SummonHonor1()
    {
        Summon(ConfigUrl.summon_honor(1));
    }

    public void SummonRare1()
    {
        Summon(ConfigUrl.summon_rare(1));
    }

    /// <summary>
    /// From the honor summon page to the rare summon page.
    /// </summary>
    public void Next()
    {
        SoundManager.SFX.Play(SoundManager.SFX.Menu);
        Utils.Hide(ButtonHonorX1, ButtonRight, ResultLabel.gameObject);
        Utils.Show(ButtonRareX1);
    }

    /// <summary>
    /// The reply's "unit" lists the unit ids summoned (its "user" has already updated the player).
    /// A running cutscene's tutorial step goes on once the result shows (PlotPanel.TempCB).
    /// </summary>
    void Summon(string url)
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        LoadingPanel.instance.ShowSmall();
        RequestHelper.sendRequest(url, delegate(JSONNode data)
        {
            LoadingPanel.instance.Hide();
            List<string> names = new List<string>();
            foreach (JSONNode id in data["unit"].Children)
                names.Add(GameManager.instance.UnitData.get(id.AsInt).Name);
            ResultLabel.text = string.Join(", ", names.ToArray());
            Utils.Show(ResultLabel.gameObject);
            if (PlotPanel.instance != null)
                PlotPanel.instance.TempCB();
        });
    }
}
