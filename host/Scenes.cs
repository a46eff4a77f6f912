// The scene table: the root objects and components each scene holds, standing for the scenes the
// editor would hold. Fields that the scene data would fill are filled by the engine stand-in with
// child objects named after them; buttons wired in the inspector are wired here.
using System;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        public static void Build(string name)
        {
            switch (name)
            {
                case "Login":
                    Login();
                    break;
                case "Main":
                    MainScene();
                    break;
                case "CutSceneTest":
                    CutSceneTest();
                    break;
                case "Restart":
                    Restart();
                    break;
                case "Battle":
                    BattleScene();
                    break;
                case "BattleTest":
                    BattleTest();
                    break;
                default:
                    Debug.LogError("No scene " + name);
                    break;
            }
        }

        // An inactive root carrying the components, filled; Activate wakes it when it is built.
        static GameObject Root(string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            foreach (Type type in components) Prefabs.AddFilled(go, type);
            return go;
        }

        internal static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            Transform found = parent.transform.Find(name);
            GameObject go = found != null ? found.gameObject : new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            foreach (Type type in components) Prefabs.AddFilled(go, type);
            return go;
        }

        // A button whose onClick calls the method on the script, with its argument, as wired in the
        // inspector; Instantiate points a copy's delegate at the copy.
        internal static GameObject Wire(GameObject button, MonoBehaviour target, string method, object argument = null)
        {
            UIButton b = button.GetComponent<UIButton>() ?? (UIButton)Prefabs.AddFilled(button, typeof(UIButton));
            EventDelegate call = new EventDelegate(target, method);
            if (argument != null) call.parameters[0].value = argument;
            b.onClick.Add(call);
            return button;
        }

        // The game's persistent objects, made by the first scene and kept across loads.
        static void Persistent()
        {
            if (GameManager.instance == null)
            {
                GameObject gm = Root("GameManager", typeof(GameManager), typeof(SceneController), typeof(SoundManager));
                Child(gm, "LoadingPanel", typeof(LoadingPanel));
                Child(gm, "MessageBoxPanel", typeof(MessageBoxPanel));
                gm.SetActive(true);
            }
            if (ConfigGame.instance == null)
                Root("ConfigGame", typeof(ConfigGame), typeof(MyAppsFlyer)).SetActive(true);
        }

        static void Login()
        {
            Persistent();
            GameObject ui = Root("UI Root", typeof(UIRoot));
            GameObject size = Child(ui, "SizeReference");
            size.tag = "SizeReference";
            Child(size, "Screen");
            GameObject panel = Child(ui, "LoginPanel", typeof(UIPanel));
            LoginPanel login = (LoginPanel)Prefabs.AddFilled(panel, typeof(LoginPanel));
            Wire(login.FacebookLoginButton, login, "FacebookLogin");
            Wire(login.GuestLoginButton, login, "GuestLogin");
            login.Input.transform.SetParent(login.FormContainer.transform, false);
            Wire(Child(login.FormContainer, "SubmitButton"), login, "SubmitButton");
            Wire(Child(login.FormContainer, "ResetButton"), login, "ResetButton");
            Wire(Child(login.FormContainer, "BackButton"), login, "BackFromGuestLogin");
            ui.SetActive(true);
        }

        // The main pages' scene: the header and footer with the menu bar, the navigation bar, the
        // page animator, and the panels that stay in the scene; pages are loaded into the UI root.
        static void MainScene()
        {
            Persistent();
            GameObject ui = Root("UI Root", typeof(UIRoot));
            ((PageController)Prefabs.AddFilled(Child(ui, "PageController"), typeof(PageController))).AnimationTime = 0.3f;
            GameObject header = Child(ui, "HeaderFooterPanel", typeof(UIPanel));
            HeaderFooterPanel headerFooter = (HeaderFooterPanel)Prefabs.AddFilled(header, typeof(HeaderFooterPanel));
            MenuBarController menuBar = headerFooter.MenuBar;
            Prefabs.AddFilled(menuBar.gameObject, typeof(UIWidget));
            foreach (string page in new[] { "Home", "Unit", "Town", "Summon", "Friend", "Shop" })
                Child(Child(menuBar.Grid.gameObject, page, typeof(UISprite)), "Pointer");
            menuBar.UnitCursor.transform.SetParent(menuBar.Grid.transform.Find("Unit"), false);
            menuBar.TownCursor.transform.SetParent(menuBar.Grid.transform.Find("Town"), false);
            menuBar.FriendNotificationLabel.transform.SetParent(menuBar.Grid.transform.Find("Friend"), false);
            Navigation navigation = (Navigation)Prefabs.AddFilled(Child(ui, "Navigation", typeof(UIPanel)), typeof(Navigation));
            // The bar starts faded out; the pages that show it fade it in.
            ((UIWidget)Prefabs.AddFilled(navigation.Container, typeof(UIWidget))).alpha = 0f;
            Child(Child(navigation.Container, "BackButton"), "Label", typeof(UILabel));
            navigation.Label.transform.SetParent(navigation.Container.transform, false);
            Child(ui, "MenuPanel", typeof(UIPanel), typeof(MenuPanel));
            Child(ui, "GiftPanel", typeof(UIPanel), typeof(GiftPanel));
            PrefabTable.FriendScreen(ui);
            Child(ui, "ShopPanel", typeof(UIPanel), typeof(ShopPanel));
            PrefabTable.HomeScene(ui);
            PrefabTable.TownScene(ui, headerFooter);
            Root("ParticleCameraForword").SetActive(true);
            ui.SetActive(true);
        }

        // The cutscene test scene (HomePanel's debug button): the cutscene whose id is typed in
        // plays, story or event.
        static void CutSceneTest()
        {
            Persistent();
            GameObject ui = Root("UI Root", typeof(UIRoot));
            CutSceneTestPanel test = (CutSceneTestPanel)Prefabs.AddFilled(Child(ui, "CutSceneTestPanel", typeof(UIPanel)), typeof(CutSceneTestPanel));
            Wire(Child(test.gameObject, "PlayButton"), test, "Play");
            Wire(Child(test.gameObject, "PlayEventButton"), test, "PlayEvent");
            Root("ParticleCameraForword").SetActive(true);
            ui.SetActive(true);
        }

        // The application starts over: every object goes, kept ones too, and Login loads.
        static void Restart()
        {
            foreach (GameObject root in Engine.Roots()) UnityEngine.Object.DestroyImmediate(root);
            Engine.LoadSceneNow("Login");
        }
    }
}
