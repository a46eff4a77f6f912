using UnityEngine;

/// <summary>
/// A character on the cutscene stage: who stands in the slot, the emotion shown, and the picture,
/// whole or in up to three parts.
/// </summary>
public class Actor : MonoBehaviour
{
    public string Name;
    public string CurrentEmotion;

    /// <summary>
    /// The speaker is brought forward, the others dimmed; the second flag is false for unit
    /// characters (codenames with "-").
    /// </summary>
    // SKELETON
    public void Focus(bool isSpeaker, bool isCharacter)
    {
    }

    // SKELETON
    public void SetImage(Sprite image)
    {
    }

    /// <summary>
    /// Missing parts come as null.
    /// </summary>
    // SKELETON
    public void SetPart(Sprite part1, Sprite part2, Sprite part3)
    {
    }
}
