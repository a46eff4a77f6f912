using UnityEngine;

/// <summary>
/// The tutorial's flow; it holds the second tutorial battle.
/// </summary>
public class TutorialController : MonoBehaviour
{
    public static TutorialController instance;

    public TutorialBattle2Controller Battle2Controller;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
