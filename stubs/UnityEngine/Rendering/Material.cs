// Engine stand-in for UnityEngine.Material and Shader: a material keeps its shader, colours, floats, textures and
// texture offsets in dictionaries (nothing is drawn); Shader.Find hands out one named shader per name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        [NonSerialized] internal Renderer owner;

        // a blank material (Resources' placeholders, a renderer without one): white, with a blank main texture
        internal Material()
        {
            textures["_MainTex"] = new Texture2D(2, 2);
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { Color c; return colors.TryGetValue("_Color", out c) ? c : Color.white; }
            set { colors["_Color"] = value; }
        }

        public Texture mainTexture
        {
            get { Texture t; return textures.TryGetValue("_MainTex", out t) ? t : null; }
            set { textures["_MainTex"] = value; }
        }

        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }
        public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        private Shader() { }

        /// <summary>
        /// This never returns null: any name gets a shader made and kept on first use. Unity's
        /// Shader.Find returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!found.TryGetValue(name, out s) || !s) found[name] = s = new Shader { name = name };
            return s;
        }
    }
}
