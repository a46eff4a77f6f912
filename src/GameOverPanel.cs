using UnityEngine;

/// <summary>
/// The battle's game-over prompt: Yes revives the team, No gives up.
/// </summary>
public class GameOverPanel : MonoBehaviour
{
    public static GameOverPanel instance;

    void Awake()
    {
        instance = this;
    }

    // SKELETON
    public void Yes()
    {
    }
}
