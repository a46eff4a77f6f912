/*
 * Updates the friend menu's badges from the user's friend data. The request and gift badges show
 * their counts and hide when a count is zero, and the message badge is always hidden. FriendPanel
 * calls Render when it returns to the menu, and RecieveAll calls it after gifts are accepted.
 */
using UnityEngine;

public class MenuScrollView : MonoBehaviour {

    public GameObject FriendRequestNotice;
    public UILabel FriendRequestNoticeLabel;

    public GameObject RecieveGiftNotice;
    public UILabel RecieveGiftNoticeLabel;

	public GameObject MessageNotice;
	public UILabel MessageNoticeLabel;

    public void Render()
    {
        if (GameManager.instance.UserObj.OFriend.Requests.Count <= 0)
        {
            Utils.Hide(this.FriendRequestNotice);
        }
        else
        {
            Utils.Show(this.FriendRequestNotice);
            this.FriendRequestNoticeLabel.text = GameManager.instance.UserObj.OFriend.Requests.Count.ToString();
        }

        if (GameManager.instance.UserObj.OFriend.Gifts.Count <= 0)
        {
            Utils.Hide(this.RecieveGiftNotice);
        }
        else
        {
            Utils.Show(this.RecieveGiftNotice);
            this.RecieveGiftNoticeLabel.text = GameManager.instance.UserObj.OFriend.Gifts.Count.ToString();
        }
		
		// Hidden whatever the data holds; no message count is read here.
		Utils.Hide(this.MessageNotice);
    }

}
