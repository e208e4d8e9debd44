// Stand-in for the DOTween plug-in (DG.Tweening): linear tweens on the engine stand-in's frame loop.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal TweenCallback onComplete;

        internal static IEnumerator Play(float duration, Action<float> apply, Action done)
        {
            for (var elapsed = 0f; elapsed < duration;)
            {
                yield return null;
                elapsed += Time.deltaTime;
                // Progress here grows linearly with elapsed time, whereas DOTween tweens ease with
                // OutQuad by default.
                apply(Mathf.Clamp01(elapsed / duration));
            }
            done();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMoveZ(this Transform target, float endValue, float duration)
        {
            var tween = new Tween();
            var start = target.position;
            Engine.Run(Tween.Play(duration, t => target.position = new Vector3(start.x, start.y, Mathf.Lerp(start.z, endValue, t)),
                () => tween.onComplete?.Invoke()));
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    /// <summary>A tween set up in the inspector: its target's scale, or a Graphic's colour, goes
    /// from the value it has at the first DOPlay to the end value, then onComplete fires.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType { Scale, Color }

        public AnimationType animationType;
        public Component target;
        public float duration = 1;
        public Vector3 endValueV3;
        public Color endValueColor;
        public UnityEvent onComplete = new UnityEvent();

        bool hasStart;
        Vector3 startV3;
        Color startColor;
        Coroutine playing;

        public void DOPlay()
        {
            if (playing != null) return;
            if (!hasStart)
            {
                hasStart = true;
                startV3 = target.transform.localScale;
                startColor = (target as Graphic)?.color ?? default;
            }
            playing = StartCoroutine(Tween.Play(duration, Apply, onComplete.Invoke));
        }

        public void DORewind()
        {
            StopCoroutine(playing);
            playing = null;
            if (hasStart) Apply(0);
        }

        void Apply(float t)
        {
            if (animationType == AnimationType.Scale) target.transform.localScale = Vector3.Lerp(startV3, endValueV3, t);
            else ((Graphic)target).color = Color.Lerp(startColor, endValueColor, t);
        }
    }
}
