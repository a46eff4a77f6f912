// The host's command loop: what a player does to the running game (tap, type, press a key, wait)
// and what the renderer would show, one line an active object.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Holds no state of its own. Each command reads or changes Engine's scene, and those that act
    /// on the game then advance it so the next show sees the outcome: one Engine.Step for most
    /// commands, Engine.Run for wait.
    /// </summary>
    public class GameHost
    {
        // Loads the first scene and runs its first frame.
        public void Start()
        {
            Engine.Reset();
            Engine.SceneBuilder = Scenes.Build;
            Prefabs.PrefabBuilder = PrefabTable.Build;
            Engine.LoadSceneNow("Login");
            Engine.Step();
        }

        public void Execute(string line)
        {
            // Splits at the first space only, so everything after the verb, spaces included,
            // reaches the handler as one trimmed argument. For example, "type Name Hello world"
            // gives the verb "type" and the argument "Name Hello world". An empty line, or one
            // starting with a space, leaves the verb empty and ends in the unknown-command
            // message.
            string[] words = line.Split(new[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "show":
                    // show only prints and never steps, so repeating it describes the same frame.
                    Console.Write(Show(rest));
                    break;
                case "click":
                    Click(rest);
                    break;
                case "send":
                    Send(rest);
                    break;
                case "type":
                    Type(rest);
                    break;
                case "key":
                    // Key names match KeyCode case-insensitively, so "escape" and "Escape" are the
                    // same key. A name that is no KeyCode makes Enum.Parse throw out of Execute.
                    Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                    Engine.Step();
                    break;
                case "wait":
                    // Seconds are parsed with the invariant culture, so "wait 1.5" means one and a
                    // half seconds on any machine. Text that is not a number makes float.Parse
                    // throw.
                    Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "scene":
                    Engine.LoadSceneNow(rest);
                    Engine.Step();
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0] + " (show, click, send, type, key, wait, scene)");
                    break;
            }
        }

        // A path from a root ("UI Root/LoginPanel"), or a bare name or the end of a path found
        // among active objects; "Unit(Clone)[2]" is the third of them in hierarchy order.
        public GameObject Find(string path)
        {
            // Surrounding quotes and slashes are stripped first, so a quoted path or one with a
            // trailing slash is searched without them.
            path = path.Trim('"', '/');
            int index = 0;
            int open = path.LastIndexOf('[');
            // An index suffix counts only when '[' is not the first character and the brackets
            // hold an integer. For "Unit(Clone)[2]", '[' is at 11 and the substring from 12 of
            // length 14-11-2 = 1 is "2", leaving the path "Unit(Clone)" and index 2. If parsing
            // fails, TryParse sets index to 0 and the brackets stay part of the name.
            if (path.EndsWith("]") && open > 0 && int.TryParse(path.Substring(open + 1, path.Length - open - 2), out index))
                path = path.Substring(0, open);
            foreach (GameObject root in Engine.Roots())
            {
                // With an index the root pass is skipped, because it does not count matches; only
                // the second pass handles indexed names.
                if (index > 0) break;
                if (root.name == path) return root;
                // A path starting with a root's name is looked up below that root with
                // Transform.Find, which also finds inactive children. So this pass, unlike the
                // next, can return a hidden object.
                if (path.StartsWith(root.name + "/"))
                {
                    Transform t = root.transform.Find(path.Substring(root.name.Length + 1));
                    if (t != null) return t.gameObject;
                }
            }
            foreach (GameObject go in Engine.AllSceneObjects())
                if (go.activeInHierarchy && (go.name == path || PathOf(go).EndsWith("/" + path)) && index-- == 0) return go;
            // Null when nothing matches, or when the index is past the last match.
            return null;
        }

        GameObject FindActive(string path)
        {
            GameObject go = Find(path);
            // Find's root pass can return an inactive object, so the active check is repeated
            // here. On failure the message is printed here and callers just return without
            // stepping.
            if (go == null || !go.activeInHierarchy)
            {
                Console.WriteLine("nothing active at " + path);
                return null;
            }
            return go;
        }

        /// <summary>
        /// Prepends each parent's name while walking up, so Button under LoginPanel under UI Root
        /// becomes "UI Root/LoginPanel/Button". Find matches path suffixes against this form.
        /// </summary>
        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            return path;
        }

        // A tap: the listener's onClick, the button's onClick, then OnClick on the object's scripts.
        public void Click(string path)
        {
            GameObject go = FindActive(path);
            if (go == null) return;
            UIButton button = go.GetComponent<UIButton>();
            // A disabled button blocks the whole tap: no listener, no onClick, no OnClick message
            // and no Step.
            if (button != null && !button.isEnabled)
            {
                Console.WriteLine(path + " is disabled");
                return;
            }
            UIEventListener listener = go.GetComponent<UIEventListener>();
            if (listener != null && listener.onClick != null) listener.onClick(go);
            if (button != null) EventDelegate.Execute(button.onClick);
            // DontRequireReceiver lets an object with no OnClick method be tapped without a Unity
            // error.
            go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            Engine.Step();
        }

        // "send <path> <Method> [arg]": a button wired to a method in a prefab.
        void Send(string rest)
        {
            // At most three parts, so the argument may hold spaces while the path may not: "send
            // Panel Show a b" passes "a b".
            string[] words = rest.Split(new[] { ' ' }, 3);
            if (words.Length < 2)
            {
                Console.WriteLine("send <path> <Method> [arg]");
                return;
            }
            GameObject go = FindActive(words[0]);
            if (go == null) return;
            // Default SendMessage options require a receiver, so a method no script on the object
            // has makes Unity log an error. The argument, or null when omitted, is passed to the
            // method.
            go.SendMessage(words[1], words.Length > 2 ? words[2] : null);
            Engine.Step();
        }

        // "type <path> <text>": the text into the input, then submit.
        void Type(string rest)
        {
            // The path ends at the first space and the rest is the text. With no text, the input
            // is set to "" and still submitted.
            string[] words = rest.Split(new[] { ' ' }, 2);
            GameObject go = FindActive(words[0]);
            if (go == null) return;
            UIInput input = go.GetComponent<UIInput>();
            if (input == null)
            {
                Console.WriteLine(words[0] + " takes no text");
                return;
            }
            // The value is set before Submit so the submit handlers read the typed text.
            input.value = words.Length > 1 ? words[1] : "";
            input.Submit();
            Engine.Step();
        }

        // The renderer's stand-in: each active object below the path, with what it shows.
        public string Show(string path)
        {
            StringBuilder sb = new StringBuilder();
            if (path.Length == 0)
            {
                foreach (GameObject root in Engine.Roots()) Describe(root, 0, sb);
            }
            else
            {
                GameObject go = Find(path);
                // Separates a path that matches nothing from one that matches an inactive object;
                // the latter is printed by full path with "(hidden)" and no children.
                if (go == null) sb.AppendLine("nothing at " + path);
                else if (!go.activeInHierarchy) sb.AppendLine(PathOf(go) + " (hidden)");
                else Describe(go, 0, sb);
            }
            return sb.ToString();
        }

        /// <summary>
        /// One line per active object, indented two spaces per depth and followed by its children
        /// in transform order. An inactive object ends its whole branch, since its children cannot
        /// be active in the hierarchy either.
        /// </summary>
        static void Describe(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(go.name);
            UIRect rect = go.GetComponent<UIRect>();
            // An object with alpha below 0.01 is still listed, only marked transparent.
            if (rect != null && rect.alpha < 0.01f) sb.Append(" (transparent)");
            UILabel label = go.GetComponent<UILabel>();
            // The label color is appended, in Color's own format, only when it is not exactly
            // white.
            if (label != null) sb.Append(" \"").Append(label.text).Append('"').Append(label.color != Color.white ? " " + label.color : "");
            UISprite sprite = go.GetComponent<UISprite>();
            if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append(" sprite=").Append(sprite.spriteName);
            UI2DSprite sprite2D = go.GetComponent<UI2DSprite>();
            if (sprite2D != null && sprite2D.sprite2D != null) sb.Append(" sprite=").Append(sprite2D.sprite2D.name);
            UIButton button = go.GetComponent<UIButton>();
            if (button != null) sb.Append(button.isEnabled ? " [button]" : " [button disabled]");
            UIInput input = go.GetComponent<UIInput>();
            if (input != null) sb.Append(" [input \"").Append(input.value).Append("\"]");
            UIProgressBar bar = go.GetComponent<UIProgressBar>();
            // Two decimals with a dot, so a value of 0.5 prints as "0.50".
            if (bar != null) sb.Append(" value=").Append(bar.value.ToString("0.00", CultureInfo.InvariantCulture));
            AudioSource audio = go.GetComponent<AudioSource>();
            if (audio != null && audio.isPlaying) sb.Append(" playing=").Append(audio.clip.name);
            sb.AppendLine();
            foreach (Transform child in go.transform) Describe(child.gameObject, depth + 1, sb);
        }
    }
}
