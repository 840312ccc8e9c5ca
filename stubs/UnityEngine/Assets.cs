// Stand-in for Unity's art assets (Unity is not here): nothing is drawn or played, so sprites,
// textures, clips, materials and fonts are blank placeholders that carry a name.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
        }
    }

    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    /// <summary>Keeps its pixels (a placeholder has none); reads outside the edges clamp to them, as Unity's default does.</summary>
    public class Texture2D : Texture
    {
        readonly int w, h;
        readonly Color[] pixels;
        Texture2D() : this(0, 0) { }
        public Texture2D(int width, int height) { w = width; h = height; pixels = new Color[width * height]; }
        public override int width { get { return w; } }
        public override int height { get { return h; } }
        public Color GetPixel(int x, int y)
        {
            if (pixels.Length == 0) return Color.clear;
            return pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
        }
        public void SetPixel(int x, int y, Color color) { pixels[y * w + x] = color; }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class RuntimeAnimatorController : Object { }

    public class Material : Object
    {
        public void SetTextureOffset(string property, Vector2 offset) { }
    }

    public class Font : Object { }

    public class GUIStyle { }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }
}
