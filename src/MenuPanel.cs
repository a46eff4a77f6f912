using UnityEngine;

/// <summary>
/// The menu screen and the sub-pages it opens.
/// </summary>
public class MenuPanel : MonoBehaviour
{
    public static MenuPanel instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Closes every sub-page, back to the menu itself.
    /// </summary>
    // SKELETON
    public void HideAllController()
    {
    }
}
