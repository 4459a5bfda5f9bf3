// Stand-ins for Unity's art, sound, effect, UI-text and Android types (UnityEngine): they hold their values and
// draw or play nothing; the Android bridge prints each call, as there is no device here.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        public void Play() { }
        public void Stop() { }
    }

    // Alive for its duration after it plays (the pool plays it when it is spawned).
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        double playedAt = double.NegativeInfinity;
        public void Play() { playedAt = Time.now; }
        public bool IsAlive(bool withChildren = true) { return Time.now < playedAt + duration; }
    }

    public class Animator : Behaviour { }

    public class AndroidJavaObject : IDisposable
    {
        protected string className;
        public AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[android] " + className + "." + methodName + "(" + Format(args) + ")");
        }

        // No Java references are held here, so there is nothing to release.
        public void Dispose()
        {
        }

        protected static string Format(object[] args)
        {
            return string.Join(", ", args.Select(a => a is Array arr ? "[" + string.Join(",", arr.Cast<object>()) + "]" : a));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Debug.Log("[android] " + className + "." + methodName + "(" + Format(args) + ")");
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className) : default(T);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    // Only here so that the namespace the scripts import exists.
    public class EventSystem : Behaviour { }
}
