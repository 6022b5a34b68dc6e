// Stand-in for DOTween's static DOTween class and its shortcut extensions (DOScale, DOLocalRotate, DOAnchorPosX,
// DOFillAmount, DOKill). Tweens whose target Unity object is destroyed are killed silently.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            // The per-frame tick is hooked when the first tween is added, whereas DOTween drives
            // its tweens from its own update component.
            if (!hooked) { hooked = true; StandIn.OnUpdate += Update; }
            active.Add(t);
        }

        internal static void Remove(Tween t) { active.Remove(t); }

        static void Update()
        {
            foreach (Tween t in active.ToArray())
            {
                if (t.killed) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.killed = true; active.Remove(t); continue; }
                t.Tick(Time.deltaTime);
            }
        }

        public static Sequence Sequence() { return new Sequence(); }

        // Kills the playing (not nested) tweens with that id or target; returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in active.ToArray())
                if (!t.killed && (Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId))) { t.Kill(complete); n++; }
            return n;
        }

        public static int KillAll()
        {
            Tween[] all = active.ToArray();
            foreach (Tween t in all) t.Kill();
            return all.Length;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return new Tweener(target, duration, () => from = target.localScale, e => target.localScale = Vector3.LerpUnclamped(from, endValue, e));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Fast: to endValue the short way round; FastBeyond360: through the full euler difference;
        // LocalAxisAdd: rotates by endValue about the object's own axes.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion from = default;
            Vector3 fromEuler = default, delta = default;
            return new Tweener(target, duration, () =>
            {
                from = target.localRotation;
                fromEuler = from.eulerAngles;
                if (mode == RotateMode.LocalAxisAdd) delta = endValue;
                else if (mode == RotateMode.FastBeyond360) delta = endValue - fromEuler;
                else delta = new Vector3(Mathf.DeltaAngle(fromEuler.x, endValue.x), Mathf.DeltaAngle(fromEuler.y, endValue.y), Mathf.DeltaAngle(fromEuler.z, endValue.z));
            }, e => target.localRotation = mode == RotateMode.LocalAxisAdd ? from * Quaternion.Euler(delta * e) : Quaternion.Euler(fromEuler + delta * e));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.anchoredPosition.x, e =>
            {
                Vector2 p = target.anchoredPosition;
                float x = Mathf.LerpUnclamped(from, endValue, e);
                p.x = snapping ? Mathf.Round(x) : x;
                target.anchoredPosition = p;
            });
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Mathf.Clamp01(endValue);
            float from = 0f;
            return new Tweener(target, duration, () => from = target.fillAmount, e => target.fillAmount = Mathf.LerpUnclamped(from, endValue, e));
        }

        /// <summary>
        /// Unlike DOTween's DOKill, this has no complete argument, so the tweens are always killed
        /// where they stand.
        /// </summary>
        public static int DOKill(this Component target) { return DOTween.Kill(target); }
    }
}
