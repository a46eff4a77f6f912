using UnityEngine;

/// <summary>
/// The panel of the cutscene test scene; while it exists, the end of a cutscene goes back to it
/// instead of on into the game.
/// </summary>
public class CutSceneTestPanel : MonoBehaviour
{
    public static CutSceneTestPanel instance;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
