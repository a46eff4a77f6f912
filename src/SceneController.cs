using UnityEngine;

/// <summary>
/// Scene loader singleton on the persistent game object: loads a scene by name, keeping an
/// optional argument for the scene that comes next.
/// </summary>
public class SceneController : MonoBehaviour
{
    public static SceneController instance;

    /// <summary>
    /// The argument of the last LoadLevel(scene, arg) call, read by the scene that loads next.
    /// </summary>
    [HideInInspector] public string LevelArgument;

    void Awake()
    {
        instance = this;
    }

    public void LoadLevel(string scene)
    {
        LoadLevel(scene, null);
    }

    // The scene loads at the end of the frame.
    public void LoadLevel(string scene, string argument)
    {
        LevelArgument = argument;
        Application.LoadLevel(scene);
    }
}
