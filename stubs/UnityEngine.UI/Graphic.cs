// Stand-in of Unity's UI: Graphic and the drawn components (Image, RawImage, Text), plain state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {

        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;

        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        private float fill = 1f;

        public bool preserveAspect { get; set; }

        public float fillAmount
        {
            get { return fill; }
            set { fill = value < 0f ? 0f : value > 1f ? 1f : value; }
        }
    }

    public class RawImage : MaskableGraphic
    {
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; }
    }
}
