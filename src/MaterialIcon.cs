using UnityEngine;

/// <summary>
/// One evolution material on the evolve page: how many the player has of the number needed, or
/// that the material is not known yet.
/// </summary>
public class MaterialIcon : MonoBehaviour
{
    public enum MaterialState
    {
        UNKNOWN,
        KNOWN
    }

    [HideInInspector] public MaterialState CurrentState;

    /// <summary>
    /// The material's unit id, how many the player has, how many are needed, and whether it is the
    /// unit being evolved itself.
    /// </summary>
    // SKELETON
    public void Found(int id, int count, int needed, bool isBaseUnit)
    {
    }

    // SKELETON
    public void HideAll()
    {
    }
}
