using UnityEngine;

/// <summary>
/// The add-friend page of the friend screen: the player id typed in IDInput is searched
/// (user/search/<id>; an id that is no number as 0), the player of the reply's "player" is shown,
/// and Invite sends them a friend request (friend/invite/<id>). An id the server does not know,
/// or none, gets the reply's error in the message box (RequestHelper) and shows no player.
/// </summary>
public class AddFriend : MonoBehaviour
{
    public UIInput IDInput;
    public GameObject PlayerContainer;
    public UI2DSprite Image;
    public UISprite Border;
    public UILabel LevelLabel;
    public UISprite FlagIcon;
    public UILabel InfoLabel;

    Friend.Data player;

    void OnEnable()
    {
        IDInput.value = string.Empty;
        Utils.Hide(PlayerContainer);
    }

    public void Search()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        Utils.Hide(PlayerContainer);
        long id;
        long.TryParse(IDInput.value, out id);
        LoadingPanel.instance.ShowSmall(false);
        RequestHelper.sendRequest(ConfigUrl.UserSearch(id), (data) => {
            LoadingPanel.instance.Hide();
            player = new Friend.Data(data["player"]);
            player.Avatar.Render(Border, LevelLabel);
            Image.sprite2D = IconManager.instance.Get(player.Avatar.CodeName, "job");
            FlagIcon.spriteName = player.CountryCode;
            InfoLabel.text = player.NickName;
            Utils.Show(PlayerContainer);
        });
    }

    public void Invite()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        LoadingPanel.instance.ShowSmall(false);
        RequestHelper.sendRequest(ConfigUrl.friend_invite(player.ID), (data) => {
            LoadingPanel.instance.Hide();
            Utils.Hide(PlayerContainer);
        });
    }
}
