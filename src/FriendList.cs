using UnityEngine;

/// <summary>
/// The friend list page of the friend screen: one row a friend (prefab Main/Friend/FriendListRow,
/// its Border, LevelLabel, FlagIcon and InfoLabel found by name). The list is rebuilt only while
/// Changed is set.
/// </summary>
public class FriendList : MonoBehaviour
{
    public UIGrid Grid;

    [HideInInspector] public bool Changed = true;

    void OnEnable()
    {
        Render();
    }

    public void Render()
    {
        if (!Changed)
        {
            Utils.DoNextFrame(Grid.Reposition);
            return;
        }
        Utils.LoadAsync("Main/Friend/FriendListRow", (GameObject rowPrototype) =>
        {
            Utils.ClearGrid(Grid);
            foreach (Friend.Accepted friend in GameManager.instance.UserObj.OFriend.Friends.Values)
                Grid.AddChild(Row(rowPrototype, friend).transform);
            Changed = false;
            Utils.DoNextFrame(Grid.Reposition);
        });
    }

    /// <summary>
    /// A friend's row, named by the friend's id (the gift page's friend rows too).
    /// </summary>
    public static GameObject Row(GameObject rowPrototype, Friend.Accepted friend)
    {
        GameObject row = Instantiate(rowPrototype);
        row.name = friend.ID.ToString();
        Transform t = row.transform;
        friend.Avatar.Render(t.FindChild("Border").GetComponent<UISprite>(), t.FindChild("LevelLabel").GetComponent<UILabel>());
        t.FindChild("FlagIcon").GetComponent<UISprite>().spriteName = friend.CountryCode;
        t.FindChild("InfoLabel").GetComponent<UILabel>().text = friend.NickName;
        return row;
    }
}
