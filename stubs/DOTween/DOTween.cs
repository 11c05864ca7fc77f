// Stand-in for DOTween (DG.Tweening): a small working tween engine with the members this project calls.
// A tween starts from the value it finds on its first update and moves each frame until it completes
// or is killed.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad
    }

    public class Tween
    {
        private readonly float m_Duration;
        private readonly Func<bool, Action<float>> m_Startup;
        private readonly TaskCompletionSource m_Done = new(TaskCreationOptions.RunContinuationsAsynchronously);
        private Action<float> m_Apply;
        private float m_Elapsed;

        internal readonly object Target;
        internal Ease Ease = Ease.OutQuad;
        internal bool IndependentUpdate, Relative;
        internal Action Completed;

        // startup reads the start value, relative or not, and gives the setter of an eased position.
        internal Tween(object target, float duration, Func<bool, Action<float>> startup)
        {
            Target = target;
            m_Duration = duration;
            m_Startup = startup;
        }

        internal Task Done => m_Done.Task;

        internal void Update()
        {
            m_Apply ??= m_Startup(Relative);
            m_Elapsed += IndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
            if (m_Elapsed >= m_Duration) Kill(true);
            else m_Apply(Evaluate(m_Elapsed / m_Duration));
        }

        internal void Kill(bool complete)
        {
            if (complete)
            {
                m_Apply ??= m_Startup(Relative);
                m_Apply(1f);
                Completed?.Invoke();
            }

            DOTween.Tweens.Remove(this);
            m_Done.TrySetResult();
        }

        private float Evaluate(float t) => Ease == Ease.Linear ? t : t * (2f - t);
    }

    public class Tweener : Tween
    {
        internal Tweener(object target, float duration, Func<bool, Action<float>> startup) : base(target, duration, startup) { }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Tweens = new();

        private static GameObject s_Updater;

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            To(null, getter, setter, endValue, duration);

        internal static Tweener To(object target, Func<float> getter, Action<float> setter, float endValue, float duration) =>
            Add(new Tweener(target, duration, relative =>
            {
                float from = getter();
                float to = relative ? from + endValue : endValue;
                return t => setter(from + (to - from) * t);
            }));

        internal static Tweener Add(Tweener tween)
        {
            if (s_Updater == null)
            {
                s_Updater = new GameObject("[DOTween]");
                s_Updater.AddComponent<Updater>();
            }

            Tweens.Add(tween);
            return tween;
        }

        // A new play starts with no tweens and a new updater in its scene.
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Reset()
        {
            Tweens.Clear();
            s_Updater = null;
        }

        private sealed class Updater : MonoBehaviour
        {
            private void Update()
            {
                foreach (Tween tween in Tweens.ToArray()) tween.Update();
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.Ease = ease;
            return tween;
        }

        // true: the tween runs on unscaled time, so it moves while Time.timeScale is 0.
        public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
        {
            tween.IndependentUpdate = isIndependentUpdate;
            return tween;
        }

        // The end value is taken as a change from the start value.
        public static T SetRelative<T>(this T tween) where T : Tween
        {
            tween.Relative = true;
            return tween;
        }

        public static T OnComplete<T>(this T tween, Action action) where T : Tween
        {
            tween.Completed = action;
            return tween;
        }

        // Tweens play as soon as they are made, and nothing here pauses them.
        public static T Play<T>(this T tween) where T : Tween => tween;

        // Ends when the tween completes or is killed.
        public static Task AsyncWaitForCompletion(this Tween tween) => tween.Done;
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOValue(this Slider target, float endValue, float duration) =>
            DOTween.To(target, () => target.value, value => target.value = value, endValue, duration);

        // A colour tween ignores SetRelative; this project uses it on float tweens only.
        public static Tweener DOColor(this Image target, Color endValue, float duration) =>
            DOTween.Add(new Tweener(target, duration, relative =>
            {
                Color from = target.color;
                return t => target.color = Color.Lerp(from, endValue, t);
            }));

        /// <summary>
        /// Kills the tweens on the target where they are, or first completes them; gives how many.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            List<Tween> killed = DOTween.Tweens.FindAll(tween => tween.Target == target);
            foreach (Tween tween in killed) tween.Kill(complete);
            return killed.Count;
        }
    }
}
