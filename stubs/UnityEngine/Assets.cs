// Stand-in for the engine's assets and loading: Resources (placeholder prefabs, blank sprites,
// textures and clips named after their path, real text files from the game's Resources folder),
// asset bundles, WWW answered in process by the game-server stand-in, audio, renderers, colliders,
// particles, the Android device bridge (answering nulls and defaults) and the social platform.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect = new Rect(0, 0, 100, 100);
        public Texture2D texture;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture != null ? texture.name : "sprite", texture = texture, rect = rect }; }
    }

    public class Texture : Object
    {
        public int width = 100;
        public int height = 100;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class TextAsset : Object
    {
        public string text;
        public byte[] bytes { get { return Encoding.UTF8.GetBytes(text ?? ""); } }
    }

    public class Material : Object
    {
        public readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Color color = Color.white;
        public void SetFloat(string name, float value) { values[name] = value; }
        public void SetColor(string name, Color value) { values[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { values[name + ".offset"] = value; }
        public void SetTextureScale(string name, Vector2 value) { values[name + ".scale"] = value; }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public bool enabled = true;
        public int sortingOrder;
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
    }

    public class Camera : Behaviour
    {
        public static Camera main { get { GameObject go = GameObject.FindGameObjectWithTag("MainCamera"); return go != null ? go.GetComponent<Camera>() : null; } }
        public float orthographicSize = 1f;
        public Color backgroundColor = Color.black;
    }

    public class ParticleSystem : Component
    {
        public bool loop;
        bool playing;
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        bool playing;
        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            // Nothing is heard. Play only marks the source as playing when it has a clip, and
            // writes the clip name to the log.
            playing = clip != null;
            if (clip != null) Debug.Log("Audio " + gameObject.name + ": " + clip.name);
        }

        public void Stop() { playing = false; }

        public void Pause() { playing = false; }

        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }

        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            if (c != null) Debug.Log("Audio " + gameObject.name + ": " + c.name);
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset;
    }

    public static class Resources
    {
        // The game's Resources folder; text assets are read from it.
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly Dictionary<string, Object> blanks = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path) { return Load(path, typeof(GameObject)); }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object)) return Prefabs.Load(path);
            if (type == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".csv", ".txt", ".json", ".bytes", "" })
                {
                    string file = Path.Combine(Folder, path + ext);
                    if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
                }
                return null;
            }
            // Any other type gets a placeholder even when no asset exists at the path, where
            // Unity's Resources.Load returns null.
            return Blank(path, type);
        }

        // A blank placeholder asset named after its path, the same object for the same path.
        public static Object Blank(string path, Type type)
        {
            string key = type.Name + ":" + path;
            Object o;
            if (blanks.TryGetValue(key, out o)) return o;
            if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(100, 100);
            else o = (Object)Activator.CreateInstance(type);
            o.name = path;
            blanks[key] = o;
            return o;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest { asset = Load<T>(path), readyFrame = Engine.QueueLoad() }; }

        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path), readyFrame = Engine.QueueLoad() }; }

        /// <summary>
        /// This finishes at once, since readyFrame stays 0, and frees nothing, whereas Unity's call
        /// takes time and unloads assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset;
    }

    public class AssetBundle : Object
    {
        /// <summary>
        /// Any asset name gives a placeholder, where Unity returns null for a name the bundle does
        /// not hold.
        /// </summary>
        public T LoadAsset<T>(string assetName) where T : Object { return (T)Resources.Blank(name + "/" + assetName, typeof(T)); }

        /// <summary>
        /// This is done at once, since readyFrame stays 0, and does not wait for a later frame as
        /// in Unity.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync<T>(string assetName) where T : Object { return new AssetBundleRequest { asset = LoadAsset<T>(assetName) }; }

        /// <summary>
        /// This frees nothing, whatever the argument.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class WWWForm
    {
        public readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) { fields[fieldName] = value; }
        public void AddField(string fieldName, int value) { fields[fieldName] = value.ToString(); }
    }

    // A request answered in process by the game-server stand-in (no socket): done a frame later.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public readonly string url;
        readonly int readyFrame;
        public string text { get; private set; }
        public string error { get; private set; }

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            readyFrame = Time.frameCount + 1;
            string reply, err;
            Server.GameServer.Answer(url, form != null ? form.fields : null, out reply, out err);
            text = reply ?? "";
            error = err;
        }

        public bool isDone { get { return Time.frameCount >= readyFrame; } }

        public override bool keepWaiting { get { return !isDone; } }

        public float progress { get { return isDone ? 1f : 0f; } }

        public byte[] bytes { get { return Encoding.UTF8.GetBytes(text); } }

        public Texture2D texture { get { return (Texture2D)Resources.Blank(url, typeof(Texture2D)); } }

        public AssetBundle assetBundle { get { return (AssetBundle)Resources.Blank(url, typeof(AssetBundle)); } }

        public void Dispose() { }
    }

    // The Android device bridge: nothing runs behind it, so calls answer another bridge object
    // where one is asked for, and null or the default otherwise.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        static T Answer<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("") : default(T); }
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(); }
        public void Call(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(); }
        public void CallStatic(string methodName, params object[] args) { }
        public T GetStatic<T>(string fieldName) { return Answer<T>(); }
        public T Get<T>(string fieldName) { return Answer<T>(); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class Social
    {
        public static void ShowAchievementsUI() { Debug.Log("Social: achievements shown"); }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Social: " + achievementID + " " + progress);
            if (callback != null) callback(true);
        }
    }
}
