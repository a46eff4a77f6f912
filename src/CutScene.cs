using UnityEngine;

/// <summary>
/// The skill cutscene of a battle: two pictures of the unit sliding across the screen.
/// </summary>
public class CutScene : MonoBehaviour
{
    public void Show(Sprite image1, Sprite image2, int a, int b)
    {
        Show(image1, image2, a, b, false);
    }

    // SKELETON
    public void Show(Sprite image1, Sprite image2, int a, int b, bool flag)
    {
    }
}
