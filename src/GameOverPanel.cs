using UnityEngine;

/// <summary>
/// The battle's game-over prompt: Yes revives the team, No gives up and plays the defeat.
/// </summary>
public class GameOverPanel : MonoBehaviour
{
    public static GameOverPanel instance;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Utils.Hide(gameObject);
    }

    public void Show()
    {
        Utils.Show(gameObject);
    }

    public void Yes()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        Utils.Hide(gameObject);
        BattleManager.instance.Revive();
    }

    public void No()
    {
        SoundManager.SFX.Play(SoundManager.SFX.Cancel);
        Utils.Hide(gameObject);
        BattleManager.instance.PlayLose();
    }
}
