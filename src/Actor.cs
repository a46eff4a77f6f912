using UnityEngine;

/// <summary>
/// A character on the cutscene stage: who stands in the slot, the emotion shown, and the picture,
/// whole or in up to three parts.
/// </summary>
public class Actor : MonoBehaviour
{
    public string Name;
    public string CurrentEmotion;

    public UI2DSprite Image;
    public UI2DSprite Part1;
    public UI2DSprite Part2;
    public UI2DSprite Part3;

    static readonly Color Dimmed = new Color(0.5f, 0.5f, 0.5f);

    /// <summary>
    /// The speaker is brought forward, the others dimmed; the second flag is false for unit
    /// characters (codenames with "-"), whose sprites are never dimmed.
    /// </summary>
    public void Focus(bool isSpeaker, bool isCharacter)
    {
        Color color = isSpeaker || !isCharacter ? Color.white : Dimmed;
        foreach (UI2DSprite sprite in new[] { Image, Part1, Part2, Part3 })
            sprite.color = color;
    }

    public void SetImage(Sprite image)
    {
        Utils.Hide(Part1.gameObject, Part2.gameObject, Part3.gameObject);
        Show(Image, image);
    }

    /// <summary>
    /// Missing parts come as null and are hidden.
    /// </summary>
    public void SetPart(Sprite part1, Sprite part2, Sprite part3)
    {
        Utils.Hide(Image.gameObject);
        Show(Part1, part1);
        Show(Part2, part2);
        Show(Part3, part3);
    }

    static void Show(UI2DSprite target, Sprite sprite)
    {
        target.sprite2D = sprite;
        Utils.SetActive(target.gameObject, sprite != null);
        if (sprite != null)
            target.MakePixelPerfect();
    }
}
