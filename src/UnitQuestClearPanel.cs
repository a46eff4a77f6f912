using UnityEngine;

/// <summary>
/// The notice of a unit quest cleared, after a battle.
/// </summary>
public class UnitQuestClearPanel : MonoBehaviour
{
    public static UnitQuestClearPanel instance;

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
