using UnityEngine;

/// <summary>
/// The fuse page of the inventory: fragments fused into the item they make.
/// </summary>
public class FuseController : MonoBehaviour
{
    /// <summary>
    /// Opens the page for the fragment chosen.
    /// </summary>
    // SKELETON
    public void PrepareFragment(ItemData fragment)
    {
    }
}
