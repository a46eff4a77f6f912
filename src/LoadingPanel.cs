using UnityEngine;

/// <summary>
/// Loading overlay on the persistent game object: a full cover with a label, a small icon, or a
/// bare block that only stops taps.
/// </summary>
public class LoadingPanel : MonoBehaviour
{
    public static LoadingPanel instance;

    public UIWidget Cover;
    public UILabel Label;
    public GameObject SmallIcon;
    public GameObject Blocker;

    [HideInInspector] public bool isShowing;
    [HideInInspector] public bool isBlocking;

    /// <summary>
    /// How many of the coming Hide calls the overlay outlasts: a screen that loads in two steps
    /// raises it so the first step's Hide leaves the overlay up. Each such Hide lowers it.
    /// </summary>
    [HideInInspector] public int stayCount;

    void Awake()
    {
        instance = this;
        Utils.Hide(Cover.gameObject, Label.gameObject, SmallIcon, Blocker);
    }

    /// <summary>
    /// The full cover, at the given alpha: 0 keeps the screen visible behind it, 1 hides it.
    /// </summary>
    public void Show(float alpha)
    {
        isShowing = true;
        Cover.alpha = alpha;
        Utils.Show(Cover.gameObject, Label.gameObject);
        Utils.Hide(SmallIcon);
    }

    // The loading screen between scenes.
    public void ShowSceneLoad(float alpha)
    {
        Show(alpha);
    }

    public void ShowSmall()
    {
        ShowSmall(true);
    }

    /// <summary>
    /// The small icon, with the cover behind it only when asked for.
    /// </summary>
    public void ShowSmall(bool withCover)
    {
        isShowing = true;
        Label.text = string.Empty;
        Utils.Show(SmallIcon);
        Utils.Hide(Label.gameObject);
        Utils.SetActive(Cover.gameObject, withCover);
    }

    public void Hide()
    {
        if (stayCount > 0)
        {
            stayCount--;
            return;
        }
        isShowing = false;
        Label.text = string.Empty;
        Utils.Hide(Cover.gameObject, Label.gameObject, SmallIcon);
    }

    // Stops taps without showing anything.
    public void Block(bool block)
    {
        isBlocking = block;
        Utils.SetActive(Blocker, block);
    }

    public void LabelSet(string text)
    {
        Label.text = text;
    }
}
