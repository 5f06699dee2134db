// Stands in for DOTween (DG.Tweening): Transform move/scale tweens stepped by the frame loop, with eases, delay, callbacks and kill.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only these eases exist here; real DOTween also has Quart, Quint, Expo, Circ, Elastic, Bounce
    /// and others, and from InQuart on its enum values differ from these, so InBack and later
    /// members do not share the real numbers.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InBack, OutBack, InOutBack }

    public delegate void TweenCallback();

    public class Tweener
    {
        internal Transform m_target;
        internal bool m_dead;
        Func<Vector3> m_get;
        Action<Vector3> m_set;
        Vector3 m_from, m_to;
        int m_axis; // -1 whole vector, 0 x only, 1 y only
        float m_dur, m_delay, m_elapsed;
        bool m_started;
        Ease m_ease = Ease.OutQuad;
        TweenCallback m_update, m_complete;

        internal Tweener(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 to, int axis, float duration)
        {
            m_target = target; m_get = get; m_set = set; m_to = to; m_axis = axis; m_dur = duration;
            DOTween.s_tweens.Add(this);
        }

        public Tweener SetEase(Ease ease) { m_ease = ease; return this; }
        public Tweener SetDelay(float delay) { m_delay = delay; return this; }
        public Tweener OnUpdate(TweenCallback action) { m_update = action; return this; }
        public Tweener OnComplete(TweenCallback action) { m_complete = action; return this; }
        /// <summary>
        /// Takes no argument and has no loops to count, unlike real DOTween, whose
        /// ElapsedPercentage accepts an includeLoops flag.
        /// </summary>
        public float ElapsedPercentage() => m_dur > 0 ? Mathf.Min(1f, m_elapsed / m_dur) : (m_started ? 1f : 0f);

        void Begin()
        {
            m_started = true;
            m_from = m_get();
            if (m_axis == 0) m_to = new Vector3(m_to.x, m_from.y, m_from.z);
            if (m_axis == 1) m_to = new Vector3(m_from.x, m_to.y, m_from.z);
        }

        void Apply(float p)
        {
            Vector3 v = m_from + (m_to - m_from) * Eases.Eval(m_ease, p);
            Vector3 cur = m_axis < 0 ? v : m_get();
            if (m_axis == 0) cur.x = v.x;
            if (m_axis == 1) cur.y = v.y;
            m_set(cur);
        }

        internal void Step(float dt)
        {
            if (!m_started)
            {
                m_delay -= dt;
                if (m_delay > 0) return;
                dt = -m_delay;
                Begin();
            }
            m_elapsed += dt;
            Apply(ElapsedPercentage());
            m_update?.Invoke();
            if (m_elapsed >= m_dur) Finish(false);
        }

        // Ends the tween; jump = move to the end value first (a completing kill).
        internal void Finish(bool jump)
        {
            m_dead = true;
            if (jump)
            {
                if (!m_started) Begin();
                m_elapsed = m_dur;
                Apply(1f);
                m_update?.Invoke();
            }
            m_complete?.Invoke();
        }
    }

    public static class DOTween
    {
        internal static List<Tweener> s_tweens = new List<Tweener>();

        static DOTween()
        {
            Engine.TweenStep += Step;
            Engine.OnReset += () => s_tweens.Clear();
        }

        static void Step()
        {
            float dt = Time.deltaTime;
            foreach (Tweener t in s_tweens.ToArray())
            {
                if (t.m_dead) continue;
                if (t.m_target == null) { t.m_dead = true; continue; }
                try { t.Step(dt); } catch (Exception e) { Engine.Report(e); }
            }
            s_tweens.RemoveAll(t => t.m_dead);
        }

        public static int Kill(object target, bool complete = false)
        {
            int n = 0;
            foreach (Tweener t in s_tweens.ToArray())
            {
                if (t.m_dead || !ReferenceEquals(t.m_target, target)) continue;
                n++;
                if (complete) t.Finish(true); else t.m_dead = true;
            }
            s_tweens.RemoveAll(t => t.m_dead);
            return n;
        }
    }

    public static class TransformTweens
    {
        static Tweener Pos(Transform t, Vector3 to, int axis, float d) => new Tweener(t, () => t.position, v => t.position = v, to, axis, d);
        static Tweener Local(Transform t, Vector3 to, int axis, float d) => new Tweener(t, () => t.localPosition, v => t.localPosition = v, to, axis, d);

        public static Tweener DOMove(this Transform t, Vector3 to, float duration) => Pos(t, to, -1, duration);
        public static Tweener DOMoveX(this Transform t, float to, float duration) => Pos(t, new Vector3(to, 0, 0), 0, duration);
        public static Tweener DOMoveY(this Transform t, float to, float duration) => Pos(t, new Vector3(0, to, 0), 1, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 to, float duration) => Local(t, to, -1, duration);
        public static Tweener DOLocalMoveX(this Transform t, float to, float duration) => Local(t, new Vector3(to, 0, 0), 0, duration);
        public static Tweener DOLocalMoveY(this Transform t, float to, float duration) => Local(t, new Vector3(0, to, 0), 1, duration);
        public static Tweener DOScale(this Transform t, Vector3 to, float duration) => new Tweener(t, () => t.localScale, v => t.localScale = v, to, -1, duration);
        public static int DOKill(this Transform t, bool complete = false) => DOTween.Kill(t, complete);
    }

    static class Eases
    {
        // The "in" curve of each family (Sine, Quad, Cubic, Back); out and in-out are built from it.
        static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case 1: return t * t;
                case 2: return t * t * t;
                default: return t * t * (2.70158f * t - 1.70158f);
            }
        }

        internal static float Eval(Ease e, float t)
        {
            if (e == Ease.Linear) return t;
            if (e == Ease.Unset) e = Ease.OutQuad;
            int i = (int)e - (int)Ease.InSine, f = i / 3;
            switch (i % 3)
            {
                case 0: return In(f, t);
                case 1: return 1f - In(f, 1f - t);
                default: return t < 0.5f ? In(f, 2f * t) / 2f : 1f - In(f, 2f - 2f * t) / 2f;
            }
        }
    }
}
