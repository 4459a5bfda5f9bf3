// Stand-in for the Unity player loop and its services (UnityEngine): the frame, time, input, screen, camera,
// logging, saves, resources, layers and scene loading. Engine is the host's side: the start program and the
// tests build scenes, step frames and feed input through it; the game's scripts never call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static AsyncOperation pendingOperation;
        static GameObject dragTarget;

        public static bool MakingPrefabs;
        public static bool QuitRequested;
        public static int frameCount;
        public static string ActiveScene;
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static List<Exception> Errors = new List<Exception>();
        public static event Action Resetting;

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterPrefab(string resourcesPath, GameObject prefab) { prefabs[resourcesPath] = prefab; }

        // Loads a scene at once (the host's first scene).
        public static void LoadScene(string name)
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.transform.root.gameObject.keepOnLoad).ToList())
            {
                DestroyNow(g);
            }
            ActiveScene = name;
            scenes[name]();
        }

        internal static void RequestScene(string name, AsyncOperation op)
        {
            pendingScene = name;
            pendingOperation = op;
        }

        // The mouse as the host holds it: its screen position and whether the left button is down.
        public static void SetMouse(Vector3 screenPosition, bool held)
        {
            Input.position = screenPosition;
            Input.held = held;
        }

        public static void PressKey(KeyCode key) { Input.keys.Add(key); }

        // The app goes to the background (true) or comes back (false).
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (Object.Alive(b) && b.isActiveAndEnabled) Invoke(b, "OnApplicationPause", paused);
            }
        }

        public static void Step(float dt)
        {
            frameCount++;
            Time.deltaTime = dt;
            Time.now += dt;
            Input.down = Input.held && !Input.wasHeld;
            Input.up = !Input.held && Input.wasHeld;
            Input.wasHeld = Input.held;
            MouseDrag();

            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && Object.Alive(b) && b.isActiveAndEnabled)
                {
                    b.started = true;
                    object r = Invoke(b, "Start", null);
                    if (r is IEnumerator e) b.StartCoroutine(e);
                }
            }
            // Each frame calls only Start and Update on scripts. Unity also calls FixedUpdate and
            // LateUpdate, and no script gets those here.
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && Object.Alive(b) && b.isActiveAndEnabled) Invoke(b, "Update", null);
            }
            // Destroys wait for the end of the Update loop, so physics no longer sees what Update destroyed.
            DestroyDue();
            // Physics steps once a frame, after Update, with the frame's own dt. Unity steps 2D
            // physics on its fixed timestep, before Update, zero or more times a frame.
            Physics2D.Step(dt);
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && frameCount >= co.resumeFrame && Time.now + 1e-5 >= co.waitUntil) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
            DestroyDue();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
                if (pendingOperation != null) pendingOperation.isDone = true;
            }
            Input.keys.Clear();
        }

        static void DestroyDue()
        {
            foreach (var d in destroyQueue.Where(d => d.Value <= Time.now + 1e-5).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.Key);
            }
        }

        /// <summary>
        /// Only OnMouseDrag is sent, to the object whose 2D collider was under the mouse when the
        /// left button went down. Unity also sends OnMouseDown, OnMouseUp, OnMouseEnter and the
        /// rest, and 3D colliders take part too.
        /// </summary>
        static void MouseDrag()
        {
            if (Input.down)
            {
                Camera cam = Camera.main;
                RaycastHit2D hit = cam == null ? default(RaycastHit2D) : Physics2D.Raycast(cam.ScreenToWorldPoint(Input.position), Vector2.zero);
                dragTarget = hit.collider != null ? hit.collider.gameObject : null;
            }
            else if (Input.held && Object.Alive(dragTarget) && dragTarget.activeInHierarchy)
            {
                dragTarget.SendMessage("OnMouseDrag");
            }
        }

        public static void Reset()
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            Resetting?.Invoke();
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            prefabs.Clear();
            pendingScene = null;
            ActiveScene = null;
            dragTarget = null;
            MakingPrefabs = QuitRequested = false;
            frameCount = 0;
            Time.now = 0;
            Time.deltaTime = 0;
            Input.held = Input.wasHeld = Input.down = Input.up = false;
            Input.position = Vector3.zero;
            Input.keys.Clear();
            Screen.width = 750;
            Screen.height = 1334;
            PlayerPrefs.values = null;
            Resources.cache.Clear();
            LayerMask.layers = null;
            Errors.Clear();
        }

        internal static void Advance(Coroutine co)
        {
            if (!Object.Alive(co.owner) || !co.owner.gameObject.activeInHierarchy)
            {
                co.done = true;
                return;
            }
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                Report(e);
                return;
            }
            co.resumeFrame = frameCount + 1;
            // Only WaitForSeconds delays beyond the next frame. Any other yielded value, a nested
            // IEnumerator or a Coroutine included, resumes on the next frame, whereas Unity waits
            // for those to finish.
            co.waitUntil = co.routine.Current is WaitForSeconds w ? Time.now + w.seconds : 0;
        }

        // Calls a message (a method found by name, private ones too) on a component; exceptions are logged as Unity does.
        internal static object Invoke(Component c, string name, object arg)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                }
                methods[(type, name)] = m;
            }
            if (m == null) return null;
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        internal static void Awaken(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            if (c is MonoBehaviour b) behaviours.Add(b);
            Invoke(c, "Awake", null);
            if (c is Behaviour be && be.enabled && !c.destroyed) Invoke(c, "OnEnable", null);
        }

        // Awake and OnEnable for an object that is new to the active scene.
        internal static void Activate(GameObject go)
        {
            if (!go.inScene || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) Awaken(c);
            foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!go.inScene || was == now) return;
            foreach (GameObject g in Tree(go).Where(g => g == go || g.activeSelf).ToList())
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (!now && c.awoken && c is Behaviour b && b.enabled) Invoke(c, "OnDisable", null);
                    else if (now && !c.awoken) Awaken(c);
                    else if (now && c is Behaviour b2 && b2.enabled) Invoke(c, "OnEnable", null);
                }
            }
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                foreach (GameObject g in Tree(child.gameObject)) yield return g;
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
        }

        static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is Component c && !(c is Transform))
            {
                if (c.awoken && c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Invoke(c, "OnDisable", null);
                if (c.awoken) Invoke(c, "OnDestroy", null);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            if (go.activeInHierarchy) go.SetActive(false);
            List<GameObject> tree = Tree(go).ToList();
            foreach (GameObject g in tree)
            {
                foreach (Component comp in g.components.ToArray())
                {
                    if (comp.awoken && !comp.destroyed) Invoke(comp, "OnDestroy", null);
                }
            }
            go.transform.parentValue?.children.Remove(go.transform);
            go.transform.parentValue = null;
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component comp in g.components) comp.destroyed = true;
                objects.Remove(g);
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        static bool Serialized(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serialized(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object r) ? r : o;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // An instance of a [Serializable] class falls through to here, so the copy shares it
            // with the original. Unity's Instantiate gives the copy its own instance.
            return v;
        }

        // Copies what Unity would serialize: public and [SerializeField] fields of the scripts, all fields of the engine's own components.
        internal static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).enabledValue = sb.enabledValue;
            for (Type t = src.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Namespace == "UnityEngine";
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((engineType || f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serialized(f.FieldType))
                    {
                        f.SetValue(dst, CopyValue(f.GetValue(src), map));
                    }
                }
                if (t == typeof(MonoBehaviour)) break;
            }
        }
    }

    public static class Time
    {
        internal static double now;
        public static float deltaTime { get; internal set; }
        public static float time => (float)now;
    }

    /// <summary>
    /// Holds only Escape, while Unity's KeyCode names every key.
    /// </summary>
    public enum KeyCode { Escape }

    public static class Input
    {
        internal static Vector3 position;
        internal static bool held, wasHeld, down, up;
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static bool multiTouchEnabled { get; set; }
        public static Vector3 mousePosition => position;
        /// <summary>
        /// Only button 0 (left) ever reports here. In Unity, 1 and 2 report the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 750 by 1334 unless the host sets them. In Unity these have no setter and report
        /// the real window or display size.
        /// </summary>
        public static int width { get; set; } = 750;
        public static int height { get; set; } = 1334;
    }

    /// <summary>
    /// Holds only these members, while Unity's SystemLanguage names many more languages.
    /// </summary>
    public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, Estonian, French, German, Unknown }

    public static class Application
    {
        /// <summary>
        /// Nothing reads it here, so frames come only as the host calls Engine.Step. In Unity it
        /// sets the frame rate the player aims for.
        /// </summary>
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Only raises a flag for the host to read. Unity's Quit closes the player and is ignored
        /// in the Editor.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                switch (c.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "zh": return c.Name.Contains("Hant") || c.Name.EndsWith("TW") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    case "et": return SystemLanguage.Estonian;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    default: return SystemLanguage.Unknown;
                }
            }
        }
    }

    // An orthographic camera looking down +z, with no rotation.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (s.x / Screen.width * 2 - 1) * HalfWidth, p.y + (s.y / Screen.height * 2 - 1) * orthographicSize, p.z + s.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3(((w.x - p.x) / HalfWidth + 1) / 2 * Screen.width, ((w.y - p.y) / orthographicSize + 1) / 2 * Screen.height, w.z - p.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Draws nothing, while Unity's draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Gizmos
    {
        /// <summary>
        /// Gizmos draw nothing here, while Unity shows them in the Scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    // Saves kept in a file (Engine's PlayerPrefs.File), written at every change, so a relaunch keeps them.
    public static class PlayerPrefs
    {
        public static string File = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RopeRescue", "prefs.txt");
        internal static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (System.IO.File.Exists(File))
                {
                    foreach (string line in System.IO.File.ReadAllLines(File))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(File)));
            System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }

        public static void SetFloat(string key, float value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }

        public static void DeleteAll()
        {
            values = new Dictionary<string, string>();
            if (System.IO.File.Exists(File)) System.IO.File.Delete(File);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    // Loads what the game ships in src/Resources (text and placeholder art) and the prefabs the host registered.
    public static class Resources
    {
        internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".txt", ".json", ".xml", ".csv", ".bytes" };

        public static T Load<T>(string path) where T : Object
        {
            if (Engine.prefabs.TryGetValue(path, out GameObject prefab))
            {
                return typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object) ? (T)(Object)prefab : (T)(object)prefab.GetComponent(typeof(T));
            }
            string key = typeof(T).Name + ":" + path;
            if (cache.TryGetValue(key, out Object found)) return (T)found;
            string dir = Path.GetDirectoryName(Path.Combine(Engine.ResourcesPath, path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            bool text = textExtensions.Contains(Path.GetExtension(file));
            Object asset = null;
            // A Sprite comes out empty and a Texture2D is 1x1, whatever the image file holds.
            // Unity loads the image's real pixels and size.
            if (typeof(T) == typeof(TextAsset) && text) asset = new TextAsset { text = System.IO.File.ReadAllText(file) };
            else if (typeof(T) == typeof(Sprite) && !text) asset = new Sprite();
            else if (typeof(T) == typeof(Texture2D) && !text) asset = new Texture2D(1, 1);
            if (asset == null) return null;
            asset.name = Path.GetFileNameWithoutExtension(file);
            cache[key] = asset;
            return (T)asset;
        }
    }

    // Layer names are project settings, shipped as src/Resources/LayerSettings.txt ("number name" a line).
    public static class LayerMask
    {
        internal static Dictionary<string, int> layers;

        public static int NameToLayer(string layerName)
        {
            if (layers == null)
            {
                layers = new Dictionary<string, int>();
                foreach (string line in Resources.Load<TextAsset>("LayerSettings").text.Split('\n'))
                {
                    string[] parts = line.Trim().Split(' ');
                    if (parts.Length == 2) layers[parts[1]] = int.Parse(parts[0]);
                }
            }
            return layers.TryGetValue(layerName, out int layer) ? layer : -1;
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The current scene's objects are destroyed and the named scene is built at the end of this frame.
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName, null); }

        /// <summary>
        /// The scene is built at the end of the frame, as with LoadScene, and only then does isDone
        /// turn true. Unity loads the scene in the background and also reports progress.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.RequestScene(sceneName, op);
            return op;
        }
    }
}
