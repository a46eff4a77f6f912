/*
 * One row of the request page, showing either an incoming request (type "request") or the player's
 * own sent invite (type "invite"). SetInfo must run before the buttons are used, because Remove
 * and Accept read the stored request and type. Each server call shows the small loading panel and
 * hides it when the reply arrives.
 */
using SimpleJSON;
using UnityEngine;

public class FriendRequestRow : MonoBehaviour {

    public UI2DSprite Image;

    public UISprite Border;
    public UISprite RankBorder;
    public UILabel LevelLabel;

    public UISprite FlagIcon;

    public UILabel InfoLabel;

	public UILabel DateRequestLabel;
	public GameObject RemoveButton;
    public GameObject AcceptButton;

    Friend.Request RequestData;
	
	string Type;

    public void SetInfo(Friend.Request data, string type)
    {
        this.RequestData = data;
		this.Type = type;
        
        data.Avatar.Render(this.Border, this.RankBorder, this.LevelLabel);

        this.FlagIcon.spriteName = data.CountryCode;
        this.InfoLabel.text = Localization.Get("lv") + data.Level + " " + data.NickName;
        // Shows the request's Invite value as plain text.
        this.DateRequestLabel.text = "" + data.Invite;
        
		// An invite can only be cancelled, so the accept button is hidden and the remove button is
		// anchored onto its place.
		if (type =="invite") {
			this.RemoveButton.GetComponent<UISprite>().SetAnchor(AcceptButton,0,0,0,0);
            Utils.Hide( this.AcceptButton );
		}

		// The portrait is the job icon of a character built from the avatar's gender, race and
		// job.
		Character character = new Character (this.RequestData.Avatar.Gender, this.RequestData.Avatar.RaceID, this.RequestData.Avatar.JobID);
		this.Image.sprite2D = IconManager.instance.Get (character.CodeName, "job");
    }

    public void Remove()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);

        LoadingPanel.instance.ShowSmall(false);

		// An invite is cancelled with its ID in the URL; a request is declined by posting a JSON
		// array that holds the single ID as a string under "json".
		if (Type == "invite") {
			RequestHelper.sendRequest(
	            ConfigUrl.friend_cancel_invite(this.RequestData.ID),
	            (data) => {
	                LoadingPanel.instance.Hide();
	            }
			);

		} else {
			RequestHelper.sendRequest(
				ConfigUrl.friend_remove,
				(data) => {
					LoadingPanel.instance.Hide();
				},
				new JSONClass(){
					{"json",new JSONArray(){
							{this.RequestData.ID.ToString()}
						}.ToString()
					}
				}
			);
		}
    }

    public void Accept()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);

		// Nothing is sent once the friend count reaches SlotMax: with 50 friends and 50 slots the
		// capacity message is shown instead.
		if (GameManager.instance.UserObj.OFriend.Friends.Count >= GameManager.instance.UserObj.OFriend.SlotMax) {
			MessageBoxPanel.instance.Show( Localization.Get("error_your_friend_capacity_is_full_please_remove_some_friend_to_be_able_to_accept_this_friend") );
		} else {
	        LoadingPanel.instance.ShowSmall(false);
	        
	        RequestHelper.sendRequest(
	            ConfigUrl.friend_accept(this.RequestData.ID),
	            (data) => {
	                LoadingPanel.instance.Hide();
	            }
	        );
		}
    }

}
