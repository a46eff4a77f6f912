using UnityEngine;

/// <summary>
/// The player's level-up notice after a battle.
/// </summary>
public class LevelUpPanel : MonoBehaviour
{
    public static LevelUpPanel instance;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void Show()
    {
        Utils.Show(gameObject);
    }
}
