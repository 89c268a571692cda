// Stand-in for Unity's UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, RawImage, Text, Outline):
// only the members this project calls. Nothing is drawn; what is set is what is read.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public RectTransform rectTransform => transform as RectTransform;

        public virtual void SetNativeSize() { }

        protected void SetSize(float width, float height)
        {
            var rt = rectTransform;
            if (rt != null) rt.sizeDelta = new Vector2(width, height);
        }

        // No fade is drawn: the alpha is set at once.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            var c = color;
            c.a = alpha;
            color = c;
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        private float m_FillAmount = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        public override void SetNativeSize()
        {
            if (sprite != null) SetSize(sprite.rect.width, sprite.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }

        public override void SetNativeSize()
        {
            if (texture != null) SetSize(texture.width, texture.height);
        }
    }

    public class Text : MaskableGraphic
    {
        private string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get; set; } = 14;

        // No font metrics here: an estimate from the font size (half an em for Latin, a full em otherwise).
        public virtual float preferredWidth
        {
            get
            {
                float best = 0f;
                foreach (var line in m_Text.Split('\n'))
                {
                    float w = 0f;
                    foreach (char ch in line) w += ch < 0x2E80 ? 0.5f : 1f;
                    if (w > best) best = w;
                }
                return best * fontSize;
            }
        }
        public virtual float preferredHeight => m_Text.Length == 0 ? 0f : m_Text.Split('\n').Length * fontSize * 1.15f;
    }

    public abstract class BaseMeshEffect : UIBehaviour { }

    public class Shadow : BaseMeshEffect { }

    public class Outline : Shadow { }
}
