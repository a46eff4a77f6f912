using UnityEngine;

/// <summary>
/// The navigation bar above the main pages: the current page's title and a back button that
/// leaves the page.
/// </summary>
public class Navigation : MonoBehaviour
{
    public enum GamePage
    {
        Home,
        Unit,
        Town,
        Quest,
        Vortex,
        Friend,
        Menu,
        Summon
    }

    public static Navigation instance;

    /// <summary>
    /// The bar itself, holding the BackButton (with its Label) and the title; pages fade it.
    /// </summary>
    public GameObject Container;
    public UILabel Label;
    public UIPanel panel;

    [HideInInspector] public GamePage Current;

    void Awake()
    {
        instance = this;
        UIEventListener.Get(Container.transform.FindChild("BackButton").gameObject).onClick = go => BackButton();
    }

    public void GoTo(GamePage page)
    {
        Current = page;
        GoTo();
    }

    // Shows the bar for the current page, with its title.
    public void GoTo()
    {
        Show();
        setLabel();
    }

    public void Show()
    {
        Container.GetComponent<UIWidget>().alpha = 1f;
    }

    // The bar is faded out rather than deactivated, so a page can fade it back in.
    public void Hide()
    {
        Container.GetComponent<UIWidget>().alpha = 0f;
    }

    // The friend and town pages title their sub-pages themselves.
    public void setLabel()
    {
        if (Current == GamePage.Friend)
            setLabel(FriendPanel.instance.NavText);
        else if (Current == GamePage.Town && TownPanel.instance != null)
            setLabel(TownPanel.instance.NavText);
        else
            setLabel(Localization.Get(Current.ToString().ToLower()));
    }

    public void setLabel(string text)
    {
        Label.text = text;
    }

    // Shown above the panel of that depth (a shop opened over another screen).
    public void ShowOver(int depth)
    {
        panel.depth = depth;
        Show();
    }

    // Faded out, or hidden at once.
    public void Close(bool animate)
    {
        if (animate)
            TweenAlpha.Begin(Container, 0.3f, 0f);
        else
            Hide();
    }

    /// <summary>
    /// The back button: the current page steps back, or the home screen comes back.
    /// </summary>
    public void BackButton()
    {
        SoundManager.SFX.Play(SoundManager.SFX.Cancel);
        switch (Current)
        {
            case GamePage.Friend:
                // A sub-page slides back to the one it was opened from; the friend menu leaves.
                FriendPanel friend = FriendPanel.instance;
                if (friend.CurrentState == FriendPanel.FriendState.MENU)
                    CloseButton();
                else
                    friend.ShowChildByName(friend.CurrentState == FriendPanel.FriendState.WISHLIST_SET ? "RecieveGiftContainer" : "MenuContainer", "backword");
                break;
            case GamePage.Unit:
                if (UnitPanel.instance != null)
                    UnitPanel.instance.BackButton();
                else
                    CloseButton();
                break;
            case GamePage.Vortex:
                VortexPanel.instance.NavBackButton();
                break;
            case GamePage.Quest:
                QuestPanel.instance.NavBackButton();
                break;
            case GamePage.Town:
                if (TownPanel.instance != null)
                    TownBack(TownPanel.instance);
                else
                    CloseButton();
                break;
            default:
                if (TeamPanel.instance != null)
                    TeamPanel.instance.NavBackButton();
                else
                    CloseButton();
                break;
        }
    }

    /// <summary>
    /// A town page steps back to the page it was opened from (TownPanel.Show slides it back); the
    /// town itself is left for home. While a result covers the button (BlockBackCollider), nothing.
    /// </summary>
    void TownBack(TownPanel town)
    {
        if (town.BlockBackCollider.enabled)
            return;
        // The fuse page, over a picked fragment, goes back to the fragment list.
        if (town.CurrentPageGameObject == town.home.fuseController.gameObject)
        {
            town.Show(TownPanel.TownState.HOME_INVENTORY_FRAGMENT);
            return;
        }
        switch (town.CurrentState)
        {
            case TownPanel.TownState.MAIN:
                CloseButton();
                break;
            case TownPanel.TownState.HOME_INVENTORY:
                town.Show(TownPanel.TownState.HOME);
                break;
            case TownPanel.TownState.HOME_INVENTORY_SELL:
            case TownPanel.TownState.HOME_INVENTORY_FRAGMENT:
            case TownPanel.TownState.HOME_INVENTORY_FRAGMENT_SELECTED:
            case TownPanel.TownState.HOME_BAG:
                town.Show(TownPanel.TownState.HOME_INVENTORY);
                break;
            case TownPanel.TownState.HOME_BAG_MANAGE:
                town.Show(TownPanel.TownState.HOME_BAG);
                break;
            case TownPanel.TownState.TOWNHALL_UPGRADE:
                town.Show(TownPanel.TownState.TOWNHALL);
                break;
            case TownPanel.TownState.ALCHEMIST_CREATE_LIST:
                town.Show(TownPanel.TownState.ALCHEMIST);
                break;
            case TownPanel.TownState.ALCHEMIST_CREATE_ITEM:
                town.Show(TownPanel.TownState.ALCHEMIST_CREATE_LIST);
                break;
            case TownPanel.TownState.BLACKSMITH_CREATE_LIST:
            case TownPanel.TownState.BLACKSMITH_ENHANCE_LIST:
                town.Show(TownPanel.TownState.BLACKSMITH);
                break;
            case TownPanel.TownState.BLACKSMITH_CREATE_ITEM:
            case TownPanel.TownState.BLACKSMITH_CREATE_SPECIAL:
                town.Show(TownPanel.TownState.BLACKSMITH_CREATE_LIST);
                break;
            case TownPanel.TownState.BLACKSMITH_ENHANCE_ITEM:
                town.Show(TownPanel.TownState.BLACKSMITH_ENHANCE_LIST);
                break;
            case TownPanel.TownState.FAIRY_GIFT_LIST:
                town.Show(TownPanel.TownState.FAIRY);
                break;
            case TownPanel.TownState.FAIRY_FAIRY_LIST:
                town.Show(TownPanel.TownState.FAIRY_GIFT_LIST);
                break;
            case TownPanel.TownState.PEARL_SHOP_SHOP:
                town.Show(TownPanel.TownState.PEARL_SHOP_MAIN);
                break;
            case TownPanel.TownState.SECRET_SHOP_SHOP:
                town.Show(TownPanel.TownState.SECRET_SHOP_MAIN);
                break;
            default:
                // Home, the houses and each building's main page.
                town.Show(TownPanel.TownState.MAIN);
                break;
        }
    }

    // Leaves the current page for the home screen.
    public void CloseButton()
    {
        GameManager.instance.LoadHomePanel();
    }
}
