using UnityEngine;

/// <summary>
/// A unit of the enemy side on the battle field; a tap makes it the allies' target.
/// </summary>
public class EnemyUnit : MonoBehaviour
{
    public UISprite Shadow;

    /// <summary>
    /// The unit's slot in the enemy army, 0 to 5.
    /// </summary>
    [HideInInspector] public int Position;

    /// <summary>
    /// The shadow's size: "small", "mid" or "big".
    /// </summary>
    public void SetShadow(string size)
    {
        Shadow.spriteName = "battle_shadow_" + size;
    }

    void OnClick()
    {
        BattleManager.instance.TargetSet(Position);
    }
}
