// Engine stand-in for UnityEngine.Light and Projector: they only keep their settings (nothing is lit or projected).
namespace UnityEngine
{
    public enum LightShadows { None = 0, Soft = 2 }

    public sealed class Light : Behaviour
    {
        public LightShadows shadows { get; set; } = LightShadows.None;
    }

    public sealed class Projector : Behaviour
    {
        public float farClipPlane { get; set; } = 100f;
        public float orthographicSize { get; set; } = 10f;
    }
}
