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
        Menu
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

    public void setLabel()
    {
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
            default:
                if (TeamPanel.instance != null)
                    TeamPanel.instance.NavBackButton();
                else
                    CloseButton();
                break;
        }
    }

    // Leaves the current page for the home screen.
    public void CloseButton()
    {
        GameManager.instance.LoadHomePanel();
    }
}
