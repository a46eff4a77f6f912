using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The page of the friend screen where the friends to send a gift to are chosen: a row for each
/// friend the server lets the player send a gift to (CanGift; prefab Main/Friend/FriendListRow), a
/// tap checks or unchecks it. Send queues the gift of FriendPanel.CurrentSelectedGiftID for each
/// checked friend in FriendPanel.GiftSent (friend id: gift id), which the panel posts when it
/// hides, and goes back to the menu.
/// </summary>
public class SendGiftSelectFriend : MonoBehaviour
{
    public UIGrid Grid;

    List<string> chosen = new List<string>();

    void OnEnable()
    {
        chosen.Clear();
        Utils.LoadAsync("Main/Friend/FriendListRow", (GameObject rowPrototype) =>
        {
            Utils.ClearGrid(Grid);
            foreach (Friend.Accepted friend in GameManager.instance.UserObj.OFriend.Friends.Values)
            {
                if (!friend.CanGift)
                    continue;
                GameObject row = FriendList.Row(rowPrototype, friend);
                UIEventListener.Get(row).onClick = Choose;
                Grid.AddChild(row.transform);
            }
            Utils.DoNextFrame(Grid.Reposition);
        });
    }

    void Choose(GameObject row)
    {
        if (!chosen.Remove(row.name))
            chosen.Add(row.name);
        Utils.SetActive(row.transform.FindChild("Check").gameObject, chosen.Contains(row.name));
    }

    public void Send()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        foreach (string id in chosen)
            FriendPanel.instance.GiftSent[id] = FriendPanel.instance.CurrentSelectedGiftID.ToString();
        FriendPanel.instance.ShowChildByName("MenuContainer", "backword");
    }
}
