using UnityEngine;

/// <summary>
/// The skill cutscene of a battle: two pictures of the unit sliding across the screen.
/// </summary>
public class CutScene : MonoBehaviour
{
    public UI2DSprite Image1;
    public UI2DSprite Image2;
    public float Width = 640f;
    public float Duration = 0.5f;

    public void Show(Sprite image1, Sprite image2, int a, int b)
    {
        Show(image1, image2, a, b, false);
    }

    /// <summary>
    /// a and b: how far each picture slides in, in screen widths (1 comes in from one side, 0
    /// appears in place); isEnemy slides them in from the other side. The cutscene hides itself
    /// when it has played.
    /// </summary>
    public void Show(Sprite image1, Sprite image2, int a, int b, bool isEnemy)
    {
        float side = isEnemy ? 1f : -1f;
        Image1.sprite2D = image1;
        Image2.sprite2D = image2;
        Utils.Show(gameObject);
        Slide(Image1, a * side);
        Slide(Image2, b * -side);
        Utils.DoNextSecs(Duration, () => { if (this != null) Utils.Hide(gameObject); });
    }

    void Slide(UI2DSprite image, float from)
    {
        image.transform.localPosition = new Vector3(from * Width, 0f);
        TweenPosition.Begin(image.gameObject, Duration / 2, Vector3.zero);
    }
}
