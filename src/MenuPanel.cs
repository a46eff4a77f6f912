using UnityEngine;

/// <summary>
/// The menu screen, a main page opened from the home screen's menu button: the list of entries
/// (Menu) and the sub-pages it opens beside it in Container.
/// </summary>
public class MenuPanel : MonoBehaviour
{
    public static MenuPanel instance;

    public GameObject Container;
    public GameObject Menu;

    void Awake()
    {
        instance = this;
        Utils.Hide(Container);
    }

    /// <summary>
    /// Opens the menu as the main page, on its list, with the navigation bar.
    /// </summary>
    public void ShowMenu()
    {
        SoundManager.SFX.Play(SoundManager.SFX.Menu);
        GameManager.instance.HideAllMainPanel("menu");
        Utils.Show(Container);
        HideAllController();
        Navigation.instance.GoTo(Navigation.GamePage.Menu);
        PageController.instance.AnimateMainPage(gameObject);
        PageController.instance.PageLoadCompleted();
    }

    public void Hide()
    {
        Utils.Hide(Container);
    }

    /// <summary>
    /// Closes every sub-page, back to the menu itself.
    /// </summary>
    public void HideAllController()
    {
        foreach (Transform page in Container.transform)
        {
            page.gameObject.SetActive(page.gameObject == Menu);
        }
    }
}
