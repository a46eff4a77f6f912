using UnityEngine;

/// <summary>
/// The list of beginner missions on the home screen, shown while more than one is open.
/// </summary>
public class BeginnerMissionContainer : MonoBehaviour
{
    // SKELETON
    public void Show()
    {
    }
}
