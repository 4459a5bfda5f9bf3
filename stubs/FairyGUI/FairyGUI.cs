// Stand-in for FairyGUI (UI framework): a plain object tree read from a text view file; it draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine;

namespace FairyGUI
{
    public delegate void EventCallback0();
    public delegate void EventCallback1(EventContext context);
    public delegate void ListItemRenderer(int index, GObject item);

    public enum RelationType { Size }

    public class EventContext
    {
        public object data;
    }

    public class EventListener
    {
        EventCallback0 c0;
        EventCallback1 c1;

        public void Add(EventCallback0 callback)
        {
            c0 -= callback;
            c0 += callback;
        }

        public void Add(EventCallback1 callback)
        {
            c1 -= callback;
            c1 += callback;
        }

        /// <summary>Fires the event (the host clicks with this), with data as EventContext.data.</summary>
        public void Call(object data = null)
        {
            c1?.Invoke(new EventContext { data = data });
            c0?.Invoke();
        }
    }

    public class GTweener
    {
        readonly Tween tween;

        public GTweener(Tween t) => tween = t;

        public GTweener OnComplete(Action callback)
        {
            tween.OnComplete(callback.Invoke);
            return this;
        }
    }

    public class GObject
    {
        public string name, gameObjectName;
        public bool visible = true, grayed, touchable = true;
        public float alpha = 1;
        public Vector3 position;
        public Vector2 scale = Vector2.one;
        public GComponent parent;
        public GGroup group;
        // Display gear: shown only while this controller is on this page.
        public Controller gearController;
        public int gearPage;
        float w, h;
        List<GObject> sizeFollowers;

        public float width { get => w; set => SetSize(value, h); }
        public float height { get => h; set => SetSize(w, value); }

        /// <summary>Visible itself, in visible groups, on its display-gear page, and inside GRoot.</summary>
        public bool finalVisible => visible && (group == null || group.finalVisible)
            && (gearController == null || gearController.selectedIndex == gearPage)
            && (parent != null ? parent.finalVisible : this is GRoot);

        public bool finalTouchable => touchable && (parent == null || parent.finalTouchable);

        public void SetSize(float width, float height)
        {
            float dw = width - w, dh = height - h;
            w = width;
            h = height;
            if (sizeFollowers != null)
            {
                foreach (GObject f in sizeFollowers)
                {
                    f.SetSize(f.w + dw, f.h + dh);
                }
            }
        }

        /// <summary>
        /// The relation type is ignored in this stub: each follower only adds the target's width
        /// and height changes to its own size. FairyGUI's Size relation does the same.
        /// </summary>
        public void AddRelation(GObject target, RelationType type) => (target.sizeFollowers ??= new List<GObject>()).Add(this);
        public GTweener TweenFade(float endValue, float duration) => new GTweener(DOTween.To(() => alpha, v => alpha = v, endValue, duration));

        public GTweener TweenScale(Vector2 endValue, float duration)
        {
            Vector2 from = scale;
            float t = 0;
            return new GTweener(DOTween.To(() => t, v => { t = v; scale = Vector2.Lerp(from, endValue, v); }, 1f, duration));
        }

        public GComponent asCom => this as GComponent;
        public GButton asButton => this as GButton;
        public GList asList => this as GList;
        public GGroup asGroup => this as GGroup;
        public GImage asImage => this as GImage;
        public GLoader asLoader => this as GLoader;
        public GTextField asTextField => this as GTextField;
        public GProgressBar asProgress => this as GProgressBar;
        public GGraph asGraph => this as GGraph;
    }

    public class GImage : GObject
    {
    }

    public class GGroup : GObject
    {
    }

    public class GTextField : GObject
    {
        public string text;
    }

    public class GLoader : GObject
    {
        public string url;
    }

    public class GGraph : GObject
    {
        public GoWrapper nativeObject;

        public void SetNativeObject(GoWrapper wrapper) => nativeObject = wrapper;
    }

    public class GComponent : GObject
    {
        readonly List<GObject> children = new List<GObject>();
        public List<Controller> Controllers = new List<Controller>();
        public List<Transition> Transitions = new List<Transition>();
        public bool fairyBatching;

        public int numChildren => children.Count;
        public GObject GetChildAt(int index) => children[index];
        public int GetChildIndex(GObject child) => children.IndexOf(child);
        public GObject GetChild(string name) => children.Find(c => c.name == name);

        /// <summary>The child of that name, else the first such descendant (host helper).</summary>
        public GObject FindDescendant(string name)
        {
            GObject found = GetChild(name);
            for (int i = 0; found == null && i < children.Count; i++)
            {
                found = children[i].asCom?.FindDescendant(name);
            }
            return found;
        }

        /// <summary>Adds the child on top (moving it there if it is already a child).</summary>
        public GObject AddChild(GObject child)
        {
            child.parent?.RemoveChild(child);
            children.Add(child);
            child.parent = this;
            return child;
        }

