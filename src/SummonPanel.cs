using UnityEngine;

/// <summary>
/// The summon screen: one summon for honor points or for pearls, and the button to the next
/// result.
/// </summary>
public class SummonPanel : MonoBehaviour
{
    public static SummonPanel instance;

    public GameObject ButtonHonorX1;
    public GameObject ButtonRareX1;
    public GameObject ButtonRight;

    void Awake()
    {
        instance = this;
    }

    // SKELETON
    public void SummonHonor1()
    {
    }

    // SKELETON
    public void SummonRare1()
    {
    }

    // SKELETON
    public void Next()
    {
    }
}
