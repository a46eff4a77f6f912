using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The icons of units, items and jobs, by codename and category ("unit", "item", "job"), loaded
/// from Resources "Icon/{category}/{codename}" once and kept.
/// </summary>
public class IconManager
{
    public static readonly IconManager instance = new IconManager();

    Dictionary<string, Sprite> icons = new Dictionary<string, Sprite>();

    public Sprite Get(string codename, string category)
    {
        string path = "Icon/" + category + "/" + codename;
        Sprite icon;
        if (!icons.TryGetValue(path, out icon))
        {
            icon = Resources.Load<Sprite>(path);
            icons[path] = icon;
        }
        return icon;
    }
}
