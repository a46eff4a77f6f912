using UnityEngine;

/// <summary>
/// Loading overlay on the persistent game object: a full cover with a label, or a small icon;
/// either one blocks taps while it shows.
/// </summary>
public class LoadingPanel : MonoBehaviour
{
    public static LoadingPanel instance;

    public UIWidget Cover;
    public UILabel Label;
    public GameObject SmallIcon;

    void Awake()
    {
        instance = this;
        Hide();
    }

    /// <summary>
    /// The full cover, at the given alpha: 0 keeps the screen visible behind it, 1 hides it.
    /// </summary>
    public void Show(float alpha)
    {
        Cover.alpha = alpha;
        Utils.Show(gameObject, Cover.gameObject, Label.gameObject);
        Utils.Hide(SmallIcon);
    }

    /// <summary>
    /// The small icon, with the cover behind it only when asked for.
    /// </summary>
    public void ShowSmall(bool withCover)
    {
        Label.text = string.Empty;
        Utils.Show(gameObject, SmallIcon);
        Utils.Hide(Label.gameObject);
        if (withCover)
            Utils.Show(Cover.gameObject);
        else
            Utils.Hide(Cover.gameObject);
    }

    public void Hide()
    {
        Label.text = string.Empty;
        Utils.Hide(gameObject);
    }

    public void LabelSet(string text)
    {
        Label.text = text;
    }
}
