using UnityEngine;
using SimpleJSON;

/// <summary>
/// One Facebook friend in the invite list (prefab Main/Friend/FriendInviteMini): a tap selects or
/// unselects it, up to 50 friends an invite.
/// </summary>
public class FriendInviteMini : MonoBehaviour
{
    public UILabel NameLabel;
    public GameObject Check;

    int key;

    /// <summary>
    /// The friend's data and the row's key.
    /// </summary>
    public void Render(JSONClass friend, int key)
    {
        this.key = key;
        NameLabel.text = friend["name"].AsString;
        Utils.SetActive(Check, Container.selectedKeys.Contains(key));
    }

    void OnClick()
    {
        InviteFriendContainer container = Container;
        if (container.selectedKeys.Contains(key))
            container.selectedKeys.Remove(key);
        else if (container.selectedKeys.Count < 50)
            container.selectedKeys.Add(key);
        Utils.SetActive(Check, container.selectedKeys.Contains(key));
        container.UpdateSelectedFriends();
    }

    InviteFriendContainer Container
    {
        get { return FriendPanel.instance.inviteFriendContainer; }
    }
}
