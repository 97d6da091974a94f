// Stand-in for DOTween (DG.Tweening): tweens run over the engine's frames, then call OnComplete.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal TweenCallback m_OnComplete;
    }

    /// <summary>Moves a value from its start to the end over duration seconds of frame time.</summary>
    public class Tweener : Tween
    {
        private readonly UnityEngine.Object m_Target;
        private readonly Action<float> m_Apply;
        private readonly float m_Duration;
        private float m_Elapsed;

        internal Tweener(UnityEngine.Object target, float duration, Action<float> apply)
        {
            m_Target = target;
            m_Duration = duration;
            m_Apply = apply;
            Engine.Tickers.Add(Step);
        }

        private bool Step()
        {
            if (m_Target == null)
            {
                return false;
            }
            m_Elapsed += Engine.FrameTime;
            // Progress is linear and advances a fixed 0.1 s per engine frame, whereas DOTween
            // eases with OutQuad by default and advances by real frame time.
            float t = m_Duration <= 0f ? 1f : Math.Min(1f, m_Elapsed / m_Duration);
            m_Apply(t);
            if (t < 1f)
            {
                return true;
            }
            m_OnComplete?.Invoke();
            return false;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float from = target.fillAmount;
            return new Tweener(target, duration, t => target.fillAmount = from + (endValue - from) * t);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return new Tweener(target, duration, t => target.localScale = Vector3.Lerp(from, endValue, t));
        }
    }
}
