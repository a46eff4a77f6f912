using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses objects made from a prefab: Spawn gives a recycled copy when there is one, else a new
/// one; Recycle puts a spawned object away, inactive, for the next Spawn of its prefab.
/// </summary>
public class MyObjectPool
{
    public static readonly MyObjectPool instance = new MyObjectPool();

    private Dictionary<GameObject, Stack<GameObject>> Recycled = new Dictionary<GameObject, Stack<GameObject>>();
    private Dictionary<GameObject, GameObject> PrefabOf = new Dictionary<GameObject, GameObject>();

    public GameObject Spawn(GameObject prefab, Transform parent)
    {
        return Spawn(prefab, parent, Vector3.zero);
    }

    /// <summary>
    /// The copy comes active, under parent at the local position, at scale one.
    /// </summary>
    public GameObject Spawn(GameObject prefab, Transform parent, Vector3 position)
    {
        GameObject obj = null;
        Stack<GameObject> recycled;
        // A recycled copy destroyed since (with the scene it was in) is passed over.
        if (Recycled.TryGetValue(prefab, out recycled))
        {
            while (obj == null && recycled.Count > 0)
                obj = recycled.Pop();
        }
        if (obj == null)
        {
            obj = (GameObject)Object.Instantiate(prefab);
            PrefabOf[obj] = prefab;
        }
        obj.transform.parent = parent;
        obj.transform.localPosition = position;
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// An object the pool did not make is destroyed instead.
    /// </summary>
    public void Recycle(GameObject obj)
    {
        GameObject prefab;
        if (!PrefabOf.TryGetValue(obj, out prefab))
        {
            Object.Destroy(obj);
            return;
        }
        obj.SetActive(false);
        if (!Recycled.ContainsKey(prefab))
            Recycled[prefab] = new Stack<GameObject>();
        Recycled[prefab].Push(obj);
    }
}
