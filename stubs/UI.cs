// Stand-in for the Unity engine's UI (UnityEngine.UI): plain state so the scripts run outside Unity; ScrollRect follows the host's touch and coasts, HorizontalLayoutGroup lays out its children.
using System;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int left;
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1f;
    }

    public class Button : MonoBehaviour { }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public Vector2 velocity;
        internal Vector2 drag;
        internal int dragFrame;

        // In the frame the host's touch moves, the content moves with it and keeps its speed; after, it coasts, a tenth slower each frame, until under 1 unit a second. No elastic bounds.
        void LateUpdate()
        {
            if (content == null) return;
            float dt = Time.unscaledDeltaTime;
            if (Time.frameCount == dragFrame) { content.anchoredPosition += drag; velocity = drag * (1 / dt); return; }
            if (velocity == Vector2.zero) return;
            velocity *= 0.9f;
            if (Mathf.Abs(velocity.x) < 1 && Mathf.Abs(velocity.y) < 1) velocity = Vector2.zero;
            content.anchoredPosition += velocity * dt;
        }
    }

    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset();

        // Active children left to right from padding.left (pivot at the centre), each as wide as its sizeDelta.x.
        protected internal override void EngineFrame()
        {
            float x = padding.left;
            foreach (Transform c in transform)
            {
                if (!c.gameObject.activeSelf) continue;
                float w = c is RectTransform r ? r.sizeDelta.x : 0;
                c.localPosition = new Vector3(x + w / 2, c.localPosition.y, c.localPosition.z);
                x += w;
            }
        }
    }
}
