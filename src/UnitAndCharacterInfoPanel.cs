using UnityEngine;

/// <summary>
/// The info screen of a unit or of the player's character, where equipment is put on.
/// </summary>
public class UnitAndCharacterInfoPanel : MonoBehaviour
{
    public static UnitAndCharacterInfoPanel instance;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Puts on the item of the storage id.
    /// </summary>
    // SKELETON
    public void Equip(int storageID)
    {
    }
}
