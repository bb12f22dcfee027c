// Engine stand-in for UnityEngine.Texture, Texture2D and Sprite: sizes, filtering level and sprite rectangles are
// kept; there are no pixels (every pixel reads as opaque white).
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int _width, _height;

        internal Texture() { }

        public virtual int width { get { return _width; } }
        public virtual int height { get { return _height; } }
        public int anisoLevel { get; set; } = 1;
    }

    public sealed class Texture2D : Texture
    {
        private Texture2D() : this(2, 2) { }

        public Texture2D(int width, int height) { _width = width; _height = height; }

        public Color GetPixel(int x, int y) { return Color.white; }
    }

    public sealed class Sprite : Object
    {
        private Texture2D _texture;
        private Rect _rect;
        private Vector4 _border;

        // a blank sprite (Resources' placeholders): a 2x2 blank texture
        private Sprite()
        {
            _texture = new Texture2D(2, 2);
            _rect = new Rect(0f, 0f, 2f, 2f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s._texture = texture;
            s._rect = rect;
            s.name = texture == null ? "" : texture.name;
            return s;
        }

        public Texture2D texture { get { return _texture; } }
        public Rect textureRect { get { return _rect; } }
        public Vector4 border { get { return _border; } }
    }
}
