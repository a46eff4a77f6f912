// The prefab table: what the editor's prefabs hold beyond the fields the engine stand-in fills —
// the panel on each page's root, and the children and components the scripts find by name or
// index. Keyed by the Resources path the game loads.
using System;
using UnityEngine;

namespace Host
{
    public static partial class PrefabTable
    {
        public static void Build(string path, GameObject prefab)
        {
            if (prefab.GetComponent<UIRect>() == null) Prefabs.AddFilled(prefab, typeof(UIPanel));
            switch (path)
            {
                case "Main/HomePanel":
                    HomePanel(prefab.GetComponent<HomePanel>());
                    break;
                case "Battle/DamageLabel":
                case "Battle/LoseAnimation":
                    Battle(path, prefab);
                    break;
            }
        }

        static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            return Scenes.Child(parent, name, components);
        }

        static void Add(Component target, params Type[] components)
        {
            foreach (Type type in components) Prefabs.AddFilled(target.gameObject, type);
        }

        static void HomePanel(HomePanel home)
        {
            Add(home.GameCenterButton, typeof(UISprite));
            Add(home.Container.transform, typeof(UIWidget));
            Child(home.DimentionGateNotification, "Label", typeof(UILabel));
            Child(Child(home.GiftButton.gameObject, "Notification"), "Label", typeof(UILabel));
            Child(home.EventButton.gameObject, "Notification");
            Child(Child(home.EventButton.gameObject, "Description"), "Label", typeof(UILabel));
            home.UnitContainer = new GameObject[5];
            for (int i = 0; i < home.UnitContainer.Length; i++)
            {
                home.UnitContainer[i] = Child(home.Container, "Unit" + i, typeof(UI2DSprite), typeof(HomeUnitSprite), typeof(SpriteHelper));
                Child(home.UnitContainer[i], "Shadow", typeof(UISprite)).transform.SetAsFirstSibling();
            }
        }
    }
}
