using SimpleJSON;
using UnityEngine;

/// <summary>
/// The shop's gem page: the gem packs the server lists for the device, one row a pack, and the
/// player's gems.
/// </summary>
public class GemShopContainer : MonoBehaviour
{
    public UIGrid Grid;
    public UILabel GemLabel;

    /// <summary>
    /// Asks for the packs each time the page opens and draws them.
    /// </summary>
    public void Show()
    {
        UpdateGem();
        LoadingPanel.instance.ShowSmall(false);
        RequestHelper.sendRequest(ConfigUrl.GemShopList, (data) =>
        {
            LoadingPanel.instance.Hide();
            Utils.ClearGrid(Grid);
            GameObject prototype = Resources.Load<GameObject>("Main/GemShopRow");
            foreach (JSONNode pack in data["gem_shop"].Children)
            {
                GameObject row = Instantiate(prototype);
                Grid.AddChild(row.transform);
                row.transform.localScale = Vector3.one;
                row.GetComponent<GemShopRow>().SetInfo(pack, this);
            }
            Grid.Reposition();
        });
    }

    public void UpdateGem()
    {
        GemLabel.text = Utils.NumberFormat(GameManager.instance.UserObj.Money.Gem);
    }
}
