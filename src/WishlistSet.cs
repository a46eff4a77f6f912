using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The wishlist page of the friend screen, opened from the received-gift page: the free gifts that
/// can be wished for, the wished ones checked. A tap on a wished gift takes it out of the list, on
/// another puts it in the next slot; the list is posted with friend/set_wish_list, and the reply's
/// wish_list redraws the checks here and the received-gift page's slots. There are three slots, so
/// with three wished another gift is not taken.
/// </summary>
public class WishlistSet : MonoBehaviour
{
    public UIGrid Grid;

    void OnEnable()
    {
        Render();
    }

    void Render()
    {
        FreeGiftRow.Fill(Grid, Choose, id => GameManager.instance.UserObj.WishList.Contains(id));
    }

    void Choose(int id)
    {
        List<int> wishes = new List<int>(GameManager.instance.UserObj.WishList);
        if (!wishes.Remove(id))
        {
            if (wishes.Count >= 3)
                return;
            wishes.Add(id);
        }
        JSONArray ids = new JSONArray();
        foreach (int wish in wishes)
            ids.Add(new JSONData(wish));

        SoundManager.SFX.Play(SoundManager.SFX.OK);
        LoadingPanel.instance.ShowSmall(false);
        RequestHelper.sendRequest(
            ConfigUrl.friend_set_wishlist,
            (data) => {
                LoadingPanel.instance.Hide();
                Render();
            },
            new JSONClass(){
                {"json", ids.ToString()}
            }
        );
    }
}
