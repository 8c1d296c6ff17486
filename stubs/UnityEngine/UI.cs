// Stand-in for Unity's UI components (UnityEngine.UI, CanvasGroup, Sprite, UnityEngine.Events): they keep the values scripts set; nothing is drawn.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        /// <summary>
        /// Every sprite here is 100 by 100 unless rect is set, so SetNativeSize always gives that
        /// size; in Unity the rect comes from the sprite's texture.
        /// </summary>
        public Rect rect = new Rect(0f, 0f, 100f, 100f);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public void SetNativeSize()
        {
            if (sprite != null) ((RectTransform)transform).sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Button : Behaviour { }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition;
    }
}
