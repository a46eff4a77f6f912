using UnityEngine;

/// <summary>
/// A command button of the unit screen's menu bar (upgrade, evolve, level up skill, awake, sell).
/// </summary>
public class UnitMenuBarButton : MonoBehaviour
{
    // SKELETON
    public void OnClick()
    {
    }

    /// <summary>
    /// Back to the button's normal look, by its command's name.
    /// </summary>
    // SKELETON
    public void BackToNormal(string command)
    {
    }
}
