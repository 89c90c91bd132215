// Stand-in for the DOTween package (DG.Tweening): tweens that capture their start value on their first
// frame, step on scaled time with their ease, set the end value and then call OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, OutBack, OutExpo }

    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Action begin;
        internal Action<float> apply;
        bool m_Started;

        // Returns true once the end is reached.
        internal bool Step(float dt)
        {
            if (!m_Started)
            {
                m_Started = true;
                begin();
            }
            elapsed += dt;
            float t = elapsed + 1e-4f >= duration ? 1 : elapsed / duration;
            apply(Evaluate(t));
            return t >= 1;
        }

        float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutBack: t -= 1; return t * t * (2.70158f * t + 1.70158f) + 1;
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                default: return t * (2 - t);
            }
        }
    }

    public static class DOTween
    {
        static List<Tween> s_Tweens = new List<Tween>();
        static Runner s_Runner;

        class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (Tween t in s_Tweens.ToArray())
                {
                    if (!s_Tweens.Contains(t)) continue;
                    // A tween whose target was destroyed is killed.
                    if (t.target is UnityEngine.Object o && o == null) s_Tweens.Remove(t);
                    else if (t.Step(Time.deltaTime)) Complete(t);
                }
            }
        }

        internal static Tween Add(Tween t)
        {
            if (s_Runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<Runner>();
            }
            s_Tweens.Add(t);
            return t;
        }

        static void Complete(Tween t)
        {
            s_Tweens.Remove(t);
            if (t.onComplete != null) Engine.Run(() => t.onComplete());
        }

        // Jumps the target's tweens to their end.
        internal static void KillComplete(object target)
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (t.target != target || !s_Tweens.Contains(t)) continue;
                t.Step(t.duration);
                Complete(t);
            }
        }
    }

    public static class TweenExtensions
    {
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
    }

    public static class ShortcutExtensions
    {
        static Tween To<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            T from = default(T);
            Tween t = new Tween { target = target, duration = duration };
            t.begin = () => from = get();
            t.apply = p => set(lerp(from, end, p));
            return DOTween.Add(t);
        }

        static float F(float a, float b, float p) { return a + (b - a) * p; }
        static float W(float a) { a %= 360; return a > 180 ? a - 360 : a < -180 ? a + 360 : a; }

        public static Tween DOScale(this Transform t, Vector3 end, float duration)
        {
            return To(t, () => t.localScale, v => t.localScale = v, end, duration, Vector3.LerpUnclamped);
        }

        public static Tween DOLocalMoveX(this Transform t, float end, float duration)
        {
            return To(t, () => t.localPosition.x, x => { Vector3 v = t.localPosition; v.x = x; t.localPosition = v; }, end, duration, F);
        }

        public static Tween DOLocalMoveZ(this Transform t, float end, float duration)
        {
            return To(t, () => t.localPosition.z, z => { Vector3 v = t.localPosition; v.z = z; t.localPosition = v; }, end, duration, F);
        }

        // RotateMode.Fast: each angle takes the shorter way round.
        public static Tween DORotate(this Transform t, Vector3 end, float duration)
        {
            return To(t, () => t.eulerAngles, v => t.eulerAngles = v, end, duration,
                (a, b, p) => a + new Vector3(W(b.x - a.x), W(b.y - a.y), W(b.z - a.z)) * p);
        }

        // Jumps to a new random offset within strength every frame, fading out, back at the start position at the end.
        public static Tween DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            // vibrato, randomness, snapping and fadeOut are ignored here: the offset changes every
            // frame and always fades, whereas DOTween uses them to set how often and how randomly
            // it shakes, whether it rounds to whole units and whether it fades.
            return To(t, () => t.position, v => t.position = v, Vector3.zero, duration, (a, b, p) => p >= 1 ? a : a + Vector3.Scale(strength,
                new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))) * (1 - p));
        }

        public static Tween DOAnchorPosY(this RectTransform t, float end, float duration)
        {
            return To(t, () => t.anchoredPosition.y, y => { Vector2 v = t.anchoredPosition; v.y = y; t.anchoredPosition = v; }, end, duration, F);
        }

        public static Tween DOColor(this Graphic g, Color end, float duration)
        {
            return To(g, () => g.color, c => g.color = c, end, duration, Color.LerpUnclamped);
        }

        public static Tween DOFade(this Graphic g, float end, float duration)
        {
            return To(g, () => g.color.a, a => g.color.a = a, end, duration, F);
        }

        public static Tween DOFade(this SpriteRenderer r, float end, float duration)
        {
            return To(r, () => r.color.a, a => { Color c = r.color; c.a = a; r.color = c; }, end, duration, F);
        }

        public static Tween DOValue(this Slider s, float end, float duration)
        {
            return To(s, () => s.value, v => s.value = v, end, duration, F);
        }

        // The scripts kill with complete = true only.
        public static void DOKill(this Component target, bool complete)
        {
            // The complete argument is ignored: this stub always jumps the tweens to their end and
            // calls OnComplete, whereas DOTween with complete false stops them where they are
            // without calling OnComplete.
            DOTween.KillComplete(target);
        }
    }
}
