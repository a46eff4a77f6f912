// The battle's prefabs: the floating damage number and the defeat overlay.
using UnityEngine;

namespace Host
{
    public static partial class PrefabTable
    {
        static void Battle(string path, GameObject prefab)
        {
            if (path == "Battle/DamageLabel")
                Prefabs.AddFilled(prefab, typeof(UILabel));
            else
                Prefabs.AddFilled(prefab, typeof(UIWidget));
        }
    }
}
