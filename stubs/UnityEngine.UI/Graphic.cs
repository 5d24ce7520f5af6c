// Stand-in of Unity's UI: Graphic and the drawn components (Image, RawImage, Text), plain state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static Material defaultGraphicMaterial;
        private Material assigned;

        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;

        // With no material of its own a graphic draws with the shared default one, as in Unity.
        public virtual Material material
        {
            get { return assigned != null ? assigned : defaultGraphicMaterial ??= new Material((Material)null) { name = "Default UI Material" }; }
            set { assigned = value; }
        }

        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        private float fill = 1f;

        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }

        public float fillAmount
        {
            get { return fill; }
            set { fill = value < 0f ? 0f : value > 1f ? 1f : value; }
        }

        // The rect takes the sprite's size in pixels (one canvas unit per pixel).
        public override void SetNativeSize()
        {
            RectTransform rt = rectTransform;
            if (sprite == null || rt == null) return;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; }
    }
}
