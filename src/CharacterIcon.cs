using UnityEngine;

/// <summary>
/// The player's own character as the first icon of the unit grid: border, picture, level and job
/// enhancement, and the warning shown over it.
/// </summary>
public class CharacterIcon : MonoBehaviour
{
    public GameObject BaseLogo;

    [HideInInspector] public bool CanClick;

    // SKELETON
    public void OnClick()
    {
    }

    // SKELETON
    public void SetBorder()
    {
    }

    // SKELETON
    public void setInfo()
    {
    }

    // SKELETON
    public void SetImage()
    {
    }

    /// <summary>
    /// The enhancement of the character's current job.
    /// </summary>
    // SKELETON
    public void SetEnahnce(Unit job)
    {
    }

    /// <summary>
    /// A warning over the icon, by its name ("warning_character", "warning_level_maxed" ...).
    /// </summary>
    // SKELETON
    public void SetWarning(string warning)
    {
    }

    // SKELETON
    public void UnSetWarning()
    {
    }
}
