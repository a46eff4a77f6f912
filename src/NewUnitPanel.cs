using UnityEngine;

/// <summary>
/// The notice of the new units won in a battle, shown one after another.
/// </summary>
public class NewUnitPanel : MonoBehaviour
{
    public static NewUnitPanel instance;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Shows the first of the new units.
    /// </summary>
    // SKELETON
    public void RenderFirst()
    {
    }
}
