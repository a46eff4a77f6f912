using UnityEngine;

/// <summary>
/// A unit of the enemy side on the battle field.
/// </summary>
public class EnemyUnit : MonoBehaviour
{
    /// <summary>
    /// The shadow's size: "small", "mid" or "big".
    /// </summary>
    // SKELETON
    public void SetShadow(string size)
    {
    }
}
