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
    public void Load(string bundle, string codename)
    {
        Load(bundle, codename, null);
    }

    public void Load(string bundle, string codename, Action<Dictionary<string, Sprite>> cb)
    {
        Load(bundle, new List<string> { codename }, gameObject, cb);
    }

    /// <summary>
    /// The named pictures of the bundle, for the given object; cb gets them by name.
    /// </summary>
    public void Load(string bundle, List<string> names, GameObject target, Action<Dictionary<string, Sprite>> cb)
    {
        StartCoroutine(DownloadAndCache(bundle, names, target, cb));
    }

    /// <summary>
    /// Downloads the bundle and takes the named pictures out of it; the first goes on the target
    /// (a unit icon's picture, or its sprite), then cb gets them all by name.
    /// </summary>
    public IEnumerator DownloadAndCache(string bundle, List<string> names, GameObject target, Action<Dictionary<string, Sprite>> cb)
    {
        WWW www = null;
        yield return RequestHelper.SimpleWWW(bundle, result => www = result);
        Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        foreach (string name in names)
        {
            AssetBundleRequest request = www.assetBundle.LoadAssetAsync<Sprite>(name);
            yield return request;
            if (request.asset != null)
                sprites[name] = request.asset as Sprite;
        }
        yield return Utils.WWWClean(www);
        if (target != null && names.Count > 0 && sprites.ContainsKey(names[0]))
        {
            UnitIcon icon = target.GetComponent<UnitIcon>();
            UI2DSprite sprite = target.GetComponent<UI2DSprite>();
            if (icon != null)
                icon.setImage(sprites[names[0]]);
            else if (sprite != null)
            {
                sprite.sprite2D = sprites[names[0]];
                if (MakePixelPerfect)
                    sprite.MakePixelPerfect();
            }
        }
        if (cb != null)
            cb(sprites);
    }

    /// <summary>
    /// A picture kept in a bundle of its own, named after it, in the type's folder ("ui/arin.unity3d"
    /// holds "arin"); cb gets it by its name, or nothing when the bundle lacks it.
    /// </summary>
    public IEnumerator LoadImageSprite(string name, Action<Dictionary<string, Sprite>> cb, ImageLoadType type)
    {
        WWW www = null;
        yield return RequestHelper.SimpleWWW(type.ToString().ToLower() + "/" + name + ".unity3d", result => www = result);
        Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        AssetBundleRequest request = www.assetBundle.LoadAssetAsync<Sprite>(name);
        yield return request;
        if (request.asset != null)
            sprites.Add(name, request.asset as Sprite);
        cb(sprites);
        yield return Utils.WWWClean(www);
    }
}
