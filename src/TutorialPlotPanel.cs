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

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Plays the story cutscene of the step (the step is the cutscene id) over the tutorial.
    /// </summary>
    public void Init(int step)
    {
        Loader.plotPanel(gameObject, () => PlotPanel.instance.Init(step));
    }
}
