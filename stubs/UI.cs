// Stand-in for the Unity engine's UI (UnityEngine.UI): plain state so the scripts run outside Unity; ScrollRect keeps its inertia, HorizontalLayoutGroup lays out its children.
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
        public float decelerationRate = 0.135f;

        // Inertia as Unity's, without dragging or elastic bounds.
        void LateUpdate()
        {
            if (content == null || velocity == Vector2.zero) return;
            float dt = Time.unscaledDeltaTime, k = (float)Math.Pow(decelerationRate, dt);
            velocity = new Vector2(Mathf.Abs(velocity.x * k) < 1 ? 0 : velocity.x * k, Mathf.Abs(velocity.y * k) < 1 ? 0 : velocity.y * k);
            content.anchoredPosition += velocity * dt;
        }
    }

    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset();
        public float spacing;

        // Active children left to right from padding.left (pivot at the centre), each as wide as its sizeDelta.x.
        protected internal override void EngineFrame()
        {
            float x = padding.left;
            foreach (Transform c in transform)
            {
                if (!c.gameObject.activeSelf) continue;
                float w = c is RectTransform r ? r.sizeDelta.x : 0;
                c.localPosition = new Vector3(x + w / 2, c.localPosition.y, c.localPosition.z);
                x += w + spacing;
            }
        }
    }
}
