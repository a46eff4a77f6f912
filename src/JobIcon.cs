using UnityEngine;

/// <summary>
/// A job's icon.
/// </summary>
public class JobIcon : MonoBehaviour
{
    // SKELETON
    public void setImage(Sprite image)
    {
    }
}
