// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): only the members that the app's
// scripts call, and a minimal player loop that a host drives (PlayerLoop, SceneManager.scenes). It renders
// nothing: what a user would see is printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using StbImageSharp;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public override string ToString() => name;

        /// <summary>
        /// This stub searches every loaded object, including inactive ones and disabled components;
        /// Unity's FindObjectOfType skips inactive objects.
        /// </summary>
        public static Object FindObjectOfType(Type type) =>
            GameObject.live.SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);

        /// <summary>
        /// Only this object is marked as kept, so Swap still unloads its children; Unity keeps the
        /// whole hierarchy under the root it is given.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) =>
            ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
    }

    public sealed class GameObject : Object
    {
        /// The objects of the loaded scenes, for the host to look into.
        public static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, destroyed;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, while Unity gives a plain Transform to
            // objects created this way.
            transform = AddComponent<RectTransform>();
            live.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes: no OnEnable or OnDisable is sent, unlike in Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            if (component is MonoBehaviour script) PlayerLoop.Created(script);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            (includeInactive || activeInHierarchy ? components.OfType<T>() : Enumerable.Empty<T>())
            .Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => PlayerLoop.Step(this, routine);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 position;
        public Quaternion rotation;

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public enum RenderMode { ScreenSpaceOverlay, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
    }

    public class Renderer : Behaviour { }

    public class Collider : Behaviour { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public override string ToString() => $"({x}, {y})";
    }

    public struct Vector3 { public float x, y, z; }

    public struct Quaternion { public float x, y, z, w; }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color clear => new Color(0, 0, 0, 0);
        public static Color white => new Color(1, 1, 1, 1);
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
        public override string ToString() => $"({x}, {y}, {width}x{height})";
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        /// <summary>
        /// This stub ignores the pivot, while Unity stores it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
        public override string ToString() => $"sprite {rect.width}x{rect.height}";
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public override string ToString() => $"texture {width}x{height}";
    }

    public enum TextureFormat { ARGB32 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        /// Decodes a PNG or JPEG picture into the texture, which takes its size; false when the bytes are none.
        public bool LoadImage(byte[] data)
        {
            try
            {
                // Only the decoded size is kept, with no pixels, unlike Unity, which loads the
                // picture into the texture.
                ImageResult image = ImageResult.FromMemory(data);
                width = image.Width;
                height = image.Height;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    /// The phone's one camera; its frame is the picture that the host holds before it.
    public class WebCamTexture : Texture
    {
        /// The image file before the camera; none shows black.
        public static string picture;
        bool playing;

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
        {
            name = deviceName;
            width = requestedWidth;
            height = requestedHeight;
        }

        public static WebCamDevice[] devices => new[] { new WebCamDevice { name = "Camera" } };

        public void Play() { playing = true; Console.WriteLine("[Camera] on"); }

        public void Stop() { playing = false; Console.WriteLine("[Camera] off"); }

        public Color32[] GetPixels32()
        {
            // The picture file is read again on each call, and the texture takes on its size; a
            // stopped camera or a missing picture gives all-zero pixels at the requested size.
            if (!playing || picture == null) return new Color32[width * height];
            ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(picture), ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            var pixels = new Color32[width * height];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = new Color32(image.Data[4 * i], image.Data[4 * i + 1], image.Data[4 * i + 2], image.Data[4 * i + 3]);
            return pixels;
        }
    }

    /// Fetches an http(s) or file:// address when it is made, so it is done by the time a coroutine yields it.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly byte[] bytes;

        public WWW(string url)
        {
            try
            {
                // The download finishes in the constructor and blocks the caller, while Unity's
                // WWW loads in the background and sets isDone later.
                bytes = url.StartsWith("file://") ? File.ReadAllBytes(url.Substring("file://".Length)) : client.GetByteArrayAsync(url).Result;
            }
            catch (Exception e)
            {
                error = (e.InnerException ?? e).Message;
            }
        }

        public bool isDone => true;
        public string error { get; }

        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(8, 8);
                if (bytes != null) texture.LoadImage(bytes);
                return texture;
            }
        }
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "persistentData");
        public static string version = "1.0";

        public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);

        public static void LoadLevel(int index) => SceneManager.LoadScene(index);
    }

    public enum ScreenOrientation { Portrait, Landscape }

    public static class Screen
    {
        static ScreenOrientation current;
        public static int width = 1080, height = 1920;

        public static ScreenOrientation orientation
        {
            get => current;
            set { current = value; Console.WriteLine("[Screen] " + value); }
        }
    }

    public enum KeyCode { Escape, Home }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("[Error] " + message);
    }

    public static class GUILayout
    {
        public static void Label(string text) => Console.WriteLine("[GUI] " + text);
    }

    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public delegate void AndroidJavaRunnable();

    /// A Java object of the phone: each call is printed with its arguments; a runnable handed over is run.
    public class AndroidJavaObject : IDisposable
    {
        readonly string javaName;

        public AndroidJavaObject(string className, params object[] args) => javaName = className;

        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine($"[Java] {javaName}.{methodName}({string.Join(", ", args)})");
            foreach (AndroidJavaRunnable runnable in args.OfType<AndroidJavaRunnable>()) runnable();
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return Result<T>($"{javaName}.{methodName}()");
        }

        public T GetStatic<T>(string fieldName) => Result<T>(javaName + "." + fieldName);

        /// <summary>
        /// A result that is not a Java object comes back as its type's default, such as 0 for an
        /// int, while Unity returns the real Java value.
        /// </summary>
        static T Result<T>(string javaName) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(javaName) : default;

        public override string ToString() => javaName;

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// The host's side of the engine: one frame at a time, in game time.
    public static class PlayerLoop
    {
        /// <summary>
        /// Each frame lasts exactly 1/64 of a second of game time, while Unity's deltaTime changes
        /// with the real frame length.
        /// </summary>
        public const float FrameTime = 1f / 64;
        static readonly List<MonoBehaviour> waking = new List<MonoBehaviour>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float resume)> waiting = new List<(MonoBehaviour, IEnumerator, float)>();
        internal static bool loading;

        /// Awake when created; while a scene is built, once all of it stands.
        internal static void Created(MonoBehaviour script)
        {
            // Awake is sent even to scripts on inactive objects, which Unity does not wake until
            // their object is activated.
            waking.Add(script);
            if (!loading) Wake();
        }

        internal static void Wake()
        {
            MonoBehaviour[] scripts = waking.ToArray();
            waking.Clear();
            foreach (MonoBehaviour script in scripts) Send(script, "Awake");
        }

        /// The key is down in the next frame alone.
        public static void Press(KeyCode key) => Input.down.Add(key);

        /// Start before the first Update, Update, the coroutines; a scene asked for is loaded at the frame's end.
        public static void Frame()
        {
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            StartNew();
            foreach (MonoBehaviour script in Scripts().ToList())
                if (!script.gameObject.destroyed) Send(script, "Update");
            foreach (var wait in waiting.ToList())
            {
                // Coroutines stop only when their object is destroyed; Unity also stops them when
                // the object is deactivated.
                if (wait.owner.gameObject.destroyed) waiting.Remove(wait);
                else if (Time.time >= wait.resume) { waiting.Remove(wait); Step(wait.owner, wait.routine); }
            }
            Input.down.Clear();
            if (SceneManager.Swap()) StartNew();
        }

        static IEnumerable<MonoBehaviour> Scripts() =>
            GameObject.live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(s => s.enabled);

        static void StartNew()
        {
            foreach (MonoBehaviour script in Scripts().Where(s => !s.started).ToList())
            {
                script.started = true;
                Send(script, "Start");
            }
        }

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                // Anything yielded other than WaitForSeconds waits one frame, while Unity runs a
                // yielded IEnumerator to its end as a nested coroutine first.
                if (routine.MoveNext()) waiting.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        static void Send(MonoBehaviour script, string message)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes);
            if (method != null) Send(script, method);
        }

        /// Calls a script's method as the engine does: an exception is printed, and the game goes on.
        public static void Send(object target, MethodInfo method, params object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        public static void Report(Exception e) => Console.WriteLine($"[Exception] {e.GetType().Name}: {e.Message}");
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// The builders of the scenes by build index, registered by the host.
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static int? pending;

        public static int current { get; private set; } = -1;

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        /// Unloads all but the kept objects and builds the scene asked for, if any; true when one was loaded.
        internal static bool Swap()
        {
            if (!(pending is int index)) return false;
            pending = null;
            if (!scenes.TryGetValue(index, out Action build))
            {
                Debug.LogError($"Scene with build index {index} couldn't be loaded");
                return false;
            }
            // Unloaded objects get no OnDestroy message, unlike in Unity.
            foreach (GameObject gameObject in GameObject.live.Where(g => !g.kept).ToList())
            {
                gameObject.destroyed = true;
                GameObject.live.Remove(gameObject);
            }
            current = index;
            Console.WriteLine("[Scene] " + index);
            PlayerLoop.loading = true;
            build();
            PlayerLoop.loading = false;
            PlayerLoop.Wake();
            return true;
        }
    }
}
