// Stand-in for DOTween (Demigiant): tweens advanced each frame by a hidden driver object.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<T>();
    public delegate void DOSetter<T>(T value);

    /// <summary>
    /// TweenerCore adds nothing to Tween in this stub, while in DOTween it carries the getter,
    /// setter, start and end values of the tween.
    /// </summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tween { }
}

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Linear, OutQuad, InOutCubic, InBack }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, WorldAxisAdd, LocalAxisAdd }
    public enum PathType { Linear }
    public enum PathMode { Full3D }

    public class Tween
    {
        internal object target;
        internal float dur;
        double time;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete, onUpdate;
        internal Func<Action<float>> setup;
        internal bool dead;
        Action<float> apply;

        // One frame: start values are read on the first step; a destroyed target ends the tween quietly.
        internal void Step(float dt)
        {
            if (target is UnityEngine.Object o && o == null)
            {
                dead = true;
                return;
            }
            apply ??= setup();
            time += dt;
            float p = (float)(time / Math.Max(dur, 1e-6f));
            bool done = loops >= 0 && p >= loops - 1e-5f;
            int n = done ? loops - 1 : (int)p;
            float f = done ? 1 : p - n;
            if (loopType == LoopType.Yoyo && n % 2 == 1)
            {
                f = 1 - f;
            }
            apply(ease switch
            {
                Ease.Linear => f,
                Ease.InBack => f * f * (2.70158f * f - 1.70158f),
                Ease.InOutCubic => f < 0.5f ? 4 * f * f * f : 1 - 4 * (1 - f) * (1 - f) * (1 - f),
                _ => f * (2 - f)
            });
            onUpdate?.Invoke();
            if (done)
            {
                dead = true;
                onComplete?.Invoke();
            }
        }
    }

    class DOTweenDriver : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.dead)
                {
                    t.Step(Time.deltaTime);
                }
            }
            tweens.RemoveAll(t => t.dead);
        }
    }

    public static class DOTween
    {
        static DOTweenDriver driver;

        internal static T Play<T>(T t, object target, float dur, Func<Action<float>> setup) where T : Tween
        {
            if (driver == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenDriver>();
            }
            t.target = target;
            t.dur = dur;
            t.setup = setup;
            driver.tweens.Add(t);
            return t;
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Play(new TweenerCore<int, int, NoOptions>(), null, duration, () =>
            {
                int s = getter();
                return f => setter((int)Math.Round(s + (endValue - s) * f));
            });
        }

        public static TweenerCore<float, float, NoOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Play(new TweenerCore<float, float, NoOptions>(), null, duration, () =>
            {
                float s = getter();
                return f => setter(s + (endValue - s) * f);
            });
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t)
        {
            if (t != null)
            {
                t.dead = true;
            }
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        static Tween Lerp(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float dur)
        {
            return DOTween.Play(new Tween(), target, dur, () =>
            {
                Vector3 s = get();
                return f => set(s + (end - s) * f);
            });
        }

        public static Tween DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return Lerp(t, () => t.position, v => t.position = snapping
                ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v, endValue, duration);
        }

        public static Tween DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return Lerp(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        }

        public static Tween DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return Lerp(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        }

        public static Tween DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Fast turns each angle the shortest way to the end; the Add modes add the end angles to the start.
        public static Tween DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Func<float, float, float> delta = (s, e) => ((e - s) % 360 + 540) % 360 - 180;
            return DOTween.Play(new Tween(), t, duration, () =>
            {
                Vector3 s = t.localEulerAngles, d = endValue;
                if (mode == RotateMode.Fast)
                {
                    d = new Vector3(delta(s.x, d.x), delta(s.y, d.y), delta(s.z, d.z));
                }
                return f => t.localEulerAngles = s + d * f;
            });
        }

        // From the current position through the points at constant speed along the polyline.
        public static Tween DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            // pathType, pathMode and resolution are not read in this stub; DOTween uses resolution
            // to sample curved path types.
            return DOTween.Play(new Tween(), t, duration, () =>
            {
                List<Vector3> p = new List<Vector3> { t.position };
                p.AddRange(path);
                float len = 0;
                for (int i = 1; i < p.Count; i++)
                {
                    len += Vector3.Distance(p[i - 1], p[i]);
                }
                return f =>
                {
                    float d = f * len;
                    for (int i = 1; i < p.Count; i++)
                    {
                        float l = Vector3.Distance(p[i - 1], p[i]);
                        if (d <= l || i == p.Count - 1)
                        {
                            t.position = l > 0 ? p[i - 1] + (p[i] - p[i - 1]) * Math.Min(d / l, 1f) : p[i];
                            return;
                        }
                        d -= l;
                    }
                };
            });
        }

        public static Tween DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            return DOTween.Play(new Tween(), r, duration, () =>
            {
                float s = r.color.a;
                return f =>
                {
                    Color c = r.color;
                    c.a = s + (endValue - s) * f;
                    r.color = c;
                };
            });
        }
    }
}
