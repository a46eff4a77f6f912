using System;
using UnityEngine;

/// <summary>
/// One free gift to choose (prefab Main/Friend/FreeGiftRow), on the gift-item page and the
/// wishlist page: the gift as FreeGiftData draws it, and Check on a chosen one. A tap hands the
/// gift's id to its page.
/// </summary>
public class FreeGiftRow : MonoBehaviour
{
    public UI2DSprite GiftImage;
    public UISprite GiftSprite;
    public UILabel CountLabel;
    public GameObject Check;

    int id;
    Action<int> select;

    /// <summary>
    /// Rebuilds the grid: a row for each gift of the game's free gift table, named by its id and
    /// checked where chosen says so.
    /// </summary>
    public static void Fill(UIGrid grid, Action<int> select, Func<int, bool> chosen)
    {
        Utils.LoadAsync("Main/Friend/FreeGiftRow", (GameObject rowPrototype) =>
        {
            Utils.ClearGrid(grid);
            foreach (string key in GameManager.instance.FreeGiftData.ByID.Keys)
            {
                FreeGiftRow row = Instantiate(rowPrototype).GetComponent<FreeGiftRow>();
                row.name = key;
                row.id = int.Parse(key);
                row.select = select;
                GameManager.instance.FreeGiftData.get(key).Render(row.GiftImage, row.GiftSprite, row.CountLabel);
                Utils.SetActive(row.Check, chosen(row.id));
                grid.AddChild(row.transform);
            }
            Utils.DoNextFrame(grid.Reposition);
        });
    }

    void OnClick()
    {
        select(id);
    }
}
