using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads pictures from the game's asset bundles, downloading and caching a bundle the first time,
/// and hands over the sprites it holds by name, or puts the picture on the sprite of this object.
/// </summary>
public class ImageHelper : MonoBehaviour
{
    public enum ImageLoadType
    {
        UI
    }

    /// <summary>
    /// Whether a picture put on this object's sprite takes the picture's own size.
    /// </summary>
    [HideInInspector] public bool MakePixelPerfect;

    /// <summary>
    /// The picture named codename, from the bundle, on this object's sprite.
    /// </summary>
    // SKELETON
    public void Load(string bundle, string codename)
    {
    }

    // SKELETON
    public void Load(string bundle, string codename, Action<Dictionary<string, Sprite>> cb)
    {
    }

    /// <summary>
    /// The named pictures of the bundle, for the given object; cb gets them by name.
    /// </summary>
    // SKELETON
    public void Load(string bundle, List<string> names, GameObject target, Action<Dictionary<string, Sprite>> cb)
    {
    }

    // SKELETON
    public IEnumerator DownloadAndCache(string bundle, List<string> names, GameObject target, Action<Dictionary<string, Sprite>> cb)
    {
        yield break;
    }

    // SKELETON
    public IEnumerator LoadImageSprite(string bundle, Action<Dictionary<string, Sprite>> cb, ImageLoadType type)
    {
        yield break;
    }
}
