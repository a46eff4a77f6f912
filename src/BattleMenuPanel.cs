using UnityEngine;

/// <summary>
/// The menu opened by the battle's menu button: its give-up button ends the battle as a loss.
/// </summary>
public class BattleMenuPanel : MonoBehaviour
{
    public static BattleMenuPanel instance;

    [HideInInspector] public bool isShowing;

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
        isShowing = true;
        Utils.Show(gameObject);
    }

    public void Hide()
    {
        isShowing = false;
        Utils.Hide(gameObject);
    }

    public void GiveUp()
    {
        Hide();
        BattleManager.instance.GiveUp();
    }
}
