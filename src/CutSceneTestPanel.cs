using UnityEngine;

/// <summary>
/// The panel of the cutscene test scene: plays the story or event cutscene whose id is typed in.
/// While it exists, the end of a cutscene goes back to it instead of on into the game.
/// </summary>
public class CutSceneTestPanel : MonoBehaviour
{
    public static CutSceneTestPanel instance;

    public UIInput Input;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void Play()
    {
        int id;
        if (PlotPanel.instance == null && int.TryParse(Input.value, out id))
            Loader.plotPanel(gameObject, () => PlotPanel.instance.Init(id));
    }

    public void PlayEvent()
    {
        int id;
        if (PlotPanel.instance == null && int.TryParse(Input.value, out id))
            Loader.plotPanel(gameObject, () => PlotPanel.instance.InitEvent(id));
    }
}
