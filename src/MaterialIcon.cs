using UnityEngine;

/// <summary>
/// One evolution material on the evolve page (its picture is the first child): how many the
/// player has of the number needed, or nothing known in an empty slot.
/// </summary>
public class MaterialIcon : MonoBehaviour
{
    public enum MaterialState
    {
        UNKNOWN,
        KNOWN
    }

    public UILabel CountLabel;

    [HideInInspector] public MaterialState CurrentState;

    /// <summary>
    /// The material's unit id, how many the player has, how many are needed, and whether it is the
    /// unit being evolved itself, which does not count as its own material. The count is red when
    /// short.
    /// </summary>
    public void Found(int id, int count, int needed, bool isBaseUnit)
    {
        if (isBaseUnit)
            count--;
        CurrentState = MaterialState.KNOWN;
        Utils.Show(CountLabel.gameObject);
        CountLabel.text = count + "/" + needed;
        CountLabel.color = count < needed ? Color.red : Color.white;
    }

    public void HideAll()
    {
        CurrentState = MaterialState.UNKNOWN;
        Utils.Hide(CountLabel.gameObject, transform.GetChild(0).gameObject);
    }
}
