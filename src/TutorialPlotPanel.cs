using UnityEngine;

/// <summary>
/// The tutorial's story panel, between the tutorial battles.
/// </summary>
public class TutorialPlotPanel : MonoBehaviour
{
    public static TutorialPlotPanel instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Starts the story part of the step.
    /// </summary>
    // SKELETON
    public void Init(int step)
    {
    }
}
