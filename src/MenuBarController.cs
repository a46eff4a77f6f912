using UnityEngine;

/// <summary>
/// The menu bar at the foot of the main pages: one button a page in its Grid (Home, Unit, Town,
/// Summon, Friend, Shop), the pressed one marked, and the friend badge.
/// </summary>
public class MenuBarController : MonoBehaviour
{
    public static MenuBarController instance;

    public UIGrid Grid;
    public GameObject TownCursor;
    public GameObject UnitCursor;
    public UILabel FriendNotificationLabel;

    void Awake()
    {
        instance = this;
        foreach (Transform button in Grid.transform)
            UIEventListener.Get(button.gameObject).onClick = go => Open(go.name);
        Utils.Hide(TownCursor, UnitCursor);
    }

    void Open(string page)
    {
        SoundManager.SFX.Play(SoundManager.SFX.Menu);
        StateSet(page);
        switch (page)
        {
            case "Home":
                GameManager.instance.LoadHomePanel();
                break;
            case "Unit":
                GameManager.instance.LoadUnitPanel();
                break;
            case "Town":
                GameManager.instance.LoadTownPanel();
                break;
            case "Summon":
                GameManager.instance.LoadSummonPanel();
                break;
            case "Friend":
                FriendPanel.instance.Show();
                break;
            case "Shop":
                ShopPanel.instance.Show();
                break;
        }
    }

    public void Show()
    {
        Show(false);
    }

    // Shown at once, or faded in.
    public void Show(bool animate)
    {
        Utils.Show(gameObject);
        if (animate)
        {
            GetComponent<UIWidget>().alpha = 0f;
            TweenAlpha.Begin(gameObject, 0.3f, 1f);
        }
        UpdateNotification();
    }

    public void Hide()
    {
        Hide(false);
    }

    // Hidden at once, or faded out first.
    public void Hide(bool animate)
    {
        if (animate)
            TweenAlpha.Begin(gameObject, 0.3f, 0f).SetOnFinished(() => Utils.Hide(gameObject));
        else
            Utils.Hide(gameObject);
    }

    // Marks the button of the page as pressed and the others as not.
    public void StateSet(string page)
    {
        foreach (Transform button in Grid.transform)
        {
            UISprite sprite = button.GetComponent<UISprite>();
            if (sprite != null)
                sprite.spriteName = "menu_" + button.name.ToLower() + (button.name == page ? "_active" : "");
        }
    }

    // The friend button's badge: friend requests and gifts waiting.
    public void UpdateNotification()
    {
        Friend friend = GameManager.instance.UserObj.OFriend;
        int count = friend.Requests.Count + friend.Gifts.Count;
        FriendNotificationLabel.text = count.ToString();
        Utils.SetActive(FriendNotificationLabel.gameObject, count > 0);
    }
}
