using UnityEngine;
using SimpleJSON;

/// <summary>
/// The offer, after a battle, to send a friend request to the guest who fought along or against:
/// the guest and the stats of their unit. Either button goes on to scene Main with the battle mode.
/// </summary>
public class GuestAddController : MonoBehaviour
{
    public UILabel NameLabel;
    public UILabel LevelLabel;
    public UISprite Border;
    public UISprite RankBorder;
    public UILabel HPLabel;
    public UILabel ATKLabel;
    public UILabel DEFLabel;
    public UILabel RECLabel;

    Friend.Guest guest;

    public void Show(Friend.Guest guest)
    {
        this.guest = guest;
        NameLabel.text = guest.NickName;
        guest.Avatar.Render(Border, RankBorder, LevelLabel);
    }

    // A unit as the battle keeps it: hp as {current, max}.
    public void SetStat(JSONClass unit)
    {
        HPLabel.text = Utils.NumberFormat(unit["hp"]["max"].AsInt);
        ATKLabel.text = Utils.NumberFormat(unit["atk"].AsInt);
        DEFLabel.text = Utils.NumberFormat(unit["def"].AsInt);
        RECLabel.text = Utils.NumberFormat(unit["rec"].AsInt);
    }

    // The add button: the friend request, then on.
    public void ButtonAdd()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        LoadingPanel.instance.ShowSmall(false);
        RequestHelper.sendRequest(ConfigUrl.friend_invite(guest.ID), data => ButtonClose());
    }

    public void ButtonClose()
    {
        SceneController.instance.LoadLevel("Main", GameManager.instance.BattleMode);
    }
}
