using UnityEngine;

/// <summary>
/// The town hall: its main page and the page of town upgrades.
/// </summary>
public class TownHall : MonoBehaviour
{
    public GameObject MainContainer;
    public GameObject UpgradeContainer;

    public void Hide()
    {
        Utils.Hide(gameObject);
    }
}
