using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The header and footer around the main pages: the status bar with the player's money on top,
/// the menu bar below, and the idle sprites already loaded for unit figures.
/// </summary>
public class HeaderFooterPanel : MonoBehaviour
{
    public static HeaderFooterPanel instance;

    public StatusBar StatusBar;
    public MenuBarController MenuBar;
    public GameObject BlackScreen;

    [HideInInspector] public Dictionary<string, Sprite[]> LoadedIdleSprites = new Dictionary<string, Sprite[]>();

    void Awake()
    {
        instance = this;
        Utils.Hide(BlackScreen);
    }

    public void Show()
    {
        Utils.Show(gameObject, StatusBar.gameObject);
        MenuBar.Show();
    }

    public void Hide()
    {
        Utils.Hide(gameObject);
    }

    // Hides one part: "menubar" or "statusbar".
    public void Hide(string part)
    {
        switch (part)
        {
            case "menubar":
                MenuBar.Hide();
                break;
            case "statusbar":
                Utils.Hide(StatusBar.gameObject);
                break;
        }
    }
}
