// Stand-in for the drawing side of UnityEngine.UI (Unity is not here): nothing is drawn, so a
// Graphic keeps its colour and material, Text its text and Image its sprite and fill.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        [SerializeField] Color colorValue = Color.white;
        [SerializeField] Material materialValue;
        public bool raycastTarget = true;
        public virtual Color color { get { return colorValue; } set { colorValue = value; } }
        public virtual Material material { get { return materialValue ?? (materialValue = new Material { name = "Default UI Material" }); } set { materialValue = value; } }
        public virtual Texture mainTexture { get { return null; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string textValue = "";
        [SerializeField] Font fontValue;
        public virtual string text { get { return textValue; } set { textValue = value ?? ""; } }
        public Font font { get { return fontValue ?? (fontValue = new Font { name = "Arial" }); } set { fontValue = value; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite spriteValue;
        [SerializeField] float fill = 1f;
        public Sprite sprite { get { return spriteValue; } set { spriteValue = value; } }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        public override Texture mainTexture { get { return spriteValue != null ? spriteValue.texture : null; } }
        /// <summary>Nothing is drawn, so the size stays as it is.</summary>
        public void SetNativeSize() { }
    }

    public class Canvas : Behaviour { }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}
