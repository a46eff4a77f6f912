using UnityEngine;

/// <summary>
/// The gift-item page of the friend screen: the free gifts a player can send, one FreeGiftRow
/// each, the one last chosen checked. A tap keeps the gift in FriendPanel.CurrentSelectedGiftID and
/// goes on to the friends to send it to.
/// </summary>
public class SendGiftSelectItem : MonoBehaviour
{
    public UIGrid Grid;

    void OnEnable()
    {
        FreeGiftRow.Fill(Grid, Select, id => id == FriendPanel.instance.CurrentSelectedGiftID);
    }

    void Select(int id)
    {
        FriendPanel.instance.CurrentSelectedGiftID = id;
        FriendPanel.instance.ShowChildByName("SendGiftSelectFriendContainer", "forword");
    }
}
