// Stand-in for the DOTween asset (DG.Tweening): the one tween the scripts use, run frame by frame by a small component on the target.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// Moves anchoredPosition.x to endValue over duration seconds (scaled time, at an even pace); a new tween replaces a running one.
        public static void DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            var tween = target.GetComponent<AnchorPosXTween>() ?? target.gameObject.AddComponent<AnchorPosXTween>();
            tween.Begin(endValue, duration);
        }
    }

    class AnchorPosXTween : MonoBehaviour
    {
        float from, to, duration, elapsed = -1;

        internal void Begin(float endValue, float seconds) { from = ((RectTransform)transform).anchoredPosition.x; to = endValue; duration = seconds; elapsed = 0; }

        void Update()
        {
            if (elapsed < 0) return;
            elapsed += Time.deltaTime;
            float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
            var rt = (RectTransform)transform;
            rt.anchoredPosition = new Vector2(from + (to - from) * t, rt.anchoredPosition.y);
            if (t >= 1) elapsed = -1;
        }
    }
}