        public GObject RemoveChild(GObject child)
        {
            if (children.Remove(child))
            {
                child.parent = null;
            }
            return child;
        }

        public Controller GetController(string name) => Controllers.Find(c => c.name == name);
        public Transition GetTransition(string name) => Transitions.Find(t => t.name == name);
    }

    public class GButton : GComponent
    {
        public EventListener onClick = new EventListener();
    }

    public class GProgressBar : GComponent
    {
        public double value;

        public GTweener TweenValue(double value, float duration) => new GTweener(DOTween.To(() => (float)this.value, v => this.value = v, (float)value, duration));
    }

    public class GList : GComponent
    {
        public string defaultItem;
        public ListItemRenderer itemRenderer;
        public EventListener onClickItem = new EventListener();

        /// <summary>Makes or drops items from defaultItem, then renders every item.</summary>
        public int numItems
        {
            get => numChildren;
            set
            {
                string[] url = defaultItem.Substring(5).Split('/');
                while (numChildren < value)
                {
                    AddChild(UIPackage.CreateObject(url[0], url[1]));
                }
                while (numChildren > value)
                {
                    RemoveChild(GetChildAt(numChildren - 1));
                }
                for (int i = 0; i < value; i++)
                {
                    itemRenderer?.Invoke(i, GetChildAt(i));
                }
            }
        }
    }

    public class Controller
    {
        public string name;
        public string[] pages;
        public EventListener onChanged = new EventListener();
        int index;

        public int selectedIndex
        {
            get => index;
            // This stub takes any index, even one past the last page. FairyGUI throws for such an
            // index.
            set
            {
                if (value != index)
                {
                    index = value;
                    onChanged.Call();
                }
            }
        }

        /// <summary>Changes the page without firing onChanged.</summary>
        public void SetSelectedIndex(int value) => index = value;
    }

    public class Transition
    {
        public string name;
        public readonly Dictionary<string, object[]> values = new Dictionary<string, object[]>();

        /// <summary>
        /// This stub only stores the values under the label. FairyGUI writes them into the
        /// transition's items with that label, and those items use them when the transition plays.
        /// </summary>
        public void SetValue(string label, params object[] aParams) => values[label] = aParams;

        // Nothing is drawn, so there is nothing to animate.
        public void Play()
        {
        }
    }

    public class Window : GComponent
    {
        GComponent content;
        bool inited;

        public GComponent contentPane
        {
            get => content;
            set
            {
                if (content != null)
                {
                    RemoveChild(content);
                }
                content = value;
                AddChild(value);
            }
        }

        public bool isShowing => parent != null;

        /// <summary>Puts the window on top of GRoot; when it was not showing: OnInit the first time, then DoShowAnimation.</summary>
        public void Show()
        {
            bool was = isShowing;
            GRoot.inst.AddChild(this);
            if (was)
            {
                return;
            }
            if (!inited)
            {
                inited = true;
                OnInit();
            }
            DoShowAnimation();
        }

        /// <summary>
        /// Hide goes straight to HideImmediately in this stub. FairyGUI's Hide first calls a
        /// DoHideAnimation hook while the window is showing, and this stub has no such hook.
        /// </summary>
        public void Hide() => HideImmediately();

        public void HideImmediately()
        {
            if (isShowing)
            {
                parent.RemoveChild(this);
                OnHide();
            }
        }

        protected virtual void OnInit()
        {
        }

        protected virtual void DoShowAnimation() => OnShown();

        protected virtual void OnShown()
        {
        }

        protected virtual void OnHide()
        {
        }
    }

    /// <summary>The root: its children are the shown windows (and added objects), bottom to top.</summary>
    public class GRoot : GComponent
    {
        static GRoot instance;
        public float soundVolume = 1;

        static GRoot() => Engine.Resetting += () => instance = null;

        GRoot()
        {
            name = "GRoot";
            SetSize(Screen.width, Screen.height);
        }

        public static GRoot inst => instance ??= new GRoot();
        /// <summary>
        /// This stub returns the point unchanged. FairyGUI converts it through the root's
        /// transform.
        /// </summary>
        public Vector2 LocalToGlobal(Vector2 pt) => pt;
    }

    public class Stage
    {
        /// <summary>True while a touch is on the UI; the host sets it while it clicks.</summary>
        public static bool isTouchOnUI;

        static Stage() => Engine.Resetting += () => isTouchOnUI = false;
    }

    public class NAudioClip
    {
        public AudioClip nativeClip;

        public NAudioClip(AudioClip clip) => nativeClip = clip;
    }

    public class UIConfig
    {
        public static NAudioClip buttonSound;

        static UIConfig() => Engine.Resetting += () => buttonSound = null;
    }

    /// <summary>Holds a GameObject under its own "GoWrapper" object.</summary>
    public class GoWrapper
    {
        public GameObject gameObject;

