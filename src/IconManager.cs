using UnityEngine;

/// <summary>
/// The icons of units, items and jobs, by codename and category ("unit", "item", "job").
/// </summary>
public class IconManager
{
    public static readonly IconManager instance = new IconManager();

    // SKELETON
    public Sprite Get(string codename, string category)
    {
        return default(Sprite);
    }
}
