using UnityEngine;
using SimpleJSON;

/// <summary>
/// What the battle result screens share (ResultPanel, SpecialEventResultPanel): the container of
/// the result with the battle's gains, the event point board, how many rows of units and items the
/// rewards take, and the offer to befriend the guest who fought along.
/// </summary>
public abstract class ParentResultPanel : MonoBehaviour
{
    public GameObject Container;
    public GameObject EventPoint;
    public UILabel ExpLabel;
    public UILabel MoneyLabel;
    public UILabel StardustLabel;
    public UILabel ItemLabel;
    public UILabel UnitLabel;
    public GuestAddController GuestController;

    /// <summary>
    /// The rows the reward units and items take; a screen sets its own in Awake.
    /// </summary>
    [HideInInspector] public float OverRideUnitRow;
    [HideInInspector] public float OverRideItemRow;

    /// <summary>
    /// The server's reply to the win (null from the fake IOProxy).
    /// </summary>
    [HideInInspector] public JSONNode Data;

    /// <summary>
    /// Shows the result: the exp of the battle and what was picked up on the way.
    /// </summary>
    public void Show(JSONNode data)
    {
        Data = data;
        BattleManager battle = BattleManager.instance;
        ExpLabel.text = "+" + battle.ExpDrop;
        MoneyLabel.text = "+" + battle.CurrentMoney;
        StardustLabel.text = "+" + battle.CurrentStarDust;
        ItemLabel.text = "x" + battle.CurrentItems.Total;
        UnitLabel.text = "x" + battle.CurrentUnits.Total;
        Utils.Show(Container);
    }

    /// <summary>
    /// Offers a friend request to the guest of the win reply, in place of the result.
    /// </summary>
    public void ShowGuestAdd()
    {
        Utils.Hide(Container);
        Utils.Show(GuestController.gameObject);
        GuestController.Show(new Friend.Guest(Data["guest"]));
    }
}