        public GoWrapper(GameObject target)
        {
            gameObject = new GameObject("GoWrapper");
            target.transform.SetParent(gameObject.transform, false);
        }
    }

    /// <summary>
    /// A package read from its view file, a Resources text: "com Name" starts a component, then a line per part,
    /// "kind name key=value...": ctrl (then its pages), trans, or a child (button, text, image, loader, group, list,
    /// progress, graph, component) with x, y, text, item (list item), group, show=ctrl:page, page=ctrl:page.
    /// </summary>
    public class UIPackage
    {
        public delegate void CreateObjectCallback(GObject result);

        static readonly Dictionary<string, UIPackage> packages = new Dictionary<string, UIPackage>();
        public string name;
        readonly Dictionary<string, List<string[]>> components = new Dictionary<string, List<string[]>>();

        static UIPackage() => Engine.Resetting += packages.Clear;

        public static UIPackage AddPackage(string assetPath)
        {
            string name = assetPath.Substring(assetPath.LastIndexOf('/') + 1);
            if (packages.TryGetValue(name, out UIPackage pkg))
            {
                return pkg;
            }
            TextAsset asset = Resources.Load<TextAsset>(assetPath);
            // A missing view asset gives null in this stub. FairyGUI throws while the game is
            // playing.
            if (asset == null)
            {
                return null;
            }
            pkg = new UIPackage { name = name };
            List<string[]> lines = null;
            foreach (string line in asset.text.Split('\n'))
            {
                string[] t = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length == 0 || t[0][0] == '#')
                {
                    continue;
                }
                if (t[0] == "com")
                {
                    pkg.components[t[1]] = lines = new List<string[]>();
                }
                else
                {
                    lines.Add(t);
                }
            }
            return packages[name] = pkg;
        }

        public static UIPackage GetByName(string name)
        {
            packages.TryGetValue(name, out UIPackage pkg);
            return pkg;
        }

        /// <summary>
        /// This stub ignores a name that isn't loaded. FairyGUI throws for an unknown package id or
        /// name.
        /// </summary>
        public static void RemovePackage(string packageIdOrName) => packages.Remove(packageIdOrName);

        /// <summary>
        /// The body is empty in this stub. FairyGUI loads every asset of the package here.
        /// </summary>
        public void LoadAllAssets()
        {
        }

        public static string GetItemURL(string pkgName, string resName) => "ui://" + pkgName + "/" + resName;
        public static GObject CreateObject(string pkgName, string resName) => GetByName(pkgName)?.Create(resName);

        /// <summary>Creates the object and calls back on the next frame.</summary>
        public static void CreateObjectAsync(string pkgName, string resName, CreateObjectCallback callback) => AsyncCreation.Later(() => callback(CreateObject(pkgName, resName)));

        GComponent Create(string resName)
        {
            if (!components.TryGetValue(resName, out List<string[]> lines))
            {
                return null;
            }
            GComponent com = new GComponent { name = resName };
            foreach (string[] t in lines)
            {
                if (t[0] == "ctrl")
                {
                    com.Controllers.Add(new Controller { name = t[1], pages = t[2..] });
                    continue;
                }
                if (t[0] == "trans")
                {
                    com.Transitions.Add(new Transition { name = t[1] });
                    continue;
                }
                GObject o = t[0] switch
                {
                    "button" => new GButton(),
                    "text" => new GTextField(),
                    "image" => new GImage(),
                    "loader" => new GLoader(),
                    "group" => new GGroup(),
                    "list" => new GList(),
                    "progress" => new GProgressBar(),
                    "graph" => new GGraph(),
                    _ => new GComponent()
                };
                o.name = t[1];
                com.AddChild(o);
                for (int i = 2; i < t.Length; i++)
                {
                    int eq = t[i].IndexOf('=');
                    string key = t[i].Remove(eq), v = t[i].Substring(eq + 1);
                    string[] cp = v.Split(':');
                    switch (key)
                    {
                        case "x": o.position.x = Num(v); break;
                        case "y": o.position.y = Num(v); break;
                        case "text": o.asTextField.text = v; break;
                        case "item": o.asList.defaultItem = GetItemURL(name, v); break;
                        case "group": o.group = com.GetChild(v).asGroup; break;
                        case "show":
                            o.gearController = com.GetController(cp[0]);
                            o.gearPage = int.Parse(cp[1]);
                            break;
                        case "page":
                            Controller c = com.GetController(cp[0]);
                            int page = int.Parse(cp[1]);
                            o.asButton.onClick.Add(() => c.selectedIndex = page);
                            break;
                    }
                }
            }
            return com;
        }

        static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    }

    class AsyncCreation : MonoBehaviour
    {
        static AsyncCreation runner;

        public static void Later(Action action)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[FairyGUI]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<AsyncCreation>();
            }
            runner.StartCoroutine(Run(action));
        }

        static IEnumerator Run(Action action)
        {
            yield return null;
            action();
        }
    }
}
