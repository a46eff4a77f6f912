using UnityEngine;

/// <summary>
/// Keeps the widget it sits on at a fixed width to height ratio (the cutscene container is 2:3).
/// </summary>
// SKELETON
public class ContainerAdjust : MonoBehaviour
{
    public int forceWidthRatio;
    public int forceHeightRatio;
}
