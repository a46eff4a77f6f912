/*
 * Loads item sprites from asset bundles and assigns them to UI components. The public LoadImage
 * and LoadImageDrop overloads all go through Load, which builds a deduplicated list of "general/"
 * bundle paths from each item's bundle or drop bundle name. It also builds a deduplicated list of
 * codenames, extra codenames first, then item codenames. Load then starts DownloadSprite on
 * GameManager.instance. DownloadSprite fetches the bundles one after another, merges the sprites
 * found in each and calls the callback once. SetImage later hands each sprite to the components
 * listed under its codename.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class ItemHelper
{

    private static int version = 1;
    

    /// <summary>
    /// Chooses which name Load reads from each item: IMAGE reads BundleName, IMAGE_DROP reads
    /// DropBundleName.
    /// </summary>
    public enum LoadType
    {
        IMAGE,
        IMAGE_DROP,
    }
    

    public static void LoadImage(Item item, Action<Dictionary<string, Sprite>> cb)
    {
        LoadImage(new Item[] { item }, cb);
    }   

    public static void LoadImage(Item[] aItem, Action<Dictionary<string, Sprite>> cb)
    {
        Load(aItem, LoadType.IMAGE, cb);
    }


    public static void LoadImageDrop(Item item, Action<Dictionary<string, Sprite>> cb)
    {
        LoadImageDrop(new Item[] { item }, cb);
    }

    public static void LoadImageDrop(Item[] aItem, Action<Dictionary<string, Sprite>> cb)
    {
        Load(aItem, LoadType.IMAGE_DROP, cb);
    }

    public static void LoadImageDrop(Item[] aItem, string[] AdditionCodenames, Action<Dictionary<string, Sprite>> cb)
    {
        Load(aItem, LoadType.IMAGE_DROP, AdditionCodenames, cb);
    }


    private static void Load(Item[] aItem, LoadType Type, Action<Dictionary<string, Sprite>> cb)
    {
        Load(aItem, Type, new string[0], cb);
    }

    /// <summary>
    /// Example: two items with bundle "a" and codenames "x" and "y", plus extra codename "x", give
    /// aUrl ["general/a"] and aCodename ["x","y"]. Every codename is later tried against every
    /// bundle.
    /// </summary>
    private static void Load(Item[] aItem, LoadType Type, string[] AdditionCodenames, Action<Dictionary<string, Sprite>> cb)
    {
        List<string> aUrl = new List<string>();
        List<string> aCodename = new List<string>();

        // Extra codenames are checked for duplicates among themselves as well, and item codenames
        // already present are not added again.
        foreach (var codename in AdditionCodenames)
        {
            if (!aCodename.Contains(codename))
            {
                aCodename.Add(codename);
            }
        }

        foreach (var item in aItem)
        {
            string ImageCodeName = "";
            switch (Type)
            {
                case LoadType.IMAGE: ImageCodeName = item.BundleName; break;
                case LoadType.IMAGE_DROP: ImageCodeName = item.DropBundleName; break;
            }

            if (!aUrl.Contains("general/" + ImageCodeName))
            {
                aUrl.Add("general/" + ImageCodeName);
            }

            if (!aCodename.Contains(item.Codename)) {
                aCodename.Add(item.Codename);
            }
        }

        // The download runs as a coroutine on GameManager.instance, so cb is called in a later
        // frame, not before Load returns.
        GameManager.instance.StartCoroutine(DownloadSprite(aUrl, aCodename, cb));
    }


    public static IEnumerator DownloadSprite(List<string> aUrl, List<string> aCodename, Action<Dictionary<string , Sprite>> cb)
    {

        Dictionary<string , Sprite> Sprites = new Dictionary<string, Sprite>();

        // Yielding on each bundle coroutine in turn downloads the bundles one at a time, and cb
        // runs only after the last one has finished.
        foreach (var url in aUrl)
        {
            yield return GameManager.instance.StartCoroutine(DownloadBundle(url, aCodename, (_sprites) =>
            {
                Utils.Merge<string, Sprite>(Sprites, _sprites);
            }));
        }

        cb(Sprites);
    }   

    /// <summary>
    /// Runs one bundle download, then tries every requested codename against that bundle. Codenames
    /// the bundle does not contain give a null asset and are left out, as all are when the download
    /// failed, so cb may get an empty dictionary.
    /// </summary>
    public static IEnumerator DownloadBundle(string url, List<string> aCodename, Action<Dictionary<string, Sprite>> cb) {
        WWW www = null;

        yield return RequestHelper.SimpleWWW(url,result =>
        {
            www = result;
        });

        Dictionary<string, Sprite> Sprites = new Dictionary<string, Sprite>();
        foreach (var codename in aCodename)
        {
            // If the download gave no bundle, the loop stops at once and cb receives an empty
            // dictionary.
            if (www.assetBundle == null) break;
            // sprite를 꺼내서 붙여줌.
            var Request = www.assetBundle.LoadAssetAsync<Sprite>(codename);
            yield return Request;
            Sprite sprite = Request.asset as Sprite;
            if (sprite != null)
            {
                Sprites.Add(codename, sprite);
            }
        }
        // cb receives the sprites before WWWClean runs on the request.
        cb(Sprites);
        yield return Utils.WWWClean(www);
    }

    /// <summary>
    /// aLists maps a codename to the objects that should show that codename's sprite. Codenames
    /// with no loaded sprite are skipped without any error.
    /// </summary>
    public static void SetImage<T>(Dictionary<string, Sprite> Sprites, Dictionary<string, List<T>> aLists)
    {
        foreach (string codename in aLists.Keys)
        {
            if (Sprites.ContainsKey(codename))
            {
                foreach (var obj in aLists[codename])
                {
                    // sprite set 해줌.
                    // switch를 switch(T) 형태로 하고 싶었는데 아직 지원이 되지 않네.

                    var type = obj.GetType();
                    #pragma warning disable RECS0007
                    // The exact runtime type is compared, so a subclass of a listed type falls
                    // through to the error branch.
                    if (type == typeof(UI2DSprite))
                    {
                        (obj as UI2DSprite).sprite2D = Sprites[codename];
                    }
                    else if (type == typeof(ItemIcon))
                    {
                        (obj as ItemIcon).SetImage(Sprites[codename]);
                    }
                    else if (type == typeof(JobIcon))
                    {
                        (obj as JobIcon).setImage(Sprites[codename]);
                    }
                    else if (type == typeof(UnitIcon))
                    {
                        (obj as UnitIcon).setImage(Sprites[codename]);
                    }
                    else if (type == typeof(EquipmentIcon))
                    {
                        (obj as EquipmentIcon).SetImage(Sprites[codename]);
                    }
                    else
                    {
                        // 타입을 찾을 수 없음
                        Utils.SendErrorToServer("ItemHelper.SetImage cannot find type.");
                    }
                }
            }
        }
    }


}
